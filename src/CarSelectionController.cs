/*
 * Runs a garage screen where the player steps through cars and weapons, shown as a live car
 * instantiated on a base, and buys them or their upgrades through ZombieStore. Each buy handler
 * stores a pending virtual transaction in currentTransaction and opens a confirm panel. Accepting
 * it checks currency stock, then either completes the purchase and refreshes the car, or switches
 * to a not-enough panel that can offer a rewarded ad. Leaving a section writes the selection to
 * Configuration only when the shown item is owned. The controller registers as an ad listener in
 * Start, unregisters in OnDestroy, and grants cash when a rewarded ad closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BxLib.BxAds;

public class CarSelectionController : MonoBehaviour, IBXListener
{
	/// <summary>
	/// All three panels are switched on in Awake so their upgrade widgets can be collected; the
	/// weapon panel is then switched off again.
	/// </summary>
	[SerializeField] private GameObject _mainUI;
	[SerializeField] private GameObject _selectCarUI;
	[SerializeField] private GameObject _selectWeaponUI;

	[SerializeField] private GameObject _buyCarButton;
	[SerializeField] private GameObject _buyWeaponButton;

	[SerializeField] private GameObject _selectCarButton;
	[SerializeField] private GameObject _selectWeaponButton;

	/// <summary>
	/// Whatever the inspector holds in both upgrade arrays is replaced in Awake by the
	/// GuiUpgradeController children found under each panel.
	/// </summary>
	[SerializeField] private GuiUpgradeController[] _carUpgradeUIs;
	[SerializeField] private GuiUpgradeController[] weaponUpgradeUIs;

	[SerializeField] private GameObject _guiConfirmProduct;
	[SerializeField] private MultilanguageTextMesh _guiConfirmText;

	[SerializeField] private GameObject _guiRewarded;
	[SerializeField] private GameObject _guiRewardFailed;
	[SerializeField] private GameObject _rewardedAdButton;

	[SerializeField] private GUINotEnoughController _guiNotEnough;
	[SerializeField] private MultilanguageTextMesh _guiNotEnoughText;
	/// <summary>
	/// Index 0 is the icon for any currency other than GiftBox, and index 1 is the GiftBox icon.
	/// </summary>
	[SerializeField] private Sprite[] _currencySprites;

	/// <summary>
	/// Slot 0 of priceIcons and priceTexts belongs to the car buy button, and slot 1 to the weapon
	/// buy button.
	/// </summary>
	[SerializeField] private SpriteRenderer[] priceIcons;
	[SerializeField] private TextMesh[] priceTexts;

	/// <summary>
	/// Hidden while the confirm or not-enough panel is open, and shown again when the confirm panel
	/// closes.
	/// </summary>
	[SerializeField] private GameObject[] _arrowObjects;

	[SerializeField] private MenuCameraController _mainCamera;
	[SerializeField] private Transform _carBase;

	/// <summary>
	/// The car on display, which may not be owned; SaveSelectedCar writes it to Configuration only
	/// once it has been bought.
	/// </summary>
	private ePlayerCarType _selectedCarType;
	private int _selectedCarColor;
	private string _currentProductID;
	private Vector2 _screenSize;
	private CarController _playerCar;

	/// <summary>
	/// Set from the store in Start and raised by CheckAchievements, which passes each new total to
	/// Configuration.
	/// </summary>
	[SerializeField] private int _boughtCarsCount;
	[SerializeField] private int _boughtWeaponsCount;

	/// <summary>
	/// Falls back to the scene object named Base when no transform was assigned, and caches it for
	/// later calls.
	/// </summary>
	private Transform carBase
	{
		get
		{
			if (_carBase == null)
			{
				_carBase = GameObject.Find("Base").transform;
			}

			return _carBase;
		}
	}

	/// <summary>
	/// The pending purchase, shared by the buy handlers, the confirm text and
	/// AcceptProductTransactionOnClick; cancelling, or choosing the video reward, clears it.
	/// </summary>
	private Market.TransactionVirtual currentTransaction;
	/// <summary>
	/// Tells AcceptProductTransactionOnClick whether to frame the car or the weapon after a
	/// purchase.
	/// </summary>
	private bool _isInCarSelection;
	/// <summary>
	/// Set once the scene change is requested, so later back presses do nothing.
	/// </summary>
	private bool changingScene;
	/// <summary>
	/// When true, the sleigh and snow cannon are forced, the next/previous arrows are hidden, and
	/// unowned selections are not rolled back.
	/// </summary>
	public bool _onlyXmasItems = true;
	private void Awake()
	{
		_mainUI.SetActive(true);
		_selectCarUI.SetActive(true);
		_selectWeaponUI.SetActive(true);

		// The panels must be active here, because GetComponentsInChildren without the
		// includeInactive flag skips inactive objects.
		weaponUpgradeUIs = _selectWeaponUI.GetComponentsInChildren<GuiUpgradeController>();
		_carUpgradeUIs = _selectCarUI.GetComponentsInChildren<GuiUpgradeController>();

		_selectWeaponUI.SetActive(false);

		_isInCarSelection = true;
		if(_onlyXmasItems)
		{
			_selectedCarType = ePlayerCarType.CarSleigh;
			// Passing true includes inactive children, so the arrows are found even when they are
			// currently disabled.
			foreach(Transform t in GetComponentsInChildren<Transform>(true))
			{
				if(t.name.Equals("CarNext")|| t.name.Equals("CarPrevious")
				  || t.name.Equals("WeaponNext") || t.name.Equals("WeaponPrevious"))
				{
					t.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			_selectedCarType = Configuration.Instance.getPlayerCarType();
		}

		// CreateCar has to run before the weapon change below, because _playerCar is null until it
		// does.
		CreateCar(_selectedCarType);
		LoadCarUpgrades();
		UpdateBuyCarButton();

		if(_onlyXmasItems)
		{
			_playerCar.ChangeWeapon(eWeaponType.SnowCannon);
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Counts owned products by using each enum name, from 0 up to Max, as a product id, so the
		// enum values must be contiguous and their names must match store ids.
		_boughtCarsCount = 0;

		for(int i = 0; i < (int)ePlayerCarType.MaxCars; i++)
		{
			Market.Product p = Market.Store.Current.FindProduct(((ePlayerCarType)i).ToString());
			if(p.IsBought())
				_boughtCarsCount++;
		}

		_boughtWeaponsCount = 0;

		for(int i = 0; i < (int)eWeaponType.MaxWeapons; i++)
		{
			Market.Product p = Market.Store.Current.FindProduct(((eWeaponType)i).ToString());
			if(p.IsBought())
				_boughtWeaponsCount++;
		}

		// Needed for onAdRewardedClosed to be called; OnDestroy removes the listener again.
		BxAds.GetInstance().AddListener(this);
	}

	private void OnDestroy()
	{
		BxAds.GetInstance().RemoveListener(this);
	}

	// Update is called once per frame
	private void Update()
	{
		// Escape closes the topmost overlay first, checked in the order confirm, not enough,
		// rewarded, reward failed; the scene is left only when no GUI is open.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(_guiConfirmProduct.activeSelf)
			{
				CancelProductTransactionOnClick();
			}
			else if(_guiNotEnough.gameObject.activeSelf)
			{
				AcceptYourMediocrityOnClick();
			}
			else if(_guiRewarded.activeSelf)
			{
				AcceptRewardedOnClick();
			}
			else if(_guiRewardFailed.activeSelf)
			{
				AcceptRewardFailedOnClick();
			}
			else if(GuiManager.instance.currentGUI == GUIType.None)
			{
				MainBackOnClick();
			}
		}
	}

	private void ResetCamera()
	{
		_mainCamera.ChangeCamera(carBase, 15f, 1.5f);
	}

	private void MainBackOnClick()
	{
		if(changingScene)
		{
			return;
		}

		// The weapon is saved first, because SaveSelectedCar may rebuild an unowned car, and the
		// rebuilt car loads its weapon from Configuration.
		SaveSelectedWeapon();
		SaveSelectedCar();

		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeScene("SceneMainMenu");
		changingScene = true;
	}

	private void MainCarSelectOnClick()
	{
		// Ignored while the camera is moving, so the panels and the camera target cannot fall out
		// of step.
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		_selectWeaponUI.SetActive(false);
		_selectCarUI.SetActive(true);
		_selectCarButton.SetActive(false);
		_selectWeaponButton.SetActive(true);

		_isInCarSelection = true;
		UpdateBuyCarButton();

		// An unowned weapon reverts to the saved one before the player returns to the car panel.
		SaveSelectedWeapon();
		ResetCamera();
	}

	private void MainWeaponSelectOnClick()
	{
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		_selectWeaponUI.SetActive(true);
		_selectCarUI.SetActive(false);
		_selectCarButton.SetActive(true);
		_selectWeaponButton.SetActive(false);

		_isInCarSelection = false;

		// An unowned car is replaced here, before the weapon UI reads _playerCar.weapon.
		SaveSelectedCar();

		UpdateBuyWeaponButton();
		LoadWeaponUpgrades();

		// The coroutine waits until the end of the frame, so the camera reads the pivot after the
		// ChangeWeapon call below has run in this same frame.
		StartCoroutine(SetWeaponCamera());

		if(_onlyXmasItems)
		{
			_playerCar.ChangeWeapon(eWeaponType.SnowCannon);
		}
	}

	private IEnumerator SetWeaponCamera()
	{
		yield return new WaitForEndOfFrame();

		_mainCamera.ChangeCamera(_playerCar.weapon.weaponProperties.PivotX, 6f, -0.2f);
	}

	private void MainPlayOnClick()
	{
	}

	private void WeaponBackOnClick()
	{
		AudioController.instance.PlayButtonSound();

		_selectWeaponUI.SetActive(false);
		_mainUI.SetActive(true);

		SaveSelectedWeapon();
		ResetCamera();
	}

	private void WeaponBuyOnClick()
	{
		AudioController.instance.PlayButtonSound();

		// A null transaction means the store started no purchase, and then no confirm panel opens.
		currentTransaction = ZombieStore.instance.BuyZombieProduct(_playerCar.weapon.weaponType.ToString());

		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void WeaponPreviousOnClick()
	{
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		// false steps to the previous weapon and true to the next, then the camera re-frames the
		// new weapon pivot.
		_playerCar.ChangeWeapon(false);

		_mainCamera.ChangeCamera(_playerCar.weapon.weaponProperties.PivotX, 6f, -0.2f);

		UpdateBuyWeaponButton();
		LoadWeaponUpgrades();
	}

	private void WeaponNextOnClick()
	{
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		_playerCar.ChangeWeapon(true);

		_mainCamera.ChangeCamera(_playerCar.weapon.weaponProperties.PivotX, 6f, -0.2f);

		UpdateBuyWeaponButton();
		LoadWeaponUpgrades();
	}

	private void RateOfFireUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// All four weapon upgrade handlers follow the same pattern, differing only in the upgrade
		// type passed.
		currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.RateOfFire);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void ClipSizeUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.ClipSize);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void DamageUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.Damage);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void ReloadTimeUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = ZombieStore.instance.BuyWeaponUpgrade(_playerCar.weapon.weaponType, eWeaponUpgradeType.ReloadTime);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void CarBackOnClick()
	{
		AudioController.instance.PlayButtonSound();

		SaveSelectedCar();

		_selectCarUI.SetActive(false);
		_mainUI.SetActive(true);
		ResetCamera();
	}

	private void CarBuyOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// The car's enum name is used as its product id.
		currentTransaction = ZombieStore.instance.BuyZombieProduct(_selectedCarType.ToString());
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void CarPreviousOnClick()
	{
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		// ChangeCar wraps around at both ends and rebuilds the car before the buy button is
		// refreshed.
		ChangeCar(-1);
		UpdateBuyCarButton();
	}

	private void CarNextOnClick()
	{
		if(_mainCamera.isAdjusting)
			return;

		AudioController.instance.PlayButtonSound();

		ChangeCar(1);
		UpdateBuyCarButton();
	}

	/// <summary>
	/// The colour buttons only play the click sound.
	/// </summary>
	private void CarPreviousColorOnClick()
	{
		AudioController.instance.PlayButtonSound();
	}

	private void CarNextColorOnClick()
	{
		AudioController.instance.PlayButtonSound();
	}

	private void WeightUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// All three car upgrade handlers follow the same pattern for the displayed car, differing
		// only in the upgrade type.
		currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Weight);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void HandlingUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Handling);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void ArmorUpgradeOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = ZombieStore.instance.BuyCarUpgrade(_selectedCarType, eCarUpgradeType.Armor);
		if(currentTransaction != null)
			ShowGUIConfirm(true);
	}

	private void AcceptProductTransactionOnClick()
	{
		AudioController.instance.PlayButtonSound();

		// The currency is looked up from the product, and its stock is compared with the
		// transaction price; for example, a stock of 900 against a price of 1000 takes the
		// not-enough branch.
		string currencyID = ZombieStore.instance.FindZombieProduct(
			currentTransaction.Product.Id).CurrencyId;

		if(ZombieStore.instance.FindCurrency(currencyID).Stock >= currentTransaction.Price)
		{
			bool success = ZombieStore.instance.BuyTransactionVirtual(currentTransaction);
			if(success)
			{
				// Armor and weapon are reloaded so that a newly bought item or upgrade shows on
				// the displayed car.
				_playerCar.LoadArmor();
				_playerCar.LoadWeapon();

				if(_isInCarSelection)
				{
					ResetCamera();
				}
				else
				{
					_mainCamera.ChangeCamera(_playerCar.weapon.weaponProperties.PivotX, 6f, -0.2f);
				}

				// Must run before currentTransaction is cleared, because it reads the product
				// type.
				CheckAchievements();
			}
			// Closes the confirm panel whether or not the purchase succeeded.
			ShowGUIConfirm(false);
		}
		else
		{
			_guiConfirmProduct.SetActive(false);
			// The second argument is true only for Cash, and it is passed on to
			// _guiNotEnough.Show.
			ShowGUINotEnough(true, currencyID == "Cash");
		}
	}

	private void CancelProductTransactionOnClick()
	{
		AudioController.instance.PlayButtonSound();
		currentTransaction = null;
		ShowGUIConfirm(false);
	}

	private void AcceptRewardedOnClick()
	{
		AudioController.instance.PlayButtonSound();
		_guiRewarded.SetActive(false);
		ShowGUIConfirm(false);
	}

	private void AcceptRewardFailedOnClick()
	{
		AudioController.instance.PlayButtonSound();
		_guiRewardFailed.SetActive(false);
		ShowGUIConfirm(false);
	}

	private void AcceptVideoRewardOnClick()
	{
		AudioController.instance.PlayButtonSound();
		// Transaccion Virtual
		currentTransaction = null;
		_guiNotEnough.Hide();
		// Mostrar el anuncio de video
		BxAds.GetInstance().SetAdReward(5000);
		BxAds.GetInstance().ShowRewardedAd();
	}

	private void Go_StoreOnClick()
	{
		AudioController.instance.PlayButtonSound();
		GuiManager.instance.ChangeGUI(GUIType.InAppStore, null);
		_guiNotEnough.Hide();
	}

	private void AcceptYourMediocrityOnClick()
	{
		// The cancel clears the transaction and restores the main UI, then the not-enough panel is
		// hidden.
		CancelProductTransactionOnClick();
		ShowGUINotEnough(false, true);
	}

	private void CheckAchievements()
	{
		// Exact type comparison, so a subclass of CarProduct or WeaponProduct is not counted.
		if(currentTransaction.Product.GetType() == typeof(CarProduct))
		{
			_boughtCarsCount++;
			Configuration.Instance.SetOwnedCars(_boughtCarsCount);
		}
		else if(currentTransaction.Product.GetType() == typeof(WeaponProduct))
		{
			_boughtWeaponsCount++;
			Configuration.Instance.SetOwnedWeapons(_boughtWeaponsCount);
		}
	}

	public void HideGUIConfirm()
	{
		ShowGUIConfirm(false);
	}

	private void ShowGUIConfirm(bool value)
	{
		if(value)
		{
			string confirmPhrase = BxAds.GetInstance().GetLanguageValue("lblConfirm");
			_guiConfirmText.ResizeText();
			_guiConfirmText.SetFont();
			// # is replaced by the price formatted with digit grouping in the current culture; for
			// example, 12500 becomes "12,500" under an English culture. $ is replaced by an inline
			// icon quad chosen by currency.
			confirmPhrase = confirmPhrase.Replace("#",
			                                      currentTransaction.Price.ToString("n0", Configuration.Instance.currentCulture));
			if((currentTransaction.Product as ZombieProduct).CurrencyId == "GiftBox")
			{
				confirmPhrase = confirmPhrase.Replace("$", "<quad material=1 size=100  x=-.15 y=-.17 width=0.68 height=1.0 />");
			}
			else
			{
				confirmPhrase = confirmPhrase.Replace("$", "<quad material=1 size=00  x=.66 y=1.4 width=.76 height=.45 />");
			}
			
			_guiConfirmText.text.text = confirmPhrase;
			_guiConfirmProduct.SetActive(true);

			// While the panel is open, both buy buttons, the main UI, every upgrade widget and the
			// arrows are hidden.
			_buyCarButton.SetActive(false);
			_buyWeaponButton.SetActive(false);
			_mainUI.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in weaponUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in _carUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);

			foreach(GameObject go in _arrowObjects)
				go.SetActive(false);
		}
		else
		{
			_mainUI.SetActive(true);
			_guiConfirmProduct.SetActive(false);

			foreach(GameObject go in _arrowObjects)
				go.SetActive(true);

			// The two Update calls decide again whether each buy button or its upgrade widgets
			// come back.
			UpdateBuyCarButton();
			UpdateBuyWeaponButton();
		}
	}

	private void ShowGUINotEnough(bool value, bool showButtons = true)
	{
		if(value)
		{
			_guiConfirmProduct.SetActive(false);

			_buyCarButton.SetActive(false);
			_buyWeaponButton.SetActive(false);
			_mainUI.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in weaponUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in _carUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);

			foreach(GameObject go in _arrowObjects)
				go.SetActive(false);

			// The video button is offered only when a rewarded ad is ready to show.
			if(BxAds.GetInstance().IsRewardedAdAvailableToShow())
			{
				_rewardedAdButton.SetActive(true);
			}
			else
			{
				_rewardedAdButton.SetActive(false);
			}

			_guiNotEnough.Show(showButtons);
		}
		else
		{
			_guiNotEnough.Hide();
			// Closing also runs ShowGUIConfirm(false), which rebuilds the normal screen state.
			ShowGUIConfirm(false);
		}
	}

	private void SaveSelectedCar()
	{
		CarProduct selectedCar = Market.Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;

		// An owned car becomes the saved car; an unowned one is replaced by the saved type and
		// rebuilt, except in Christmas-only mode.
		if(selectedCar.IsBought())
		{
			Configuration.Instance.setPlayerCarType(_selectedCarType);
		}
		else
		{
			if(!_onlyXmasItems)
			{
				_selectedCarType = Configuration.Instance.getPlayerCarType();
				// Hay que volver a crear el Player, porque no esta bien comprado
				CreateCar(_selectedCarType);
			}
		}
	}

	private void SaveSelectedWeapon()
	{
		WeaponProduct selectedWeapon = Market.Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as
			WeaponProduct;

		// In Christmas-only mode, ownership of SnowCannon is checked instead of the displayed
		// weapon.
		if(_onlyXmasItems)
		{
			selectedWeapon = Market.Store.Current.FindProduct(eWeaponType.SnowCannon.ToString()) as
			WeaponProduct;
		}

		if(selectedWeapon.IsBought())
		{
			// The car's currentWeaponIndex is what gets stored; an unowned weapon reloads the
			// saved index instead.
			Configuration.Instance.SetWeaponIndex(_playerCar.currentWeaponIndex);
		}
		else
		{
			if(!_onlyXmasItems)
			{
				_playerCar.currentWeaponIndex = Configuration.Instance.GetWeaponIndex();
				_playerCar.LoadWeapon();
			}
		}
	}

	private void UpdateBuyCarButton()
	{
		CarProduct selectedCar = Market.Store.Current.FindProduct(_selectedCarType.ToString()) as CarProduct;

		// An owned car shows its upgrade widgets, re-initialised for that car; an unowned one
		// shows the price and currency icon on the buy button.
		if(selectedCar.IsBought())
		{
			_buyCarButton.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in _carUpgradeUIs)
			{
				guiUpgrade.gameObject.SetActive(true);
				guiUpgrade.Init(_selectedCarType.ToString());
			}
		}
		else
		{
			priceTexts[0].text = selectedCar.Price.ToString("n0", Configuration.Instance.currentCulture);

			if(selectedCar.CurrencyId == "GiftBox")
			{
				// The sprite is assigned only when it differs from the current one.
				if(priceIcons[0].sprite != _currencySprites[1])
				{
					priceIcons[0].sprite = _currencySprites[1];
				}
			}
			else
			{
				if(priceIcons[0].sprite != _currencySprites[0])
				{
					priceIcons[0].sprite = _currencySprites[0];
				}
			}

			_buyCarButton.SetActive(true);

			foreach(GuiUpgradeController guiUpgrade in _carUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);
		}
	}

	private void UpdateBuyWeaponButton()
	{
		WeaponProduct selectedWeapon = Market.Store.Current.FindProduct(_playerCar.weapon.weaponType.ToString()) as
			WeaponProduct;

		if(selectedWeapon.IsBought())
		{
			_buyWeaponButton.SetActive(false);

			foreach(GuiUpgradeController guiUpgrade in weaponUpgradeUIs)
			{
				guiUpgrade.gameObject.SetActive(true);
				guiUpgrade.Init(_playerCar.weapon.weaponType.ToString());
			}
		}
		else
		{
			priceTexts[1].text = selectedWeapon.Price.ToString("n0", Configuration.Instance.currentCulture);

			if(selectedWeapon.CurrencyId == "GiftBox")
			{
				if(priceIcons[1].sprite != _currencySprites[1])
				{
					priceIcons[1].sprite = _currencySprites[1];
				}
			}
			else
			{
				if(priceIcons[1].sprite != _currencySprites[0])
				{
					priceIcons[1].sprite = _currencySprites[0];
				}
			}

			_buyWeaponButton.SetActive(true);

			foreach(GuiUpgradeController guiUpgrade in weaponUpgradeUIs)
				guiUpgrade.gameObject.SetActive(false);
		}
	}

	private void LoadCarUpgrades()
	{
		// Initialises the widgets without changing whether they are visible.
		foreach(GuiUpgradeController guiUpgrade in _carUpgradeUIs)
			guiUpgrade.Init(_selectedCarType.ToString());
	}

	private void LoadWeaponUpgrades()
	{
		foreach(GuiUpgradeController guiUpgrade in weaponUpgradeUIs)
			guiUpgrade.Init(_playerCar.weapon.weaponType.ToString());
	}

	private void AreaRotationOnPointerHold(DragEventArgs pointerDrag)
	{
		// Horizontal moves of 1 unit or less are ignored; otherwise the angle is dx × 0.5 × 0.015,
		// so a dx of 40 gives a rotation of 0.3.
		if(Mathf.Abs(pointerDrag.deltaPosition.x) > 1f)
		{
			float angle = pointerDrag.deltaPosition.x * 0.5f;
			angle *= 0.015f;

			_mainCamera.Rotate(angle);
		}
	}

	private void ChangeCar(int jump)
	{
		// Wraps around: stepping past the last value selects CarF150, and stepping below 0 selects
		// CarSleigh; for example, 0 plus -1 gives CarSleigh.
		_selectedCarType += jump;

		if((int)_selectedCarType >= (int)ePlayerCarType.MaxCars)
		{
			_selectedCarType = ePlayerCarType.CarF150;
		}
		else if((int)_selectedCarType < 0)
		{
			_selectedCarType = ePlayerCarType.CarSleigh;
		}

		CreateCar(_selectedCarType);
	}

	private void CreateCar(ePlayerCarType carType)
	{
		if(_playerCar != null)
		{
			GameObject goToDestroy = _playerCar.gameObject;
			// The field is nulled before Destroy, which Unity defers to the end of the frame.
			_playerCar = null;

			Destroy(goToDestroy);
		}

		// The new car is placed 1.2 units above the base and turned 135 degrees about Y.
		GameObject playerCarObj = Instantiate(
			PrefabsList.instance.getPlayerCar(carType),
			carBase.position + Vector3.up * 1.2f,
			Quaternion.Euler(0, 135, 0)) as GameObject;
		_playerCar = playerCarObj.GetComponent<CarController>();

		// X/Z position and all rotation are frozen, so the car can only move vertically onto the
		// base.
		_playerCar.rigidbody.constraints =
			RigidbodyConstraints.FreezePositionX |
				RigidbodyConstraints.FreezePositionZ |
				RigidbodyConstraints.FreezeRotation;

		_playerCar.transform.parent = carBase;

		_playerCar.LoadWeapon();

		Destroy(_playerCar.GetComponentInChildren<LightProbeFix>());

		foreach(Transform child in _playerCar.GetComponentsInChildren<Transform>())
		{
			foreach(Renderer renderer in child.GetComponentsInChildren<Renderer>())
			{
				// Light probes are turned off on each renderer under the car, after its
				// LightProbeFix component has been removed.
				renderer.useLightProbes = false;
				renderer.lightProbeAnchor = null;
			}
		}
	}

	public void onAdLoadClosed()
	{
		// Con la carga del anuncio no hacemos nada
	}

	public void onAdWinClosed()
	{
		// Al finalizar el anuncio no hacemos nada
	}

	public void onAdLoseClosed()
	{
		// Si hemos perdido el anuncio no hacemos nada
	}

	public void onAdExitClosed()
	{
		// Si hemos cerrado el aplicacion con el anuncio no hacemos nada
	}

	public void onAdRewardedClosed()
	{
		// Cuando finaliza el anuncio le damos la recompensa
		int cash = BxAds.GetInstance().GetAdReward();
		// Grants 5000 Cash and shows the rewarded panel, which AcceptRewardedOnClick or Escape
		// closes.
		ZombieStore.instance.Give(ZombieStore.instance.FindCurrency("Cash"), 5000f);
		_guiRewarded.SetActive(true);
	}
}
