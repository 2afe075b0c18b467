// Garage (cars, weapons, upgrades, choosing) and the in-app shop, played through ZombieStore,
// CarSelectionController and GuiStoreController as the scenes join them.
using System;
using System.IO;
using System.Linq;
using Market;
using OnePF;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Each test builds the store first with OpenStore and then, where it needs it, the garage with
    /// OpenGarage, then drives the garage or the shop through button presses and checks currencies,
    /// product levels, PlayerPrefs and that EngineLoop.Errors stays empty.
    /// </summary>
    public class GarageTests : GameTest
    {
        /// <summary>
        /// Set by OpenStore and shared by every helper and assertion that reads currencies or
        /// products.
        /// </summary>
        ZombieStore store;
        CarSelectionController garage;
        /// <summary>
        /// The seven car prefabs of OpenStore, kept so that a test can instantiate one outside the
        /// garage, as the upgrade test does with cars[0].
        /// </summary>
        GameObject[] cars;

        /// <summary>
        /// The stock of the "Cash" currency, for example 2500 right after OpenStore(2500, 25).
        /// </summary>
        float Cash { get { return store.FindCurrency("Cash").Stock; } }
        /// <summary>
        /// A product's quantity, which for an upgrade is its level: two armor purchases give 2 for
        /// "CarF150Armor".
        /// </summary>
        float Level(string id) { return store.FindProduct(id).Quantity; }

        /// <summary>
        /// cash and boxes become the starting stocks of Cash and GiftBox; the prefabs list, audio
        /// and store are all marked DontDestroyOnLoad, so they outlive the scene load of the
        /// selection test.
        /// </summary>
        void OpenStore(float cash, float boxes)
        {
            GameObject[] guns = { Gun(eWeaponType.Machinegun), Gun(eWeaponType.Shotgun) };
            // Car i is ePlayerCarType i; all seven share the same two guns, Machinegun and
            // Shotgun.
            cars = Enumerable.Range(0, 7).Select(i => Car((ePlayerCarType)i, guns)).ToArray();
            Make("Prefabs", g => { Set(g.GetComponent<PrefabsList>(), "PlayerCars", cars); Set(g.GetComponent<PrefabsList>(), "Spawners", new GameObject[3]); }, typeof(PrefabsList), typeof(DontDestroyOnLoad));
            Configuration.Instance.currentLanguage = 0;
            Make("Audio", g => Set(g.GetComponent<AudioController>(), "_audioClips", new AudioClip[2]), typeof(AudioController));
            store = Make("Store", g =>
            {
                ZombieStore z = g.GetComponent<ZombieStore>();
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                // Car i costs 1000 * (i + 1) Cash, so index 1, CarBuggy, costs 2000 and index 2,
                // CarHumvee, 3000, the prices the first test relies on.
                Set(z, "cars", Enumerable.Range(0, 7).Select(i => new CarProduct((ePlayerCarType)i, "", "car", "", 0, 1000 * (i + 1))).ToArray());
                // Weapons are priced in GiftBox, not Cash: index 1, Shotgun, costs 10 * 2 = 20
                // boxes, which takes 25 boxes down to 5.
                Set(z, "weapons", Enumerable.Range(0, 8).Select(i => new WeaponProduct((eWeaponType)i, "", "gun", "", 0, 10 * (i + 1)) { CurrencyId = "GiftBox" }).ToArray());
                // Each car upgrade has a base price of 1000; the tests show the 2 as its maximum
                // level, so a third armor press offers nothing.
                Set(z, "genericCarUpgrades", new[] { "Handling", "Weight", "Armor" }.Select(n => new Upgrade(n, "", n, "", 0, 1000, 2)).ToArray());
                // Weapon upgrades have a base price of 500; with the Shotgun's factor of 1.2 the
                // first Damage level costs 500 * 1.2 * 1 = 600.
                Set(z, "genericWeaponUpgrades", new[] { "RateOfFire", "Damage", "ClipSize", "ReloadTime" }.Select(n => new Upgrade(n, "", n, "", 0, 500, 3)).ToArray());
                Set(z, "iapProducts", new[] { "cashPack1", "cashPack2", "cashPack3", "cashPack4", "cashPack5", "cashPack6", "removeAds" }
                    .Select(id => new Product(id, "sku." + id, id, "", 0)).ToArray());
                // SpentBoxes starts at 0 and grows by the boxes paid, reaching 20 after the
                // Shotgun.
                Set(z, "currencies", new[] { new Currency("Cash", cash, "Cash"), new Currency("GiftBox", boxes, "GiftBox"), new Currency("SpentBoxes", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore), typeof(DontDestroyOnLoad)).GetComponent<ZombieStore>();
            Frames(1);
        }

        // Prefabs are assets: a scene load leaves them.
        static GameObject Asset(string name, Action<GameObject> setFields, params Type[] components)
        {
            // The mark goes on the parent of the returned object, the root that holds it.
            GameObject go = Prefab(name, setFields, components);
            UnityEngine.Object.DontDestroyOnLoad(go.transform.parent.gameObject);
            return go;
        }

        /// <summary>
        /// Base damage is 10 and each Damage level adds damagePerLevel 5, so one level gives the 15
        /// the upgrade test expects.
        /// </summary>
        static GameObject Gun(eWeaponType type)
        {
            return Asset(type.ToString(), g =>
            {
                WeaponController w = g.GetComponent<WeaponController>();
                Transform pivot = Child(g, "Pivot").transform;
                w.weaponType = type;
                w.weaponProperties = new WeaponProperties { MaxAmmo = 30, Damage = 10, RateOfFire = 5, ReloadTime = 2, PivotX = pivot, PivotY = pivot, Muzzle = pivot };
                // Upgrades is fetched, changed and stored back, so this works too if it is a
                // struct, whose fetched copy would otherwise be changed and dropped.
                object up = Get<object>(w, "Upgrades");
                Set(up, "damagePerLevel", 5f);
                Set(w, "Upgrades", up);
            }, typeof(WeaponController));
        }

        /// <summary>
        /// The armor levels hold health 100, 150 and 200; after two armor upgrades a fresh car's
        /// maxHealth is 200, the entry at index 2.
        /// </summary>
        static GameObject Car(ePlayerCarType type, GameObject[] guns)
        {
            return Asset(type.ToString(), g =>
            {
                CarController c = g.GetComponent<CarController>();
                Set(c, "_carType", type);
                Set(c, "_weaponHolder", Child(g, "WeaponHolder"));
                Set(c, "_wheelColliders", new[] { Child(g, "Wheel", typeof(WheelCollider)).GetComponent<WheelCollider>() });
                // Same fetch, change and store-back pattern as the gun's Upgrades.
                object list = Get<object>(c, "_weaponList");
                Set(list, "weapons", guns);
                Set(c, "_weaponList", list);
                c.armorLevels = new[] { 100, 150, 200 }.Select(h => new CarController.ArmorLevel { Health = h, objectsToEnable = new GameObject[0] }).ToArray();
            }, typeof(Rigidbody), typeof(AudioSource), typeof(CarController));
        }

        /// <summary>
        /// Gives a text label the language settings it needs before the garage writes texts to it.
        /// </summary>
        static MultilanguageTextMesh Label(GameObject g)
        {
            MultilanguageTextMesh m = g.GetComponent<MultilanguageTextMesh>();
            Set(m, "_languageSettings", Languages());
            return m;
        }

        /// <summary>
        /// Builds the menu camera aimed at the car base, the not-enough popup and the garage, whose
        /// UI fields each get a child object named after the field, then lets three frames pass
        /// before any press.
        /// </summary>
        void OpenGarage()
        {
            GameObject bg = Make("BG", typeof(Camera));
            Child(bg, "Sky");
            GameObject carBase = Make("Base");
            MenuCameraController cam = Make("Main Camera", g =>
            {
                MenuCameraController m = g.GetComponent<MenuCameraController>();
                m.BGCamera = bg.camera;
                m.pivot = carBase.transform;
                m.adjustSpeed = 1000f;
                m.pivotDistance = 15f;
            }, typeof(Camera), typeof(MenuCameraController)).GetComponent<MenuCameraController>();
            GameObject notEnough = Make("NotEnough", g => Set(g.GetComponent<GUINotEnoughController>(), "labelText", Label(g)),
                typeof(TextMesh), typeof(MultilanguageTextMesh), typeof(GUINotEnoughController));
            // Starts hidden; a purchase the player cannot afford must show it, and
            // AcceptYourMediocrity must hide it again.
            notEnough.SetActive(false);
            garage = Make("Garage", g =>
            {
                CarSelectionController c = g.GetComponent<CarSelectionController>();
                c._onlyXmasItems = false;
                foreach (string f in new[] { "_mainUI", "_selectCarUI", "_selectWeaponUI", "_buyCarButton", "_buyWeaponButton", "_selectCarButton",
                    "_selectWeaponButton", "_guiConfirmProduct", "_guiRewarded", "_guiRewardFailed", "_rewardedAdButton" })
                    Set(c, f, Child(g, f));
                Set(c, "_guiConfirmText", Label(Make("Confirm", typeof(TextMesh), typeof(MultilanguageTextMesh))));
                Set(c, "_guiNotEnough", notEnough.GetComponent<GUINotEnoughController>());
                // Two currency slots, matching the two price icons and two price texts below, one
                // per currency a product can be paid in.
                Set(c, "_currencySprites", new Sprite[2]);
                Set(c, "priceIcons", new[] { Make("i0", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Make("i1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() });
                Set(c, "priceTexts", new[] { Make("t0", typeof(TextMesh)).GetComponent<TextMesh>(), Make("t1", typeof(TextMesh)).GetComponent<TextMesh>() });
                Set(c, "_mainCamera", cam);
                Set(c, "_carBase", carBase.transform);
            }, typeof(CarSelectionController)).GetComponent<CarSelectionController>();
            Frames(3);
        }

        /// <summary>
        /// Each press is followed by three frames, so the garage's reaction, such as a popup or a
        /// car change, is in place before the next assertion.
        /// </summary>
        void Press(string button)
        {
            Click(garage, button);
            Frames(3);
        }

        /// <summary>
        /// Reads one of the garage's GameObject fields, used to check whether a UI panel is shown.
        /// </summary>
        GameObject Ui(string field) { return Get<GameObject>(garage, field); }

        [Fact]
        public void Buying_a_car_and_a_weapon_takes_the_price_keeps_the_count_and_saves_the_store()
        {
            OpenStore(2500, 25);
            OpenGarage();

            // Starting from the first car, one CarNext reaches index 1.
            Press("CarNext");                       // CarBuggy, 2000 Cash
            Press("CarBuy");
            Assert.True(Ui("_guiConfirmProduct").activeSelf);
            Assert.StartsWith("Buy for 2,000 <quad", Get<MultilanguageTextMesh>(garage, "_guiConfirmText").text.text);
            // Cancelling hides the confirmation and must leave the 2500 Cash untouched.
            Press("CancelProductTransaction");
            Assert.False(Ui("_guiConfirmProduct").activeSelf);
            Assert.Equal(2500f, Cash);
            Press("CarBuy");
            Press("AcceptProductTransaction");
            // 2500 - 2000 = 500.
            Assert.Equal(500f, Cash);
            Assert.True(store.FindProduct("CarBuggy").IsBought());
            // Two owned cars: the buggy and the car at index 0.
            Assert.Equal(2, PlayerPrefs.GetInt("OwnedCars"));
            // The purchase must also be written to store.json under the data path, with quantity
            // 1.
            Assert.Equal(1, SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(DataPath, "store.json")))["Products"]["CarBuggy"]["Quantity"].AsInt);

            Press("CarNext");                       // CarHumvee, 3000 Cash: the harmless mistake
            Press("CarBuy");
            // 3000 is more than the 500 left, so the not-enough popup appears and nothing is paid.
            Press("AcceptProductTransaction");
            Assert.True(Get<GUINotEnoughController>(garage, "_guiNotEnough").gameObject.activeSelf);
            Assert.False(store.FindProduct("CarHumvee").IsBought());
            Assert.Equal(500f, Cash);
            Press("AcceptYourMediocrity");
            Assert.False(Get<GUINotEnoughController>(garage, "_guiNotEnough").gameObject.activeSelf);

            Press("MainWeaponSelect");
            Press("WeaponNext");                    // Shotgun, 20 GiftBox
            Press("WeaponBuy");
            Press("AcceptProductTransaction");
            Assert.True(store.FindProduct("Shotgun").IsBought());
            // 25 - 20 = 5 boxes left, and the 20 paid show up in SpentBoxes.
            Assert.Equal(5f, store.FindCurrency("GiftBox").Stock);
            Assert.Equal(20f, store.FindCurrency("SpentBoxes").Stock);
            Assert.Equal(2, PlayerPrefs.GetInt("OwnedWeapons"));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Upgrades_cost_the_scaled_price_times_the_next_level_stop_at_max_and_reach_a_new_car_and_weapon()
        {
            // No boxes are needed: the Shotgun is given outright rather than bought.
            OpenStore(10000, 0);
            store.Give(store.FindProduct("Shotgun"), 1);
            OpenGarage();

            foreach (string up in new[] { "ArmorUpgrade", "ArmorUpgrade", "WeightUpgrade", "HandlingUpgrade" })
            {
                Press(up);
                Press("AcceptProductTransaction");
            }
            // 10000 - (1000 + 2000 + 1000 + 1000) = 5000; the second armor level costs twice the
            // first because the price is multiplied by the level being bought.
            Assert.Equal(5000f, Cash);              // F150 (x1.0): armor 1000 then 2000, weight 1000, handling 1000
            Assert.Equal(2f, Level("CarF150Armor"));
            Press("ArmorUpgrade");                  // MaxLevel 2 reached: nothing offered
            Assert.False(Ui("_guiConfirmProduct").activeSelf);

            Press("MainWeaponSelect");
            Press("WeaponNext");
            Press("DamageUpgrade");
            Press("AcceptProductTransaction");
            // 5000 - 600 = 4400.
            Assert.Equal(4400f, Cash);              // Shotgun (x1.2): 600
            Assert.Equal(1f, Level("ShotgunDamage"));
            // The upgrade reaches the weapon of the car shown in the garage at once: 10 + 5 * 1 =
            // 15.
            Assert.Equal(15f, Get<Weapon>(Get<CarController>(garage, "_playerCar").weapon, "_actualWeapon").damage);

            // A new instance of the first car must pick up the stored levels when it starts, which
            // is why two frames pass before reading it.
            CarController car = ((GameObject)UnityEngine.Object.Instantiate(cars[0])).GetComponent<CarController>();
            Frames(2);
            Assert.Equal(200, car.maxHealth);
            Assert.Equal(1, car.handlingLevel);
            // The mass after one Weight level, compared to four decimal places.
            Assert.Equal(1.1f, car.rigidbody.mass, 4);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_chosen_owned_car_and_weapon_are_kept_and_spawned_by_the_next_run()
        {
            OpenStore(0, 0);
            // Both are given before the garage opens, so they count as owned without any purchase.
            store.Give(store.FindProduct("CarBuggy"), 1);
            store.Give(store.FindProduct("Shotgun"), 1);
            // The GUI manager gets a popup and a scene curtain, which MainBack uses on its way to
            // the main menu scene.
            GameObject popup = Make("Popup", typeof(GUIPopup));
            GameObject curtain = Make("Curtain", typeof(GuiAnimationFade));
            Make("GUI", g => { Set(g.GetComponent<GuiManager>(), "GUIPopup", popup.GetComponent<GUIPopup>()); Set(g.GetComponent<GuiManager>(), "sceneCurtain", curtain.GetComponent<GuiAnimationFade>()); },
                typeof(GuiManager), typeof(DontDestroyOnLoad));
            OpenGarage();

            Press("CarPrevious");                   // CarSleigh, then back
            Press("CarNext");
            Press("CarNext");                       // CarBuggy, owned
            Press("MainWeaponSelect");
            Press("WeaponNext");                    // Shotgun, owned
            Press("MainCarSelect");
            // The selection is left on a car not owned, which must not replace the last owned
            // choice.
            Press("CarNext");                       // CarHumvee, not owned: not kept
            Press("MainBack");
            // The choice is stored in PlayerPrefs as the enum's number for the car and the
            // weapon's index, 1 for the Shotgun.
            Assert.Equal((int)ePlayerCarType.CarBuggy, PlayerPrefs.GetInt("PlayerCar"));
            Assert.Equal(1, PlayerPrefs.GetInt("Weapon"));
            Assert.True(FramesUntil(() => Application.loadedLevelName == "SceneMainMenu"));

            // Clearing the static g_instance makes Configuration.Instance come from the stored
            // choice, as a new run would, rather than from the object used in the garage.
            SetStatic(typeof(Configuration), "g_instance", null);
            Make("Main Camera", typeof(Camera));
            // Spawns the car the way a run would, through the prefabs list and the configured car
            // type, to check both choices come back.
            CarController car = ((GameObject)UnityEngine.Object.Instantiate(PrefabsList.instance.getPlayerCar(Configuration.Instance.getPlayerCarType()))).GetComponent<CarController>();
            Frames(2);
            Assert.Equal(ePlayerCarType.CarBuggy, car.getCarType());
            Assert.Equal(eWeaponType.Shotgun, car.weapon.weaponType);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void In_app_packs_fail_under_unpaid_billing_and_pay_cash_and_remove_ads_when_the_store_answers_paid()
        {
            OpenStore(0, 0);
            GuiStoreController shop = Make("Shop", g =>
            {
                foreach (string f in new[] { "removeAdsButton", "removeAdsText", "moneyBar", "confirm" })
                    Set(g.GetComponent<GuiStoreController>(), f, Child(g, f));
                for (int i = 1; i <= 6; i++)
                    Set(g.GetComponent<GuiStoreController>(), "btn_buy_pack" + i + "_text", Child(g, "price" + i, typeof(TextMesh)).GetComponent<TextMesh>());
            }, typeof(GuiStoreController)).GetComponent<GuiStoreController>();
            Frames(2);
            // The inventory has no details, so the pack price texts stay empty.
            Assert.Equal("", Get<TextMesh>(shop, "btn_buy_pack1_text").text);   // the inventory gives no details

            // Under unpaid billing each of the seven purchases fails, so neither cash nor the ad
            // removal may change.
            foreach (string button in new[] { "btn_buy_pack1", "btn_buy_pack2", "btn_buy_pack3", "btn_buy_pack4", "btn_buy_pack5", "btn_buy_pack6", "btn_remove_ads" })
                Click(shop, button);
            Assert.Equal(0f, Cash);
            Assert.False(store.FindProduct("removeAds").IsBought());
            Assert.True(BxLib.BxAds.BxAds.GetInstance().IsAdsEnabled());

            // The store answers paid: while the purchase is under way, the test raises the success event.
            Action<int, string> paid = null;
            paid = (code, message) =>
            {
                // Unsubscribing first makes the handler answer only the first failure, and only
                // once.
                OpenIABEventManager.purchaseFailedEvent -= paid;
                OpenIABEventManager.purchaseSucceededEvent(new Purchase { Sku = "cashPack2" });
            };
            OpenIABEventManager.purchaseFailedEvent += paid;
            Click(shop, "btn_buy_pack2");
            // One paid cashPack2 gives 120000 Cash and also buys removeAds, which turns ads off.
            Assert.Equal(120000f, Cash);
            Assert.True(store.FindProduct("removeAds").IsBought());
            Assert.False(BxLib.BxAds.BxAds.GetInstance().IsAdsEnabled());
            // After the paid purchase the shop shows its confirmation and hides the remove-ads
            // button.
            Assert.True(Get<GameObject>(shop, "confirm").activeSelf);
            Assert.False(Get<GameObject>(shop, "removeAdsButton").activeSelf);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
