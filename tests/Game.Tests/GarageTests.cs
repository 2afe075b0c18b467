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
    public class GarageTests : GameTest
    {
        ZombieStore store;
        CarSelectionController garage;
        GameObject[] cars;

        float Cash { get { return store.FindCurrency("Cash").Stock; } }
        float Level(string id) { return store.FindProduct(id).Quantity; }

        void OpenStore(float cash, float boxes)
        {
            GameObject[] guns = { Gun(eWeaponType.Machinegun), Gun(eWeaponType.Shotgun) };
            cars = Enumerable.Range(0, 7).Select(i => Car((ePlayerCarType)i, guns)).ToArray();
            Make("Prefabs", g => { Set(g.GetComponent<PrefabsList>(), "PlayerCars", cars); Set(g.GetComponent<PrefabsList>(), "Spawners", new GameObject[3]); }, typeof(PrefabsList));
            Configuration.Instance.currentLanguage = 0;
            Make("Audio", g => Set(g.GetComponent<AudioController>(), "_audioClips", new AudioClip[2]), typeof(AudioController));
            store = Make("Store", g =>
            {
                ZombieStore z = g.GetComponent<ZombieStore>();
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                Set(z, "cars", Enumerable.Range(0, 7).Select(i => new CarProduct((ePlayerCarType)i, "", "car", "", 0, 1000 * (i + 1))).ToArray());
                Set(z, "weapons", Enumerable.Range(0, 8).Select(i => new WeaponProduct((eWeaponType)i, "", "gun", "", 0, 10 * (i + 1)) { CurrencyId = "GiftBox" }).ToArray());
                Set(z, "genericCarUpgrades", new[] { "Handling", "Weight", "Armor" }.Select(n => new Upgrade(n, "", n, "", 0, 1000, 2)).ToArray());
                Set(z, "genericWeaponUpgrades", new[] { "RateOfFire", "Damage", "ClipSize", "ReloadTime" }.Select(n => new Upgrade(n, "", n, "", 0, 500, 3)).ToArray());
                Set(z, "iapProducts", new[] { "cashPack1", "cashPack2", "cashPack3", "cashPack4", "cashPack5", "cashPack6", "removeAds" }
                    .Select(id => new Product(id, "sku." + id, id, "", 0)).ToArray());
                Set(z, "currencies", new[] { new Currency("Cash", cash, "Cash"), new Currency("GiftBox", boxes, "GiftBox"), new Currency("SpentBoxes", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore)).GetComponent<ZombieStore>();
            Frames(1);
        }

        static GameObject Gun(eWeaponType type)
        {
            return Prefab(type.ToString(), g =>
            {
                WeaponController w = g.GetComponent<WeaponController>();
                Transform pivot = Child(g, "Pivot").transform;
                w.weaponType = type;
                w.weaponProperties = new WeaponProperties { MaxAmmo = 30, Damage = 10, RateOfFire = 5, ReloadTime = 2, PivotX = pivot, PivotY = pivot, Muzzle = pivot };
                object up = Get<object>(w, "Upgrades");
                Set(up, "damagePerLevel", 5f);
                Set(w, "Upgrades", up);
            }, typeof(WeaponController));
        }

        static GameObject Car(ePlayerCarType type, GameObject[] guns)
        {
            return Prefab(type.ToString(), g =>
            {
                CarController c = g.GetComponent<CarController>();
                Set(c, "_carType", type);
                Set(c, "_weaponHolder", Child(g, "WeaponHolder"));
                Set(c, "_wheelColliders", new[] { Child(g, "Wheel", typeof(WheelCollider)).GetComponent<WheelCollider>() });
                object list = Get<object>(c, "_weaponList");
                Set(list, "weapons", guns);
                Set(c, "_weaponList", list);
                c.armorLevels = new[] { 100, 150, 200 }.Select(h => new CarController.ArmorLevel { Health = h, objectsToEnable = new GameObject[0] }).ToArray();
            }, typeof(Rigidbody), typeof(AudioSource), typeof(CarController));
        }

        static MultilanguageTextMesh Label(GameObject g)
        {
            MultilanguageTextMesh m = g.GetComponent<MultilanguageTextMesh>();
            Set(m, "_languageSettings", Enumerable.Range(0, 4).Select(i => new LanguageSetting()).ToArray());
            return m;
        }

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
                Set(c, "_currencySprites", new Sprite[2]);
                Set(c, "priceIcons", new[] { Make("i0", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>(), Make("i1", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>() });
                Set(c, "priceTexts", new[] { Make("t0", typeof(TextMesh)).GetComponent<TextMesh>(), Make("t1", typeof(TextMesh)).GetComponent<TextMesh>() });
                Set(c, "_mainCamera", cam);
                Set(c, "_carBase", carBase.transform);
            }, typeof(CarSelectionController)).GetComponent<CarSelectionController>();
            Frames(3);
        }

        void Press(string button)
        {
            Click(garage, button);
            Frames(3);
        }

        GameObject Ui(string field) { return Get<GameObject>(garage, field); }

        [Fact]
        public void Buying_a_car_and_a_weapon_takes_the_price_keeps_the_count_and_saves_the_store()
        {
            OpenStore(2500, 25);
            OpenGarage();

            Press("CarNext");                       // CarBuggy, 2000 Cash
            Press("CarBuy");
            Assert.True(Ui("_guiConfirmProduct").activeSelf);
            Press("CancelProductTransaction");
            Assert.False(Ui("_guiConfirmProduct").activeSelf);
            Assert.Equal(2500f, Cash);
            Press("CarBuy");
            Press("AcceptProductTransaction");
            Assert.Equal(500f, Cash);
            Assert.True(store.FindProduct("CarBuggy").IsBought());
            Assert.Equal(2, PlayerPrefs.GetInt("OwnedCars"));
            Assert.Equal(1, SimpleJSON.JSON.Parse(File.ReadAllText(Path.Combine(DataPath, "store.json")))["Products"]["CarBuggy"]["Quantity"].AsInt);

            Press("CarNext");                       // CarHumvee, 3000 Cash: the harmless mistake
            Press("CarBuy");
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
            Assert.Equal(5f, store.FindCurrency("GiftBox").Stock);
            Assert.Equal(20f, store.FindCurrency("SpentBoxes").Stock);
            Assert.Equal(2, PlayerPrefs.GetInt("OwnedWeapons"));
            Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n----\n", EngineLoop.Errors.Distinct()));
        }
    }
}
