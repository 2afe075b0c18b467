/*
 * End-of-mission screen. When shown, it fills the objective panel, hides its buttons and registers
 * for ad events; the buttons come back only when the win ad closes. Hiding the screen clears the
 * panel and unregisters. The buttons return to the main menu, restart the level or advance to the
 * next one.
 */
using UnityEngine;
using BxLib.BxAds;

public class GuiMissionDebriefController : GuiBehaviour, IBXListener  {
		
	[SerializeField]
	private GameObject[] _buttons;
    [SerializeField]
    private GuiObjectiveDisplay objectiveDisplay;

    public override void SetGuiActive(bool value)
    {
        if (value)
        {
            objectiveDisplay.Initialize();
			//hide buttons
			foreach(GameObject button in _buttons) 
			{
				button.SetActive(false);
			}
			
            BxAds.GetInstance().AddListener(this);
		}
		else
		{
			objectiveDisplay.DestroyButtons();
            BxAds.GetInstance().RemoveListener(this);
		}

		base.SetGuiActive(value);
	}
	
	private void MenuOnClick () {
		AudioController.instance.PlayButtonSound();
		Game.instance.SetGameState (eGameState.MainMenu);
	}
	
	private void RestartOnClick () {
		AudioController.instance.PlayButtonSound();
        Game.instance.Init();

        Game.instance.SetGameState(eGameState.Begin);
    }
	
	private void NextOnClick () {
        AudioController.instance.PlayButtonSound();

        //check if this is not the last level
        if (++Game.instance.currentLevel < PrefabsList.instance.GetSpawners().Length - 1) {
            Game.instance.SetGameState (eGameState.Begin);
        }
        else {
            Game.instance.SetGameState (eGameState.MainMenu);
        }
    }

    void ShowButtons()
    {
        //show buttons
		if(Game.instance.currentLevel >= PrefabsList.instance.GetSpawners().Length - 3)
		{
			_buttons[0].SetActive(false);
		}
		else
		{
			_buttons[0].SetActive(true);
		}
        _buttons[1].SetActive(true);
        _buttons[2].SetActive(true);
    }

	public void onAdLoadClosed()
	{
	}
	
	public void onAdWinClosed()
	{
        ShowButtons();
    }
	
	public void onAdLoseClosed()
	{	
	}
	
	public void onAdExitClosed()
	{	
		
	}
	
	public void onAdRewardedClosed()
	{
    }
}
