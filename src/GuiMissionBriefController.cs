/*
 * Mission briefing screen that builds the objective panel when shown and clears it when hidden.
 * Escape or the back button returns to level selection, and the play button starts play; each
 * click plays the button sound first.
 */
using UnityEngine;

public class GuiMissionBriefController : GuiBehaviour {
		
	[SerializeField]
	private GuiObjectiveDisplay objectiveDisplay;
	
	public override void SetGuiActive (bool value) {
		if (value) {
			objectiveDisplay.Initialize ();
		} else {
			objectiveDisplay.DestroyButtons();
		}

		base.SetGuiActive(value);
	}
	
	private void Update () {
		if (inputActive) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				BackOnClick ();
			}
		}
	}
	
	private void BackOnClick () {
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.LevelSelection);
	}
	
	private void PlayOnClick () {
		AudioController.instance.PlayButtonSound();
		Game.instance.SetGameState (eGameState.Play);
	}
}
