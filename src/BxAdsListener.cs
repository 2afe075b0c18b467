/*
 * Registers with the BxAds singleton as an ad listener in Awake and unregisters in OnDestroy.
 * Every ad-closed callback is empty.
 */
using UnityEngine;
using BxLib.BxAds;


public class BxAdsListener : MonoBehaviour, IBXListener {

	
	private static BxAdsListener _instance;
	public static BxAdsListener instance{
		get{
			if(_instance == null){
				// The lookup is lazy; it stays null while no such object exists.
				_instance = FindObjectOfType<BxAdsListener>();
			}
			return _instance;
		}
	}
	
	void Awake(){
		BxLib.BxAds.BxAds.GetInstance().AddListener(this);
	}
	
	void OnDestroy(){
		BxLib.BxAds.BxAds.GetInstance().RemoveListener(this);
	}
	
	public void onAdLoadClosed () {}
	public void onAdWinClosed(){}
	public void onAdLoseClosed(){}
	public void onAdExitClosed(){}
	public void onAdRewardedClosed(){}
}
