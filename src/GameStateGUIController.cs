/*
 * Swaps the top-level GUI prefab to match a game state. Each case spawns the prefab for the new
 * state at the origin and destroys the GUI instances that state replaces. Begin can unmute the
 * audio listener, and Pause mutes it. States with no case change nothing.
 */
using UnityEngine;
using BxLib.BxAds;
public class GUIController : MonoBehaviour {


	[SerializeField]
	private GameObject GuiEndGameType;
	[SerializeField]
	private GameObject GuiInGameType;
	[SerializeField]
	private GameObject GuiInGameOptionsType;
	[SerializeField]
	private GameObject GuiMainMenuType;


	private GameObject _guiEndGame;
	private GameObject _guiInGame;
	private GameObject _guiInGameOptions;
	private GameObject _guiMainMenu;




	// Use this for initialization
	void Start () {
	}



	public void ChangeGui(eGameState pState){
		switch (pState) {
		case eGameState.MainMenu:
				_guiMainMenu = (GameObject) Instantiate(GuiMainMenuType,Vector3.zero,new Quaternion(0,0,0,0));
				Destroy(_guiEndGame);
				Destroy(_guiInGame);
				Destroy(_guiInGameOptions);

			break;
		case eGameState.End:
			// End removes only the in-game HUD. Any menu or options instance is left as it is.
			_guiEndGame = (GameObject) Instantiate(GuiEndGameType,Vector3.zero,new Quaternion(0,0,0,0));
			Destroy(_guiInGame);
			break;
		case eGameState.Begin:
				_guiInGame = (GameObject) Instantiate(GuiInGameType,Vector3.zero,new Quaternion(0,0,0,0));
				Destroy(_guiMainMenu);
				Destroy(_guiEndGame);
				Destroy(_guiInGameOptions);
				// Volume comes back only when the sound setting is on; otherwise the listener
				// stays at its current level.
				if(Configuration.Instance.getSound()){
					AudioListener.volume = 1;
				}
			break;
		case eGameState.Pause:
				_guiInGameOptions = (GameObject) Instantiate(GuiInGameOptionsType, Vector3.zero, new Quaternion(0, 0, 0, 0));
				AudioListener.volume = 0;
				Destroy(_guiInGame);
			break;
		}


	}
}
