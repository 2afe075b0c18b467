/*
 * Drives the options and pause panel. SetGuiActive reads Configuration and shows the current turn
 * mode, auto-aim, language flag, sound and music. It then picks buttons and tabs, depending on
 * whether the game is in the Options state or paused during a level. The OnClick handlers write
 * each setting back to Configuration and update the matching button visuals straight away. The
 * audio handlers also set the live volume. The navigation handlers play the button sound, then
 * change the Game state or scene.
 */
using UnityEngine;

public class GUIOptionsController : GuiBehaviour {
	[SerializeField]
	 GameObject _input1;
	[SerializeField]
	 GameObject _input2;
	[SerializeField]
	 GameObject _aiming1;
	[SerializeField]
	 GameObject _aiming2;
	[SerializeField]private GameObject _GUIConfirm;
	[SerializeField]GameObject _PlayButton;
	[SerializeField]
	Sprite autoAimOnSprite ;
	[SerializeField]
	Sprite autoAimOffSprite ;
	[SerializeField]
	SpriteRenderer _languageFlag;
	[SerializeField] Sprite[] languageSprites;
	[SerializeField]
	MultilanguageTextMesh autoAimString;
	[SerializeField] private GameObject _soundOn;
	[SerializeField] private GameObject _soundOff;
	[SerializeField] private GameObject _musicOn;
	[SerializeField] private GameObject _musicOff;
	[SerializeField] private GameObject _menuButton;
	[SerializeField] private GameObject _restartButton;
	[SerializeField] private GameObject optionsGUI;
	[SerializeField] private GameObject missionsGUI;
	[SerializeField] private GameObject _tutorialHUD;
	[SerializeField] private GameObject ShowMissions;
	[SerializeField] private GameObject TabObjectivesInactive;
	[SerializeField] private GameObject Tutorial;

	[SerializeField] private GuiObjectiveDisplay objectiveDisplay;



	#region public methods

	public override void SetGuiActive (bool value)
	{
		// Visuals refresh only on activation. The base call below runs for both values.
		if (value == true) {
			// The two-object overload makes the first button white with its collider off, and the
			// second grey and clickable. The current mode therefore can't be picked again.
			if (Configuration.Instance.GetTurnMode () == eInputMode.turnTouchButton) {
				ToggleButtonsColor (_input1, _input2);					
			} else {
				ToggleButtonsColor (_input2, _input1);
			}
			// currentLanguage indexes languageSprites directly. Given the cycling in
			// btIdiomasOnClick, the array needs entries for 0 to 3.
			_languageFlag.sprite = languageSprites [Configuration.Instance.currentLanguage];
			// Only level 1 counts as on; any other level is shown as off.
			if (Configuration.Instance.GetAutoAim () == 1) {
				ToggleButtonsColor (_aiming1, true);
				ToggleButtonSprite (_aiming2, autoAimOnSprite);
				autoAimString.stringID = "lblAutoAimOn";
				autoAimString.UpdateText ();
			} else {
				ToggleButtonsColor (_aiming1, false);
				ToggleButtonSprite (_aiming2, autoAimOffSprite);
				autoAimString.stringID = "lblAutoAimOff";
				autoAimString.UpdateText ();
			}
			// Each On/Off pair shows the action the player can take: the On button appears while
			// sound is off.
			_soundOn.SetActive(!Configuration.Instance.getSound());
			_soundOff.SetActive(Configuration.Instance.getSound());
			_musicOn.SetActive(!Configuration.Instance.getMusic());
			_musicOff.SetActive(Configuration.Instance.getMusic());
			// Options opened from the main menu has no level to leave or restart, so only the
			// options tab, tutorial and resume stay.
			if(Game.instance.gameState == eGameState.Options){
				_menuButton.SetActive(false);
				_restartButton.SetActive(false);
				ShowMissions.SetActive(false);
				TabObjectivesInactive.SetActive(false);
				Tutorial.SetActive(true);
				_PlayButton.SetActive(false);
				optionsGUI.SetActive(true);
				missionsGUI.SetActive(false);
			}else{
				_PlayButton.SetActive(true);
				_restartButton.SetActive(true);
				_menuButton.SetActive(true);
				Tutorial.SetActive(true);
				// Levels 1 to spawner count minus 3 get the missions tab. With 10 spawners, levels
				// 1 to 7 show missions; level 0 and levels 8 and up show options.
				if(Game.instance.currentLevel < 1 || Game.instance.currentLevel > PrefabsList.instance.GetSpawnerCount() - 3){
					ShowMissions.SetActive(false);
					TabObjectivesInactive.SetActive(false);
					optionsGUI.SetActive(true);
					missionsGUI.SetActive(false);
				}else{
					ShowMissions.SetActive(true);
					TabObjectivesInactive.SetActive(true);
					optionsGUI.SetActive(false);
					objectiveDisplay.Initialize();
					missionsGUI.SetActive(true);
				}
			}
		}
		base.SetGuiActive (value);
	}

	#endregion

	#region private methods
	
	void TutorialOnClick(){
		AudioController.instance.PlayButtonSound ();
		GuiManager.instance.ChangeGUI (GUIType.Tutorial);
	}
	
	/// <summary>
	/// Escape works like Resume, but only while this GUI accepts input.
	/// </summary>
	void Update () {
		if (inputActive) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				ResumeOnClick();		
			}
		}
	}
	
	/// <summary>
	/// From the menu's options screen this returns to the main menu; during a level it resumes
	/// play.
	/// </summary>
	void ResumeOnClick(){
		AudioController.instance.PlayButtonSound ();
		if (Game.instance.gameState == eGameState.Options) {
			Game.instance.SetGameState (eGameState.MainMenu);
		} else {
			Game.instance.SetGameState (eGameState.Resume);
		}
	}
	
	void BackOnOnClick(){
		AudioController.instance.PlayButtonSound ();
		Game.instance.SetGameState (eGameState.MainMenu);
	}
	
	/// <summary>
	/// Progress is saved before Begin restarts the level.
	/// </summary>
	void RestartOnClick(){
		AudioController.instance.PlayButtonSound ();
		Game.instance.SavePlayerGameInfo ();
		Game.instance.SetGameState (eGameState.Begin);
	}
	
	void MenuOnClick(){
		AudioController.instance.PlayButtonSound ();
		if (Game.instance.gameState == eGameState.Options) {
			// In the Options state it turns music off and loads the main menu scene instead of
			// changing game state.
			Game.instance.SetMusic(false);
			GuiManager.instance.ChangeScene("SceneMainMenu");
		} else {
			// Sets time back to normal speed before saving and going to the main menu, whatever
			// scale was set while paused.
			Time.timeScale = 1;
			Game.instance.SavePlayerGameInfo ();
			Game.instance.SetGameState (eGameState.MainMenu);
		}
	}
	
	void Movement1_OnOnClick(){
		AudioController.instance.PlayButtonSound ();
		Configuration.Instance.setTurnMode (eInputMode.turnTouchButton);
		ToggleButtonsColor (_input1, _input2);
	}
	
	void Movement2_OnOnClick(){
		AudioController.instance.PlayButtonSound ();
		Configuration.Instance.setTurnMode (eInputMode.turnAccelerometer);
		ToggleButtonsColor (_input2, _input1);
	}
	
	/// <summary>
	/// Cycles 0, 1, 2, 3, 0. Only the flag sprite is refreshed here, and no button sound plays.
	/// </summary>
	void btIdiomasOnClick(){
		if(Configuration.Instance.currentLanguage == 3){
			Configuration.Instance.currentLanguage = 0;
		}else{
			Configuration.Instance.currentLanguage ++;
		}
		_languageFlag.sprite = languageSprites [Configuration.Instance.currentLanguage];
	}
	
	
	/// <summary>
	/// Switches between level 1 (on) and level 2 (off). Each switch updates the setting, the player
	/// car, the button tint, the sprite and the label.
	/// </summary>
	void Aiming1_OnOnClick(){
		AudioController.instance.PlayButtonSound ();
		if (Configuration.Instance.GetAutoAim () == 1) {
			setAutoAim (2);
			ToggleButtonsColor (_aiming1, false);
			ToggleButtonSprite (_aiming2, autoAimOffSprite);
			autoAimString.stringID = "lblAutoAimOff";
			autoAimString.UpdateText ();
		} else {
			setAutoAim (1);
			ToggleButtonsColor (_aiming1, true);
			ToggleButtonSprite (_aiming2, autoAimOnSprite);
			autoAimString.stringID = "lblAutoAimOn";
			autoAimString.UpdateText ();
		}
	}
	
	/// <summary>
	/// Always sets level 2 and moves the highlight to _aiming2, without touching the label.
	/// </summary>
	void Aiming2_OnOnClick(){
		AudioController.instance.PlayButtonSound ();
		setAutoAim (2);
		ToggleButtonsColor (_aiming2, _aiming1);
	}
	
	/// <summary>
	/// The click sound plays after the volume is back to 1 so it can be heard. The off handler
	/// plays none.
	/// </summary>
	void SoundOnOnClick(){
		Configuration.Instance.SetSound (true);
		AudioListener.volume = 1;
		AudioController.instance.PlayButtonSound ();
		_soundOn.SetActive(false);
		_soundOff.SetActive(true);
	}
	
	void SoundOffOnClick(){
		Configuration.Instance.SetSound (false);
		AudioListener.volume = 0;
		_soundOff.SetActive(false);
		_soundOn.SetActive(true);
	}
	
	void ShowOptionsOnClick(){
		missionsGUI.SetActive(false);
		optionsGUI.SetActive(true);
	}
	
	void ShowMissionsOnClick(){
		objectiveDisplay.Initialize();
		optionsGUI.SetActive(false);
		missionsGUI.SetActive(true);
	}
	
	void MusicOnOnClick(){
		Configuration.Instance.SetMusic (true);
		// Sets the music source's volume directly. AudioListener.volume is left alone.
		AudioController.instance.music.volume = 1;
		AudioController.instance.PlayButtonSound ();
		_musicOn.SetActive(false);
		_musicOff.SetActive(true);
	}

	void MusicOffOnClick(){
		Configuration.Instance.SetMusic (false);
		AudioController.instance.music.volume = 0;
		_musicOff.SetActive(false);
		_musicOn.SetActive(true);
	}

		
	/// <summary>
	/// Unlike ToggleButtonsColor, this hides the active button instead of tinting it.
	/// </summary>
	void ToggleButtons(GameObject onButton, GameObject offButton){
		onButton.renderer.enabled = true;
		onButton.collider.enabled = false;
		offButton.renderer.enabled = false;
		offButton.collider.enabled = true;
	}

	void ToggleButtonSprite(GameObject onButton, Sprite s){
		onButton.GetComponent<SpriteRenderer> ().sprite = s;
	}

	/// <summary>
	/// This overload only tints. The collider keeps its current state.
	/// </summary>
	void ToggleButtonsColor(GameObject onButton, bool on){
		if (on) {
			onButton.renderer.material.color = Color.white;
		} else {
			onButton.renderer.material.color = Color.grey;
		}
	}
	void ToggleButtonsColor(GameObject onButton, GameObject offButton){
		onButton.renderer.material.color = Color.white;
		onButton.collider.enabled = false;
		offButton.renderer.material.color = Color.grey;
		offButton.collider.enabled = true;
	}
	
	/// <summary>
	/// Always stores the level. It is also pushed to the car tagged PlayerCar if that car exists
	/// and has a CarController. With no car, the stored value is all that changes.
	/// </summary>
	void setAutoAim(int level){
		Configuration.Instance.SetAutoAim (level);
		CarController cCont = null;
		GameObject playerCar = GameObject.FindWithTag ("PlayerCar");
		if (playerCar) {
			cCont = playerCar.GetComponent<CarController> ();
		}
		if (cCont) {
			cCont.SetAutoAimLevel (level);
		}
	}
	#endregion
}
