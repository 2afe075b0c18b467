/*
 * In-app store screen for six cash packs and an ad-removal purchase. On start it polls once a
 * second until the billing component reports initialized. It then asks the store for localized
 * prices and writes each one into the matching pack button label. Purchases go through
 * ZombieStore.BuyInapp with OnPurchaseSuccess as the callback, which opens a confirmation box and
 * rechecks the ad-removal offer. Escape closes that box if it is open, and otherwise goes back.
 */
using UnityEngine;
using System.Collections;
using Market;
using BxLib.BxAds;

public class GuiStoreController : GuiBehaviour {
	[SerializeField]
	private GameObject removeAdsButton;
	[SerializeField]
	private GameObject removeAdsText;
	[SerializeField]
	private GameObject moneyBar;
	[SerializeField]
	private GameObject confirm;
	[SerializeField]
	private TextMesh btn_buy_pack1_text;
	[SerializeField]
	private TextMesh btn_buy_pack2_text;
	[SerializeField]
	private TextMesh btn_buy_pack3_text;
	[SerializeField]
	private TextMesh btn_buy_pack4_text;
	[SerializeField]
	private TextMesh btn_buy_pack5_text;
	[SerializeField]
	private TextMesh btn_buy_pack6_text;

	void Start ()
	{
		StartCoroutine(ShowProductDetailsAsync());
	}

	IEnumerator ShowProductDetailsAsync()
	{
		Market.StoreOpenIAB billing = ZombieStore.instance.GetComponent<Market.StoreOpenIAB>();
		while(!billing.initialized)
		{
			yield return new WaitForSeconds(1f);
		}

		// Products and prices are paired by position, and each label is chosen by product Id, so
		// the reply's order does not matter.
		ZombieStore.instance.QueryProductPrices(new string[]{"cashPack1", "cashPack2", "cashPack3", "cashPack4", "cashPack5", "cashPack6"}, delegate(Market.Product[] products, string[] prices) {
			for(int i=0; i<products.Length; i++)
			{
				if(products[i].Id == "cashPack1")
				{
					btn_buy_pack1_text.text = prices[i];
				}else if(products[i].Id == "cashPack2")
				{
					btn_buy_pack2_text.text = prices[i];
				}else if(products[i].Id == "cashPack3")
				{
					btn_buy_pack3_text.text = prices[i];
				}else if(products[i].Id == "cashPack4")
				{
					btn_buy_pack4_text.text = prices[i];
				}else if(products[i].Id == "cashPack5")
				{
					btn_buy_pack5_text.text = prices[i];
				}else if(products[i].Id == "cashPack6")
				{
					btn_buy_pack6_text.text = prices[i];
				}
			}
		});
	}
	
	public override void SetGuiActive(bool active)
	{
        if(active)
        {
			// The ad-removal button and text show only while that product is unbought.
			removeAdsButton.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
			removeAdsText.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
            confirm.SetActive(false);
            // The money bar shows only if no UpdateLabelMoney object is found in the scene.
            moneyBar.SetActive(FindObjectOfType<UpdateLabelMoney>() == null);
		}
		else
		{
		}

        base.SetGuiActive(active);
    }
	
	private void Update()
	{
		if(inputActive)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(confirm.activeSelf)
				{
					AcceptConfirmOnClick();
				}
				else
				{
					btn_backOnClick ();
				}
			}
		}
	}

	void btn_buy_pack1OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack1", OnPurchaseSuccess);
	}

	void btn_buy_pack2OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack2", OnPurchaseSuccess);
    }

	void btn_buy_pack3OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack3", OnPurchaseSuccess);
	}

	void btn_buy_pack4OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack4", OnPurchaseSuccess);
	}

	void btn_buy_pack5OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack5", OnPurchaseSuccess);
	}

	void btn_buy_pack6OnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("cashPack6", OnPurchaseSuccess);
	}

	void btn_remove_adsOnClick ()
	{
		AudioController.instance.PlayButtonSound();
		ZombieStore.instance.BuyInapp("removeAds", OnPurchaseSuccess);
	}

	void AcceptConfirmOnClick()
	{
		confirm.SetActive(false);
	}

	public void OnPurchaseSuccess(ITransaction transaction)
	{
		confirm.SetActive(true);
		// Rechecked here, so buying ad removal hides its offer at once.
		removeAdsButton.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
		removeAdsText.SetActive(!ZombieStore.instance.FindProduct("removeAds").IsBought());
	}

	void btn_backOnClick ()
	{
		AudioController.instance.PlayButtonSound();
		// When a car selection screen exists, its HideGUIConfirm is passed as the callback for
		// going back.
		CarSelectionController cs = FindObjectOfType<CarSelectionController>();
		if(cs)
		{
			GuiManager.instance.ChangeGUIBack(cs.HideGUIConfirm);
		}
		else
		GuiManager.instance.ChangeGUIBack();
	}
}
