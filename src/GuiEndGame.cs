/*
 * End-of-game screen whose buttons are hidden each time it is shown. They reappear only through
 * ShowButtons, called by GuiManager.ShowEndGameButtons or by onAdLoseClosed. The screen is
 * registered as an ads listener only while shown, and GuiController messages reach its btn_
 * methods by name.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiEndGame : GuiBehaviour, IBXListener {
    [SerializeField]
    private GameObject[] Buttons;
	
	[SerializeField]
	private LabelsGuiEndGame labelController;

	private bool buttonsActive;

	private void Start(){
		buttonsActive = false;
	}

    public override void SetGuiActive(bool value) {		
        if (value) {
			buttonsActive = false;
			foreach(GameObject button in Buttons) {
				button.SetActive(false);	
			}
			
			GuiAnimationSides animationController = GetComponent<GuiAnimationSides>();

            BxAds.GetInstance().AddListener(this);
			labelController.UpdateLabels();
        } else {
            BxAds.GetInstance().RemoveListener(this);
        }
        base.SetGuiActive(value);
    }
	
	void Update() {
        if (inputActive) {
	        // Escape goes to the main menu only once the buttons are visible.
	        if (Input.GetKeyDown(KeyCode.Escape) && buttonsActive) {
				btn_mainmenuOnClick();
			}
        }
    }
	
	public void ShowButtons() {
		foreach(GameObject button in Buttons) {
			button.SetActive(true);
		}
		buttonsActive = true;
	}
	
	private void btn_restartOnClick() {
        Game.instance.Init();
		Game.instance.SetGameState(eGameState.Begin);
	}

	private void btn_mainmenuOnClick() {
		Game.instance.SetGameState(eGameState.MainMenu);
	}

	private void btn_achievementsOnClick() {
		BxAds.GetInstance().GPShowAchievements();
	}
	
	#region IBXListener implementation
	public void onAdLoadClosed () {
	
	}
	
	public void onAdWinClosed () {
	
	}
	
	public void onAdLoseClosed ()
	{
		ShowButtons();
	}
	
	public void onAdExitClosed ()
	{
	
	}
	
	public void onAdRewardedClosed ()
	{
	
	}
	#endregion
}
