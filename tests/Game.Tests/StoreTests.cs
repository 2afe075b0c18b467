/*
 * Drives the game's store, gift popup and settings through the GameTest helpers. Each store test
 * builds a ZombieStore the way its scene holds it: two cars, three weapons, upgrade templates, one
 * in-app product and three currencies. It then runs one frame before using the store. The tests
 * check that stock round-trips through a JSON file in the test's own data folder and that
 * accepting the main menu's gift-box offer turns boxes into cash. They also check that
 * transactions report to listeners as Begin, Success or Fail, End, and that Configuration keeps
 * settings and progress in PlayerPrefs.
 */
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
                // The file name is relative, and the save test finds the file under DataPath, the
                // folder GameTest points the game at.
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                ZombieStore s = g.GetComponent<ZombieStore>();
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "F150", "", 0, 0), new CarProduct(ePlayerCarType.CarBuggy, "", "Buggy", "", 0, 5000) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "MG", "", 0, 0), new WeaponProduct(eWeaponType.Shotgun, "", "SG", "", 0, 300), new WeaponProduct(eWeaponType.Minigun, "", "MiG", "", 0, 800) });
                Set(s, "genericCarUpgrades", Templates(3));
                Set(s, "genericWeaponUpgrades", Templates(4));
                Set(s, "iapProducts", new[] { new Product("removeAds", "remove_ads", "", "", 0) });
                Set(s, "currencies", new[] { new Currency("Cash", cash, "Cash"), new Currency("GiftBox", boxes, "GiftBox"), new Currency("GiftBoxSpent", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));
            // One frame lets the new store start up before the caller reads or changes its stock.
            Frames(1);
            return go.GetComponent<ZombieStore>();
        }

        /// <summary>
        /// Upgrade templates named Up0, Up1 and so on; n is how many the store gets for cars or for
        /// weapons.
        /// </summary>
        static Upgrade[] Templates(int n)
        {
            Upgrade[] u = new Upgrade[n];
            for (int i = 0; i < n; i++)
                u[i] = new Upgrade("", "", "Up" + i, "", 0, 100, 5);
            return u;
        }

        /// <summary>
        /// Configuration reads the spawner list, and count sets how many missions it sees. With 5,
        /// GetMissionData returns five entries in the settings test.
        /// </summary>
        static void Missions(int count)
        {
            Make("PrefabsList", g => Set(g.GetComponent<PrefabsList>(), "Spawners", new GameObject[count]), typeof(PrefabsList));
        }

        [Fact]
        public void Store_stock_is_saved_to_json_and_read_back_by_a_new_store()
        {
            ZombieStore store = NewStore();
            // A fresh store has no file yet; Save is what creates store.json.
            Assert.False(File.Exists(Path.Combine(DataPath, "store.json")));
            Assert.Equal(1f, store.FindProduct("CarF150").Quantity);
            Assert.Equal(0f, store.FindCurrency("Cash").Stock);
            Assert.False(store.FindProduct("CarBuggy").IsBought());

            // 6000 cash minus the Buggy's 5000 leaves the 1000 that the second store reads back.
            store.Give(store.FindCurrency("Cash"), 6000f);
            Assert.True(store.BuyCar(ePlayerCarType.CarBuggy));
            store.Equip(store.FindProduct("CarBuggy"));
            store.Save();
            Assert.Contains("\"CarBuggy\"", File.ReadAllText(Path.Combine(DataPath, "store.json")));
            // Destroy takes effect at the end of a frame, so one frame runs before a second store
            // is built from the same file.
            UnityEngine.Object.Destroy(store.gameObject);
            Frames(1);

            ZombieStore again = NewStore();
            Assert.Equal(1000f, again.FindCurrency("Cash").Stock);
            Assert.Equal(1f, again.FindProduct("CarBuggy").Quantity);
            Assert.True(again.IsEquipped(again.FindProduct("CarBuggy")));
            // The F150 and the Machinegun, never bought in this test, still read quantity 1 in the
            // reloaded store.
            Assert.Equal(1f, again.FindProduct("CarF150").Quantity);
            Assert.Equal(1f, again.FindProduct("Machinegun").Quantity);

            // a file that reads as nothing is not written over, and the save says it failed
            File.WriteAllText(Path.Combine(DataPath, "store.json"), " ");
            StorageSJSON storage = again.GetComponent<StorageSJSON>();
            string error;
            Assert.True(storage.Read(out error));
            Assert.False(storage.Save(out error));
            Assert.Equal(" ", File.ReadAllText(Path.Combine(DataPath, "store.json")));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Main_menu_offers_gift_boxes_for_cash_and_accepting_pays_250_a_box()
        {
            // Setting English makes the popup write the English sentence the assert compares
            // against.
            BxLib.BxAds.BxAds.GetInstance().SetApplicationLanguage("en");
            Missions(3);
            // 100 cash and 4 boxes: the offer is 4 × 250 = 1000 cash, and accepting leaves 1100
            // cash and 0 boxes.
            ZombieStore store = NewStore(100, 4);
            // The popup writes into this MultilanguageTextMesh, and the test reads the result from
            // the TextMesh on the same object.
            GameObject text = Make("text", typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh));
            Set(text.GetComponent<MultilanguageTextMesh>(), "_languageSettings", Languages());
            GameObject background = Make("background", typeof(SpriteRenderer));
            GameObject popup = Make("popup", g =>
            {
                GUIPopup p = g.GetComponent<GUIPopup>();
                Set(p, "textMesh", text.GetComponent<MultilanguageTextMesh>());
                // These names are what the click messages are built from. AcceptPopupButton
                // becomes the message AcceptPopupButtonOnClick.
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
            // Two frames after switching to the main menu, the menu is active and the gift-box
            // popup is already showing without any click.
            Frames(2);
            Assert.True(menu.activeSelf);
            Assert.True(gui.isPopupShowing);
            // The amount is formatted with "n0" in the current culture, so the expected text
            // builds the number the same way rather than writing it out.
            Assert.Equal("You have 4 unused gift boxes. Exchange them for " + 1000f.ToString("n0") + " cash?", text.GetComponent<TextMesh>().text);

            Click(popup.GetComponent<GUIPopup>(), "AcceptPopupButton");
            Assert.False(gui.isPopupShowing);
            Assert.Equal(1100f, store.FindCurrency("Cash").Stock);
            Assert.Equal(0f, store.FindCurrency("GiftBox").Stock);
            Assert.Empty(EngineLoop.Errors);
        }
    
        /// <summary>
        /// Records callback names in the order the store calls them. Stock changes are ignored, so
        /// the log holds only transaction and equip events.
        /// </summary>
        class Recorder : IStoreListener
        {
            public readonly List<string> Log = new List<string>();
            public void TransactionBegin(ITransaction t) { Log.Add("Begin"); }
            public void TransactionEnd(ITransaction t) { Log.Add("End"); }
            public void TransactionSuccess(ITransaction t) { Log.Add("Success"); }
            public void TransactionFail(ITransaction t) { Log.Add("Fail"); }
            public void ProductEquipped(Product p) { Log.Add("Equip " + p.Id); }
            public void ProductUnequipped(Product p) { Log.Add("Unequip " + p.Id); }
            public void StockIncrease(Product p, float q) { }
            public void StockDecrease(Product p, float q) { }
        }

        [Fact]
        public void Market_transactions_tell_listeners_and_move_stock_equip_and_timed_gift_pay()
        {
            ZombieStore store = NewStore(1000);
            Recorder listener = new Recorder();
            store.AddListener(listener);
            // Clears the log, runs one transaction and returns its callbacks joined with commas,
            // so each assert covers exactly one transaction.
            Func<ITransaction, string> buy = t => { listener.Log.Clear(); store.Buy(t); return string.Join(",", listener.Log); };
            Currency cash = store.FindCurrency("Cash");
            Product sg = store.FindProduct("Shotgun"), mg = store.FindProduct("Minigun");

            // Trace from 1000 cash: two Shotguns at 300 each leave 400. The Minigun at 500 then
            // fails for lack of cash. The third one, with its last flag true, fails and moves
            // nothing. That leaves Shotguns 2, Minigun 0 and cash 400.
            Assert.Equal("Begin,Success,End", buy(new TransactionVirtual(300, 2, sg, cash, false)));
            Assert.Equal("Begin,Fail,End", buy(new TransactionVirtual(500, 1, mg, cash, false)));
            Assert.Equal("Begin,Fail,End", buy(new TransactionVirtual(0, 1, sg, cash, true)));
            Assert.Equal(new[] { 2f, 0f, 400f }, new[] { sg.Quantity, mg.Quantity, cash.Stock });

            // The pack holds one Minigun and three gift boxes. Buying it for 100 adds both to
            // stock, leaves 300 cash and gives the pack itself quantity 1.
            ProductPack pack = new ProductPack("pack", "", "", "", 0, new[] { new PackItem { item = "Minigun", quantity = 1 }, new PackItem { item = "GiftBox", quantity = 3 } });
            store.AddProduct(pack);
            Assert.Equal("Begin,Success,End", buy(new TransactionVirtualPack(100, 1, pack, cash, false)));
            Assert.Equal(new[] { 1f, 1f, 3f, 300f }, new[] { pack.Quantity, mg.Quantity, store.FindCurrency("GiftBox").Stock, cash.Stock });

            // A gift takes no currency; the Buggy becomes bought and cash stays at 300.
            Assert.Equal("Begin,Success,End", buy(new TransactionGift(1, store.FindProduct("CarBuggy"), true)));
            Assert.True(store.FindProduct("CarBuggy").IsBought());
            // Both parts succeed: the gift takes Shotguns from 2 to 3, and the purchase takes
            // Minigun from 1 to 2 for 100, leaving 200. The next one holds only a gift of the pack
            // with its flag true, fails, and changes none of these.
            Assert.Equal("Begin,Success,End", buy(new TransactionMultiple(new ITransaction[] { new TransactionGift(1, sg, false), new TransactionVirtual(100, 1, mg, cash, false) })));
            Assert.Equal("Begin,Fail,End", buy(new TransactionMultiple(new ITransaction[] { new TransactionGift(1, pack, true) })));
            Assert.Equal(new[] { 3f, 2f, 200f }, new[] { sg.Quantity, mg.Quantity, cash.Stock });

            listener.Log.Clear();
            // Equip of CarBuggyArmor returns false and adds nothing to the log.
            Assert.False(store.Equip(store.FindProduct("CarBuggyArmor")));
            Assert.True(store.Equip(mg) && store.Unequip(mg) && store.Equip(sg));
            // Taking all three Shotguns also unequips it. That is why the log ends with Unequip
            // Shotgun and neither weapon is equipped afterwards.
            Assert.True(store.Take(sg, 3));
            Assert.Equal("Equip Minigun,Unequip Minigun,Equip Shotgun,Unequip Shotgun", string.Join(",", listener.Log));
            Assert.False(store.IsEquipped(sg) || store.IsEquipped(mg));

            // A gift waiting 30 s pays once 70 s have gone by, and then waits again.
            TimedGift gift = Make("gift", g =>
            {
                // The gift pays 50 Cash each time 30 seconds have passed since its reward date.
                Set(g.GetComponent<TimedGift>(), "m_currencyId", "Cash");
                Set(g.GetComponent<TimedGift>(), "m_gift", 50f);
                Set(g.GetComponent<TimedGift>(), "m_secondsToWait", 30f);
            }, typeof(TimedGift)).GetComponent<TimedGift>();
            float received = 0;
            // received sums every payout the gift reports, so a total of 50 means exactly one
            // payment.
            gift.GiftReceived += q => received += q;
            // The first frame pays nothing, so cash is still 200.
            Frames(1);
            Assert.Equal(200f, cash.Stock);
            // A reward date 70 s back is more than two waits of 30 s old. Still, after three
            // frames cash rises by a single 50 to 250, not by one gift for each elapsed wait.
            gift.RewardDate = DateTime.Now.AddSeconds(-70);
            Frames(3);
            Assert.Equal(new[] { 250f, 50f }, new[] { cash.Stock, received });
            Assert.Empty(EngineLoop.Errors);
        }
    
        [Fact]
        public void Settings_and_progress_are_kept_in_player_prefs_and_read_back()
        {
            Missions(5);
            Configuration c = Configuration.Instance;
            // The high score keeps the larger value, so 500 then 300 reads back 500. Meters and
            // kills add up: 1200 + 800 = 2000 and 40 + 2 = 42.
            c.SetHighScore(500);
            c.SetHighScore(300);
            c.AddTotalMeters(1200);
            c.AddTotalMeters(800);
            c.AddTotalKills(40);
            c.AddTotalKills(2);
            c.SetMissionLocked(1);
            c.SetMissionData(2, 3);
            c.SetMissionUnlocked(3);
            c.setTurnMode(eInputMode.turnTouchButton);
            // Auto aim 2 then 7 reads back 2, so the 7 is not stored.
            c.SetAutoAim(2);
            c.SetAutoAim(7);

            // Clearing the singleton makes Configuration.Instance build a new object. The asserts
            // then read what reached PlayerPrefs, not the old object's fields.
            SetStatic(typeof(Configuration), "g_instance", null);
            c = Configuration.Instance;
            Assert.Equal(500f, c.GetHighScore());
            Assert.Equal(new[] { 2000, 42 }, new[] { c.GetTotalMeters(), c.GetTotalKills() });
            // Five missions: index 1 locked and index 3 unlocked read 0 stars, and index 2 reads
            // its 3. Untouched index 4 reads -1, and index 0 reads 0.
            Assert.Equal(new[] { 0, 0, 3, 0, -1 }, Array.ConvertAll(c.GetMissionData(), m => m.stars));
            Assert.Equal(eInputMode.turnTouchButton, c.GetTurnMode());
            Assert.Equal(2, c.GetAutoAim());
        }

        [Fact]
        public void A_lifetime_of_2600_kills_gives_kill_achievement_level_3()
        {
            Missions(2);
            // 2600 lifetime kills give level 3 once UpdateAchievementLevels has run; the test
            // calls it explicitly after adding the kills.
            Configuration.Instance.AddTotalKills(2600);
            Configuration.Instance.UpdateAchievementLevels();
            Assert.Equal(3, Configuration.Instance.AchievementTotalKillsCurrent);
        }
    }
}
