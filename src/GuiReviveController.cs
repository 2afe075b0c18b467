/*
 * Revive offer screen with two ways back in: a rewarded ad, or cash whose price grows with each
 * revive. Either path calls Game.instance.Revive and then plays a slowed sequence of dark overlay,
 * 3-2-1 countdown and overlay fade. After that it switches to the HUD and restores normal time.
 * Declining saves player info and moves to the end-game screen. The component is an ad listener
 * only while enabled, so the rewarded-ad close callback can trigger the revive.
 */
using UnityEngine;
using System.Collections;
using BxLib.BxAds;

public class GuiReviveController : GuiBehaviour, IBXListener {

	[SerializeField]
	private GameObject[] reviveVideoButton;
	[SerializeField]
	private TextMesh reviveVideoText;
	[SerializeField]
	private GameObject[] reviveCashButton;
	[SerializeField]
	private MultilanguageTextMesh reviveCashText;
	[SerializeField]
	private GameObject reviveGui;
	[SerializeField]
	private GameObject reviveBackground;
	[SerializeField]
	private GameObject[] countdownNumbers;
	
	[SerializeField]
	private int cashValue;
	
	void OnEnable()
	{
		UpdateButtons();
		reviveGui.SetActive(true);
		reviveBackground.SetActive(false);
		foreach(GameObject count in countdownNumbers)
		{
			count.SetActive(false);
		}
		BxAds.GetInstance().AddListener(this);
	}
	
	private void UpdateButtons()
	{
		bool btEnabled = BxAds.GetInstance().IsRewardedAdAvailableToShow();
		// Each button is a pair: index 0 is the usable version, index 1 the disabled look.
		reviveVideoButton[0].SetActive(btEnabled);
		reviveVideoButton[1].SetActive(!btEnabled);
		reviveVideoText.color = (btEnabled)?Color.white:Color.grey;
		
		// Price is 5000 times one more than the revives already used, clamped: 0 revives cost
		// 5000, 2 cost 15000, 4 or more cost 25000.
		cashValue = Mathf.Clamp((Game.instance.reviveTimes+1) * 5000, 5000, 25000);
		btEnabled = ZombieStore.instance.FindCurrency("Cash").Stock >= cashValue;
		reviveCashButton[0].SetActive(btEnabled);
		reviveCashButton[1].SetActive(!btEnabled);
		reviveCashText.SetFont();
		reviveCashText.ResizeText();
		string lbl =BxAds.GetInstance().GetLanguageValue("btReviveCash");
		reviveCashText.text.text = lbl.Replace("#", cashValue.ToString("n0", Configuration.Instance.currentCulture));
		reviveCashText.text.color = (btEnabled)?Color.white:Color.grey;
	}
	
	void OnDisable()
	{
		BxAds.GetInstance().RemoveListener(this);
	}
	
	private void Update () {
		if (inputActive) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				ResumeOnClick();
				inputActive = false;
			}
		}
	}

	void ResumeOnClick()
	{
		inputActive = false;
		Game.instance.SavePlayerGameInfo();
		GuiManager.instance.ChangeGUI(GUIType.EndGame, delegate () {GuiManager.instance.CallBxAdsDie(false, 0.5f);});
	}

	void btn_revive_videoOnClick()
	{
		inputActive = false;
		// The revive itself happens in onAdRewardedClosed once the ad closes.
		BxAds.GetInstance().SetAdReward(0);
        BxAds.GetInstance().ShowRewardedAd();
	}

	void btn_revive_cashOnClick()
	{
		inputActive = false;
		ZombieStore.instance.Take(ZombieStore.instance.FindCurrency("Cash"), cashValue);
        Game.instance.Revive();
		StartCoroutine(ShowReviveGui());
	}
	
	IEnumerator ShowReviveGui()
	{
		reviveGui.SetActive(false);
		// Time stays slowed for the whole sequence and is only set back to 1 in the HUD change
		// callback.
		Time.timeScale = 0.35f;
		// A duration of zero makes ShowBackground jump straight to 0.6 alpha in one frame.
		yield return StartCoroutine(ShowBackground(0f, 0.6f));
        BxAds.GetInstance().EnterGame();
		yield return StartCoroutine(Countdown(0.75f));
		yield return StartCoroutine(HideBackground(0.1f));
		GuiManager.instance.ChangeGUI(GUIType.HUD, delegate () {Time.timeScale = 1f;});
	}
	
	IEnumerator Countdown(float changeTime)
	{
		int current = 3;
		float elapsed = 0f;
		float percent = 0f;
		while(current > 0)
		{
			for(int i=0; i<countdownNumbers.Length; i++)
			{
				// Index 0 shows the number 1, so at least three entries are needed; only the
				// current number is active.
				countdownNumbers[i].SetActive(i == current-1);
			}
			
			while(percent < 1f)
			{
				countdownNumbers[current-1].transform.localScale = Vector3.Slerp(Vector3.one * 0.1f, Vector3.one * 2f, percent);
				Color newColor = countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color;
				newColor.a = Mathf.Lerp(0f, 1f, percent);
				countdownNumbers[current-1].transform.GetChild(0).GetComponent<SpriteRenderer>().color = newColor;
				yield return null;
				// Dividing scaled delta time by the time scale gives real seconds, so each number
				// lasts 0.75 real seconds at a 0.35 time scale.
				elapsed += Time.deltaTime / Time.timeScale;
				percent = elapsed / changeTime;
			}
			elapsed = 0f;
			percent = 0f;
			current--;
		}
		
		for(int i=0; i<countdownNumbers.Length; i++)
		{
			countdownNumbers[i].SetActive(false);
		}
	}
	
	IEnumerator ShowBackground(float time, float finishAlpha)
	{
		SpriteRenderer spriteRend = reviveBackground.GetComponent<SpriteRenderer>();
		spriteRend.color = Color.clear;
		reviveBackground.SetActive(true);
		float elapsed = 0f;
		float percent = 0f;
		Color newColor = Color.black;
		while (percent <= 1f) {
			if(time > 0f)
			{
				percent = elapsed / time;
			}
			else
			{
				// Lerp clamps, so a percent of 2 yields finishAlpha and ends the loop after one
				// frame.
				percent = 2f;
			}
			newColor.a = Mathf.Lerp(0f, finishAlpha, percent);
			spriteRend.color = newColor;
			yield return null;
			elapsed += Time.deltaTime; 
		}
	}
	
	IEnumerator HideBackground(float time)
	{
		SpriteRenderer spriteRend = reviveBackground.GetComponent<SpriteRenderer>();
		float elapsed = 0f;
		float percent = 0f;
		Color newColor = spriteRend.color;
		float startAlpha = newColor.a;
		while (percent <= 1f) {
			// This fade uses scaled delta time, so at a 0.35 time scale the 0.1 fade takes about
			// 0.29 real seconds.
			percent = elapsed / time;
			newColor.a = Mathf.Lerp(startAlpha, 0f, percent);
			spriteRend.color = newColor;
			yield return null;
			elapsed += Time.deltaTime; 
		}
		reviveBackground.SetActive(false);
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// Ad availability and cash stock are rechecked when the app resumes.
		if(!pauseStatus)
		{
			UpdateButtons();
		}
	}
	
	public void onAdLoadClosed()
	{
		
	}
	
	public void onAdWinClosed()
	{
		
	}
	
	public void onAdLoseClosed()
	{
		
	}
	
	public void onAdExitClosed()
	{
		
	}
	
	public void onAdRewardedClosed()
	{
		int rewardVal = BxAds.GetInstance().GetAdReward();
            Game.instance.Revive();
            StartCoroutine(ShowReviveGui());
	}
}
