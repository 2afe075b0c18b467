/*
 * Shows a tutorial image the first time the player car enters its trigger, choosing the ads
 * variant when a banner is showing. It can also switch input to touch buttons until it is
 * destroyed.
 */
using UnityEngine;

public class TutorialImageSpawner : MonoBehaviour {
	
	[SerializeField]
	private GameObject theImage;
	
	[SerializeField]
	private GameObject theImageAdsEnabled;

	[SerializeField]
	private bool setTurnMode = false;

	private eInputMode previousInput;

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("PlayerCar"))
		{
			// Disabling the collider makes this fire only once and tells OnDestroy that the input
			// mode was changed.
			collider.enabled = false;
			if(setTurnMode)
			{
				previousInput = Configuration.Instance.GetTurnMode();
				Configuration.Instance.setTurnMode(eInputMode.turnTouchButton);
				HUDController hud = GameObject.FindObjectOfType<HUDController>();
				if(hud)
				{
					hud.Reload();
				}
			}
			if (BxLib.BxAds.BxAds.GetInstance().IsBannerShowing())
			{
				Instantiate(theImageAdsEnabled, Vector3.zero, Quaternion.identity);
			}
			else
			{
				Instantiate(theImage, Vector3.zero, Quaternion.identity);
			}
		}
	}

	void OnDestroy()
	{
		if(setTurnMode && !collider.enabled)
		{
			Configuration.Instance.setTurnMode(previousInput);
			HUDController hud = GameObject.FindObjectOfType<HUDController>();
			if(hud)
			{
				hud.Reload();
			}
		}
	}
	
	void Awake()
	{
		// Falls back to the plain image.
		if(!theImageAdsEnabled)
		{
			theImageAdsEnabled = theImage;
		}
	}

	void Update () {
	
	}
}
