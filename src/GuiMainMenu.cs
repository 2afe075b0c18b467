/*
 * Main menu screen. Its btn_ methods are called by name from GuiController messages; most play the
 * button sound and then switch game state, GUI or scene through Game, GuiManager and the ads
 * library. Showing the menu registers it as an ads listener, shows the Google+ control and offers
 * to exchange unused gift boxes; hiding it undoes the listener and the control. Quitting takes two
 * steps: Escape opens a confirm popup whose accept calls OnExitGame, and Application.Quit runs
 * only in onAdExitClosed.
 */
using UnityEngine;
using BxLib.BxAds;
using BxLib.BxAds.CrossPromotion;

public class GuiMainMenu : GuiBehaviour, IBXListener {
    [SerializeField]
    private GameObject guiLevelSelection;

    void Start() {
		BxAds.GetInstance().SetBannerPosition(BxAds.BXBannerType.Bottom);
	}

    void Update() {
        if (inputActive) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				// Escape first leaves cross-promotion bubble mode. The quit popup opens only when
				// no popup is already showing.
				if (CrossPromotionManager.GetInstance().isInBubbleMode) {
					CrossPromotionManager.GetInstance().ExitBubbleMode();
				} 
                else if(GuiManager.instance.isPopupShowing == false) {
					GuiManager.instance.ShowPopup("lblConfirmQuit", true, AcceptQuitOnClick, null, 1.5f);
				}
			}
        }
    }

    public override void SetGuiActive(bool active) {
        if (active) {
			BxAds.GetInstance().AddListener(this);
			BxAds.GetInstance().ShowGooglePlus();
			base.SetGuiActive(active);
			
			//Busy code checking if there is gift boxes to exchange!
			if ((ZombieStore.instance.FindCurrency("GiftBox").Stock) > 0) {
				
				string message;
				message = BxAds.GetInstance().GetLanguageValue("lblUnusedGiftBoxes");
				float giftBoxes;
				giftBoxes = (ZombieStore.instance.FindCurrency("GiftBox").Stock);
				// #g becomes the box count and #c becomes that count times 250, both formatted
				// with "n0" (group separators, no decimals). For example, 3 boxes give "3" and
				// "750". Accepting the popup runs ZombieStore.ExchangeBoxes.
				message = message.Replace("#g", giftBoxes.ToString("n0"));
				message = message.Replace("#c", (giftBoxes*250.0f).ToString("n0"));
				GuiManager.instance.ShowPopup(message, false, ZombieStore.instance.ExchangeBoxes,null,2.0f);
			}
        } else {
            BxAds.GetInstance().RemoveListener(this);
			BxAds.GetInstance().HideGooglePlus();
			base.SetGuiActive(active);
        }
    }

    #region IBXListener implementation
    public void onAdLoadClosed () {
    }

    public void onAdWinClosed () {
    }

    public void onAdLoseClosed () {
    }

    public void onAdExitClosed () {
		Application.Quit();
    }

    public void onAdRewardedClosed () {
    }
    #endregion

    private void AcceptQuitOnClick() {
        BxAds.GetInstance().OnExitGame();
    }

	private void btn_optionsOnClick () {
		AudioController.instance.PlayButtonSound();
		Game.instance.SetGameState(eGameState.Options);
	}

    private void btn_achievementsOnClick() {
        BxAds.GetInstance().GPShowAchievements();
    }

    private void btn_carsOnClick() {
        AudioController.instance.PlayStoreMusic();
        AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeScene("SceneCarSelection");
        // GUIType.None fades out the current panel without showing another one.
        GuiManager.instance.ChangeGUI(GUIType.None);
    }

    private void btn_tutorial2OnClick() {
        AudioController.instance.PlayButtonSound();

		// The tutorial level index is the spawner count minus two, the same index btn_playOnClick
		// uses on a first run. For example, 10 spawners give level 8.
		Game.instance.currentLevel = PrefabsList.instance.GetSpawnerCount()-2;
		Game.instance.SetGameState(eGameState.Begin);
    }
	
	private void btn_playOnClick() {
		AudioController.instance.PlayButtonSound();

		// Once the tutorial has been shown, Play opens mode selection; before that, it starts the
		// tutorial level directly.
		if (Configuration.Instance.GetTutorialShown()) {
			GuiManager.instance.ChangeGUI(GUIType.ModeSelection);
		} else {
			Game.instance.currentLevel = PrefabsList.instance.GetSpawnerCount()-2;
			Game.instance.SetGameState(eGameState.Begin);
		}
	}

    private void btn_rateOnClick() {
		AudioController.instance.PlayButtonSound();
        // The market address is read from the ads library's properties, with the literal used as
        // the default.
        BxAds.GetInstance().OnRate(BxAds.GetInstance().GetStringProperty("market_url", "https://play.google.com/store/apps/details?id=com.solvedex.zombiedrive"));
    }

    private void btn_leaderboardOnClick() {
		AudioController.instance.PlayButtonSound();
        BxAds.GetInstance().GPGShowLeaderboard("LEADERBOARD_ID");
    }

    private void btn_shareOnClick() {
		AudioController.instance.PlayButtonSound();
		BxAds.GetInstance().OnShare(BxAds.GetInstance().GetLanguageValue("shareString"));
    }

    private void btn_storeOnClick() {
		AudioController.instance.PlayButtonSound();
        GuiManager.instance.ChangeGUI(GUIType.InAppStore);
    }
}
