using System;
using System.Collections.Generic;
using System.IO;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class StoreTests : GameTest
    {
        // The store object as the scene holds it: catalogue in the serialized fields, storage file name set.
        static ZombieStore NewStore(float cash = 0, float boxes = 0)
        {
            GameObject go = Make("ZombieStore", g =>
            {
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                ZombieStore s = g.GetComponent<ZombieStore>();
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "F150", "", 0, 0), new CarProduct(ePlayerCarType.CarBuggy, "", "Buggy", "", 0, 5000) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "MG", "", 0, 0), new WeaponProduct(eWeaponType.Shotgun, "", "SG", "", 0, 300), new WeaponProduct(eWeaponType.Minigun, "", "MiG", "", 0, 800) });
                Set(s, "genericCarUpgrades", Templates(3));
                Set(s, "genericWeaponUpgrades", Templates(4));
                Set(s, "iapProducts", new[] { new Product("removeAds", "remove_ads", "", "", 0) });
                Set(s, "currencies", new[] { new Currency("Cash", cash, "Cash"), new Currency("GiftBox", boxes, "GiftBox"), new Currency("GiftBoxSpent", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));
            Frames(1);
            return go.GetComponent<ZombieStore>();
        }

        static Upgrade[] Templates(int n)
        {
            Upgrade[] u = new Upgrade[n];
            for (int i = 0; i < n; i++)
                u[i] = new Upgrade("", "", "Up" + i, "", 0, 100, 5);
            return u;
        }

        static void Missions(int count)
        {
            Make("PrefabsList", g => Set(g.GetComponent<PrefabsList>(), "Spawners", new GameObject[count]), typeof(PrefabsList));
        }

        [Fact]
        public void Store_stock_is_saved_to_json_and_read_back_by_a_new_store()
        {
            ZombieStore store = NewStore();
            Assert.False(File.Exists(Path.Combine(DataPath, "store.json")));
            Assert.Equal(1f, store.FindProduct("CarF150").Quantity);
            Assert.Equal(0f, store.FindCurrency("Cash").Stock);
            Assert.False(store.FindProduct("CarBuggy").IsBought());

            store.Give(store.FindCurrency("Cash"), 6000f);
            Assert.True(store.BuyCar(ePlayerCarType.CarBuggy));
            store.Equip(store.FindProduct("CarBuggy"));
            store.Save();
            Assert.Contains("\"CarBuggy\"", File.ReadAllText(Path.Combine(DataPath, "store.json")));
            UnityEngine.Object.Destroy(store.gameObject);
            Frames(1);

            ZombieStore again = NewStore();
            Assert.Equal(1000f, again.FindCurrency("Cash").Stock);
            Assert.Equal(1f, again.FindProduct("CarBuggy").Quantity);
            Assert.True(again.IsEquipped(again.FindProduct("CarBuggy")));
            Assert.Equal(1f, again.FindProduct("CarF150").Quantity);
            Assert.Equal(1f, again.FindProduct("Machinegun").Quantity);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Main_menu_offers_gift_boxes_for_cash_and_accepting_pays_250_a_box()
        {
            BxLib.BxAds.BxAds.GetInstance().SetApplicationLanguage("en");
            Missions(3);
            ZombieStore store = NewStore(100, 4);
            GameObject text = Make("text", typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh));
            Set(text.GetComponent<MultilanguageTextMesh>(), "_languageSettings", new[] { new LanguageSetting(), new LanguageSetting(), new LanguageSetting(), new LanguageSetting() });
            GameObject background = Make("background", typeof(SpriteRenderer));
            GameObject popup = Make("popup", g =>
            {
                GUIPopup p = g.GetComponent<GUIPopup>();
                Set(p, "textMesh", text.GetComponent<MultilanguageTextMesh>());
                Set(p, "acceptButton", new GameObject("AcceptPopupButton"));
                Set(p, "cancelButton", new GameObject("CancelPopupButton"));
                Set(p, "backgroundTransform", background.transform);
            }, typeof(GUIPopup));
            GameObject menu = Make("menu", typeof(GuiMainMenu));
            GuiManager gui = Make("GuiManager", g =>
            {
                Set(g.GetComponent<GuiManager>(), "GUIs", new GuiBehaviour[] { menu.GetComponent<GuiMainMenu>() });
                Set(g.GetComponent<GuiManager>(), "GUIPopup", popup.GetComponent<GUIPopup>());
            }, typeof(GuiManager)).GetComponent<GuiManager>();
            Assert.False(gui.isPopupShowing);

            gui.ChangeGUI(GUIType.MainMenu);
            Frames(2);
            Assert.True(menu.activeSelf);
            Assert.True(gui.isPopupShowing);
            Assert.Equal("You have 4 unused gift boxes. Exchange them for " + 1000f.ToString("n0") + " cash?", text.GetComponent<TextMesh>().text);

            Click(popup.GetComponent<GUIPopup>(), "AcceptPopupButton");
            Assert.False(gui.isPopupShowing);
            Assert.Equal(1100f, store.FindCurrency("Cash").Stock);
            Assert.Equal(0f, store.FindCurrency("GiftBox").Stock);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
