/*
 * Mode selection menu. Endless mode resets the level to 0 and starts play, missions opens level
 * selection, and Escape or the menu button returns to the main menu; each click plays the button
 * sound first.
 */
using UnityEngine;

public class GuiModeSelectionController : GuiBehaviour {
		
	private void Update ()
    {
		if (inputActive)
        {
			if (Input.GetKeyDown (KeyCode.Escape))
            {
				MenuOnClick ();
			}
		}
	}
	
	private void EndlessOnClick(PointerEventArgs eventArgs)
    {
		AudioController.instance.PlayButtonSound();
		Game.instance.currentLevel = 0;
        Game.instance.SetGameState (eGameState.Begin);
		
	}
	
	private void MissionsOnClick ()
    {
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI (GUIType.LevelSelection);
	}
	
	private void MenuOnClick () {
		AudioController.instance.PlayButtonSound();
		Game.instance.SetGameState(eGameState.MainMenu);
	}
}
