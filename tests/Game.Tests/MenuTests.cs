// Issue 6, jobs 1-5: screen switching and popups, main menu, mode selection, level selection and mission brief,
// through the game's own screens in a scene built as the game's boot and menu scenes hold it.
using System;
using System.Linq;
using BxLib.BxAds;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class MenuTests : GameTest
    {
        readonly GameObject[] ui = new GameObject[(int)GUIType.None];
        GuiManager manager;
        GUIPopup popup;
        GameObject tutorial, endless;

        GuiBehaviour Screen(GUIType t) { return ui[(int)t].GetComponent<GuiBehaviour>(); }

        static MultilanguageTextMesh Text(GameObject parent, string name, string id = "")
        {
            MultilanguageTextMesh t = Child(parent, name, typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh)).GetComponent<MultilanguageTextMesh>();
            Set(t, "_stringID", id);
            Set(t, "_languageSettings", Enumerable.Range(0, 4).Select(i => new LanguageSetting()).ToArray());
            return t;
        }

        static GameObject[] Children(GameObject parent, string name) { return Enumerable.Range(0, 3).Select(i => Child(parent, name + i)).ToArray(); }

        static Achievement Goal(AchievementType type, int quantity) { return new Achievement { type = type, quantity = quantity }; }

        static GameObject LevelButton()
        {
            return Prefab("LevelButton", g =>
            {
                LevelButtonController b = g.GetComponent<LevelButtonController>();
                Set(b, "activeStars", Children(g, "star"));
                Set(b, "inactiveStars", Children(g, "noStar"));
                Set(b, "lockedIcon", Child(g, "lock"));
                Set(b, "label", Child(g, "label", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>());
            }, typeof(BoxCollider), typeof(LevelButtonController));
        }

        /// <summary>The boot scene's keepers and the menu scene's screens; `missions` mission spawners between menu/endless and tutorial.</summary>
        void Scene(int missions = 12)
        {
            BxAds.GetInstance().SetApplicationLanguage("en");
            GameObject road = Prefab("Road", null, typeof(PoolObject));
            Func<string, float, Achievement[], GameObject> level = (name, goal, goals) => Prefab(name, g =>
            {
                LevelModuleController l = g.GetComponent<LevelModuleController>();
                l.enviromentList = new[] { road };
                l.goalDistance = goal;
                l.maxSpeed = 40;
                l.achievements = goals;
            }, typeof(LevelModuleController));
            GameObject mission = level("Mission", 800, new[] { Goal(AchievementType.killZTotal, 20), Goal(AchievementType.crash, 2) });
            tutorial = level("Tutorial", 300, new Achievement[0]);
            endless = level("Endless", 1000, new Achievement[0]);
            GameObject car = Prefab("Car", g =>
            {
                g.GetComponent<CarController>().armorLevels = new[] { new CarController.ArmorLevel { objectsToEnable = new GameObject[0] } };
                Set(g.GetComponent<CarController>(), "_wheelColliders", new[] { Child(g, "Wheel", typeof(WheelCollider)).GetComponent<WheelCollider>() });
            }, typeof(Rigidbody), typeof(AudioSource), typeof(CarController));
            Make("Prefabs", g =>
            {
                PrefabsList p = g.GetComponent<PrefabsList>();
                Set(p, "PlayerCars", new[] { car });
                Set(p, "Effects", Enumerable.Range(0, 6).Select(i => Prefab("fx", null, typeof(ParticleSystem))).ToArray());
                Set(p, "Spawners", new[] { level("Menu", 1000, new Achievement[0]), endless }.Concat(Enumerable.Repeat(mission, missions)).Concat(new[] { tutorial }).ToArray());
            }, typeof(PrefabsList));
            Make("Main Camera", g => Set(g.GetComponent<CameraController>(), "_cameraSettings", new[] { new CameraController.CameraSetting(), new CameraController.CameraSetting() }),
                typeof(Camera), typeof(CameraController));
            Camera guiCamera = Make("GUI Camera", typeof(Camera)).GetComponent<Camera>();
            Make("VFX", typeof(VFXController));
            Make("Pool", typeof(GlobalPool));
            Make("Audio", g =>
            {
                Set(g.GetComponent<AudioController>(), "_musicClips", new[] { new AudioClip("menu", 1), new AudioClip("game", 1), new AudioClip("store", 1) });
                Set(g.GetComponent<AudioController>(), "_audioClips", new[] { new AudioClip("combo", 1), new AudioClip("button", 1) });
            }, typeof(AudioController));
            Make("Store", g =>
            {
                ZombieStore s = g.GetComponent<ZombieStore>();
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "", "", 0, 0) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "", "", 0, 0) });
                Set(s, "genericCarUpgrades", Enumerable.Range(0, 3).Select(i => new Upgrade("", "", "", "", 0, 100, 5)).ToArray());
                Set(s, "genericWeaponUpgrades", Enumerable.Range(0, 4).Select(i => new Upgrade("", "", "", "", 0, 100, 5)).ToArray());
                Set(s, "iapProducts", new[] { new Product("removeAds", "remove_ads", "", "", 0) });
                Set(s, "currencies", new[] { new Currency("Cash", 0, ""), new Currency("Box", 0, ""), new Currency("GiftBox", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));

            for (int i = 0; i < ui.Length; i++)
                ui[i] = Make(((GUIType)i).ToString(), typeof(GuiBehaviour));
            ui[0] = Make("MainMenu", g =>
            {
                GameObject play = Child(g, "btn_play", typeof(SpriteRenderer), typeof(BoxCollider));
                play.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.8f);
                Set(g.GetComponent<GuiAnimationFade>(), "spriteParents", new[] { play });
            }, typeof(GuiMainMenu), typeof(GuiAnimationFade));
            ui[(int)GUIType.ModeSelection] = Make("ModeSelection", g =>
            {
                GameObject missionsButton = Child(g, "Missions", typeof(SpriteRenderer), typeof(BoxCollider));
                missionsButton.transform.localPosition = new Vector3(2, 1, 0);
                Set(g.GetComponent<GuiAnimationSides>(), "leftObjects", new[] { missionsButton });
                Set(g.GetComponent<GuiAnimationSides>(), "guiCamera", guiCamera);
            }, typeof(GuiModeSelectionController), typeof(GuiAnimationSides));
            ui[(int)GUIType.LevelSelection] = Make("LevelSelection", g =>
            {
                Set(g.GetComponent<LevelSelectController>(), "guiLevelSelection", Child(g, "Levels"));
                Set(g.GetComponent<LevelSelectController>(), "levelButton", LevelButton());
            }, typeof(LevelSelectController));
            ui[(int)GUIType.MissionBrief] = Make("MissionBrief", g =>
            {
                GameObject info = Child(g, "Objectives", typeof(GuiObjectiveDisplay));
                GuiObjectiveDisplay d = info.GetComponent<GuiObjectiveDisplay>();
                Set(d, "missionInfo", info.transform);
                Set(d, "missionIcon", Child(info, "Icon").transform);
                Set(d, "textMesh", Text(info, "Goal"));
                Set(d, "objectiveLines", Enumerable.Range(0, 3).Select(i =>
                {
                    ObjectiveLineDisplay line = Child(info, "Line" + i, typeof(ObjectiveLineDisplay)).GetComponent<ObjectiveLineDisplay>();
                    Set(line, "starOn", Child(line.gameObject, "on"));
                    Set(line, "starOff", Child(line.gameObject, "off"));
                    Set(line, "textMesh", Text(line.gameObject, "text"));
                    return line;
                }).ToArray());
                Set(d, "levelBadge", LevelButton());
                Set(d, "textTitle", Child(info, "Title", typeof(TextMesh)).GetComponent<TextMesh>());
                Set(d, "textBounty", Child(info, "Bounty", typeof(TextMesh)).GetComponent<TextMesh>());
                Set(g.GetComponent<GuiMissionBriefController>(), "objectiveDisplay", d);
            }, typeof(GuiMissionBriefController));

            popup = Make("Popup", g =>
            {
                GUIPopup p = g.GetComponent<GUIPopup>();
                Set(p, "textMesh", Text(g, "Message"));
                Set(p, "acceptButton", Child(g, "AcceptPopupButton", typeof(BoxCollider)));
                Set(p, "cancelButton", Child(g, "CancelPopupButton", typeof(BoxCollider)));
                Set(p, "backgroundTransform", Child(g, "Background", typeof(SpriteRenderer)).transform);
                Set(p, "iconMaterial", new Material());
            }, typeof(GUIPopup)).GetComponent<GUIPopup>();
            GameObject curtain = Make("Curtain", typeof(GuiAnimationFade));
            manager = Make("GUI", g =>
            {
                GuiManager m = g.GetComponent<GuiManager>();
                Set(m, "GUIs", ui.Select(u => u.GetComponent<GuiBehaviour>()).ToArray());
                Set(m, "GUIPopup", popup);
                Set(m, "sceneCurtain", curtain.GetComponent<GuiAnimationFade>());
                Set(m, "_guiCamera", guiCamera);
            }, typeof(GuiManager)).GetComponent<GuiManager>();
            Make("Game", g =>
            {
                EndlessLevelModuleController e = new EndlessLevelModuleController();
                Set(e, "levelsToSpawn", new[] { endless });
                Set(g.GetComponent<Game>(), "endlessLevelController", e);
                g.GetComponent<Game>().moneyPerPoint = 2;
            }, typeof(Game));
            Assert.True(FramesUntil(() => Screen(GUIType.MainMenu).inputActive, 100));
        }

        [Fact]
        public void ChangeGUI_fades_the_old_screen_out_and_the_new_in_and_popups_call_back()
        {
            Scene();
            GuiBehaviour menu = Screen(GUIType.MainMenu), modes = Screen(GUIType.ModeSelection);
            SpriteRenderer play = menu.transform.Find("btn_play").GetComponent<SpriteRenderer>();
            Transform missions = modes.transform.Find("Missions");
            Assert.Equal(0.8f, play.color.a, 3);
            Assert.Equal(GUIType.MainMenu, manager.currentGUI);

            manager.ChangeGUI(GUIType.ModeSelection);
            Assert.False(menu.inputActive);
            Frames(12);
            Assert.InRange(play.color.a, 0.2f, 0.6f);
            Assert.True(FramesUntil(() => !menu.activeSelf, 30));
            Assert.False(play.GetComponent<BoxCollider>().enabled);
            Assert.True(modes.activeSelf);
            Assert.True(missions.localPosition.x < -5);
            Assert.True(FramesUntil(() => modes.inputActive, 30));
            Assert.Equal(new Vector3(2, 1, 0), missions.localPosition);

            manager.ChangeGUIBack();
            Assert.True(FramesUntil(() => menu.inputActive, 60));
            Assert.False(modes.activeSelf);
            Assert.Equal(GUIType.MainMenu, manager.currentGUI);
            Assert.Equal(0.8f, play.color.a, 3);
            Assert.True(play.GetComponent<BoxCollider>().enabled);

            string answer = null;
            manager.ShowPopup("lblConfirmQuit", true, () => answer = "yes", () => answer = "no");
            Assert.True(manager.isPopupShowing);
            Assert.False(menu.inputActive);
            Assert.Equal("Do you really want to quit?", popup.GetComponentInChildren<TextMesh>().text);
            Click(popup, "AcceptPopupButton");
            Assert.Equal("yes", answer);
            Assert.False(manager.isPopupShowing);
            Assert.True(menu.inputActive);
            manager.ShowPopup("lblConfirmQuit", true, () => answer = "yes", () => answer = "no");
            Click(popup, "CancelPopupButton");
            Assert.Equal("no", answer);
            Assert.True(menu.inputActive);
            Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n====\n", EngineLoop.Errors.Distinct().Take(4)));
        }
    }
}
