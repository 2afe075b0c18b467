// Screen switching and popups, main menu, mode selection, level selection and mission brief,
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
        /// <summary>
        /// One screen object per GUIType below None, indexed by the enum; Scene fills the screens
        /// it builds and then gives every other slot a plain GuiBehaviour.
        /// </summary>
        readonly GameObject[] ui = new GameObject[(int)GUIType.None];
        /// <summary>
        /// Both are set by Scene, which every test calls first.
        /// </summary>
        GuiManager manager;
        GUIPopup popup;

        /// <summary>
        /// The GuiBehaviour on screen t; tests cast it when the screen is a subclass such as
        /// LevelSelectController.
        /// </summary>
        GuiBehaviour Screen(GUIType t) { return ui[(int)t].GetComponent<GuiBehaviour>(); }

        /// <summary>
        /// A localized text child under parent, given the string ID and the shared language
        /// settings.
        /// </summary>
        static MultilanguageTextMesh Text(GameObject parent, string name, string id = "")
        {
            MultilanguageTextMesh t = Child(parent, name, typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh)).GetComponent<MultilanguageTextMesh>();
            Set(t, "_stringID", id);
            Set(t, "_languageSettings", Languages());
            return t;
        }

        /// <summary>
        /// Three children named name0 to name2, matching the star0 to star2 and noStar0 to noStar2
        /// names that the level selection test looks up.
        /// </summary>
        static GameObject[] Children(GameObject parent, string name) { return Enumerable.Range(0, 3).Select(i => Child(parent, name + i)).ToArray(); }

        /// <summary>
        /// Waits up to 150 frames for screen t to accept input, then runs one more frame, and
        /// returns whether input came on.
        /// </summary>
        bool Shown(GUIType t)
        {
            bool shown = FramesUntil(() => Screen(t).inputActive, 150);
            Frames(1);
            return shown;
        }

        /// <summary>
        /// The name of the spawned level module's object, such as Menu(Clone) or Mission(Clone).
        /// </summary>
        static string Level() { return Game.instance.levelController.name; }

        /// <summary>
        /// Sends a vertical drag of dy with a 0.02 s delta time to the handler named area +
        /// OnPointerHold; with DontRequireReceiver, a missing handler raises nothing.
        /// </summary>
        static void Hold(Component listener, string area, float dy)
        {
            DragEventArgs drag = new DragEventArgs { deltaPosition = new Vector2(0, dy), deltaTime = 0.02f };
            listener.gameObject.SendMessage(area + "OnPointerHold", drag, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Fails with up to three distinct engine errors in the message.
        /// </summary>
        static void NoErrors() { Assert.True(EngineLoop.Errors.Count == 0, string.Join("\n", EngineLoop.Errors.Distinct().Take(3))); }

        static Achievement Goal(AchievementType type, int quantity) { return new Achievement { type = type, quantity = quantity }; }

        /// <summary>
        /// Level button prefab with three active stars, three inactive stars, a lock and a label;
        /// the mission brief also uses one as its badge.
        /// </summary>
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

        /// <summary>The boot scene's keepers and the menu scene's screens; spawners: menu, endless, 12 missions, tutorial.</summary>
        void Scene()
        {
            // English is set so the confirm-quit popup resolves to the English sentence the first
            // test checks.
            BxAds.GetInstance().SetApplicationLanguage("en");
            GameObject road = Prefab("Road", null, typeof(PoolObject));
            // Every level module gets the same road, a max speed of 40 and the given goal and
            // achievements; the endless test reads this 40 off the car.
            Func<string, float, Achievement[], GameObject> level = (name, goal, goals) => Prefab(name, g =>
            {
                LevelModuleController l = g.GetComponent<LevelModuleController>();
                l.enviromentList = new[] { road };
                l.goalDistance = goal;
                l.maxSpeed = 40;
                l.achievements = goals;
            }, typeof(LevelModuleController));
            // The mission's 800 m goal and two achievements become the brief's goal line and first
            // two objective lines, leaving the third hidden.
            GameObject mission = level("Mission", 800, new[] { Goal(AchievementType.killZTotal, 20), Goal(AchievementType.crash, 2) });
            GameObject tutorial = level("Tutorial", 300, new Achievement[0]);
            tutorial.AddComponent<TutorialSpawner>();
            GameObject endless = level("Endless", 1000, new Achievement[0]);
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
                // Spawners: Menu at 0, Endless at 1, the mission at 2 to 13 and the tutorial at
                // 14; the tests see currentLevel 0 run Endless, 2 run Mission and 13 run Tutorial,
                // and level selection shows 12 buttons.
                Set(p, "Spawners", new[] { level("Menu", 1000, new Achievement[0]), endless }.Concat(Enumerable.Repeat(mission, 12)).Concat(new[] { tutorial }).ToArray());
            }, typeof(PrefabsList));
            Configuration.Instance.currentLanguage = 0;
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

            // The main menu's play button starts at alpha 0.8; the fade test expects it back at
            // 0.8, not 1, after fading out and in.
            ui[0] = Make("MainMenu", g =>
            {
                GameObject play = Child(g, "btn_play", typeof(SpriteRenderer), typeof(BoxCollider));
                play.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.8f);
                Set(g.GetComponent<GuiAnimationFade>(), "spriteParents", new[] { play });
            }, typeof(GuiMainMenu), typeof(GuiAnimationFade));
            // The Missions button slides in from the left to its local (2, 1, 0); the fade test
            // sees it below x -5 before it arrives.
            ui[(int)GUIType.ModeSelection] = Make("ModeSelection", g =>
            {
                GameObject missionsButton = Child(g, "Missions", typeof(SpriteRenderer), typeof(BoxCollider));
                missionsButton.transform.localPosition = new Vector3(2, 1, 0);
                Set(g.GetComponent<GuiAnimationSides>(), "leftObjects", new[] { missionsButton });
                Set(g.GetComponent<GuiAnimationSides>(), "guiCamera", guiCamera);
            }, typeof(GuiModeSelectionController), typeof(GuiAnimationSides));
            // Level selection gets a Levels parent and the button prefab; the tests find the
            // created buttons under Levels/Level Buttons.
            ui[(int)GUIType.LevelSelection] = Make("LevelSelection", g =>
            {
                Set(g.GetComponent<LevelSelectController>(), "guiLevelSelection", Child(g, "Levels"));
                Set(g.GetComponent<LevelSelectController>(), "levelButton", LevelButton());
            }, typeof(LevelSelectController));
            // The mission brief's objective display: an icon holder, goal text, three objective
            // lines with on and off stars, a level badge, a title and a bounty.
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

            // Every GUIType without its own screen above gets a plain GuiBehaviour, so the
            // manager's GUIs array has no null slot.
            for (int i = 0; i < ui.Length; i++)
                ui[i] = ui[i] ?? Make(((GUIType)i).ToString(), typeof(GuiBehaviour));
            // The popup's message is localized text; accept and cancel are collider children that
            // the tests click by name.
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
            // Game is made last, with an endless controller that spawns the Endless prefab and
            // moneyPerPoint 2, which makes the 800 m mission's bounty 1,600.
            Make("Game", g =>
            {
                EndlessLevelModuleController e = new EndlessLevelModuleController();
                Set(e, "levelsToSpawn", new[] { endless });
                Set(g.GetComponent<Game>(), "endlessLevelController", e);
                g.GetComponent<Game>().moneyPerPoint = 2;
            }, typeof(Game));
            // Scene returns only once the main menu takes input, within 100 frames.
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

            // Switching screens drops the old screen's input at once, before any frame runs.
            manager.ChangeGUI(GUIType.ModeSelection);
            Assert.False(menu.inputActive);
            Frames(12);
            // After 12 frames the play button is partway faded, with alpha between 0.2 and 0.6.
            Assert.InRange(play.color.a, 0.2f, 0.6f);
            // The old screen is deactivated within 30 frames with its button collider off; the new
            // screen is active, with Missions still left of x -5.
            Assert.True(FramesUntil(() => !menu.activeSelf, 30));
            Assert.False(play.GetComponent<BoxCollider>().enabled);
            Assert.True(modes.activeSelf);
            Assert.True(missions.localPosition.x < -5);
            Assert.True(FramesUntil(() => modes.inputActive, 30));
            Assert.Equal(new Vector3(2, 1, 0), missions.localPosition);

            // Going back reverses it: the main menu takes input within 60 frames, mode selection
            // is inactive with its collider off, and the play button is back at alpha 0.8 with its
            // collider on.
            manager.ChangeGUIBack();
            Assert.True(FramesUntil(() => menu.inputActive, 60));
            Assert.False(modes.activeSelf);
            Assert.False(missions.GetComponent<BoxCollider>().enabled);
            Assert.Equal(GUIType.MainMenu, manager.currentGUI);
            Assert.Equal(0.8f, play.color.a, 3);
            Assert.True(play.GetComponent<BoxCollider>().enabled);

            string answer = null;
            // A popup takes input from the screen under it; accept runs the first callback and
            // cancel the second, and either one returns input to the screen.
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
            NoErrors();
        }
        [Fact]
        public void Play_starts_the_tutorial_the_first_time_and_mode_selection_afterwards()
        {
            Scene();
            Game game = Game.instance;
            GuiBehaviour menu = Screen(GUIType.MainMenu);
            // The first play goes straight to the tutorial at currentLevel 13, the spawner at 14,
            // with the car moving and the tutorial flagged as shown.
            Click(menu, "btn_play");
            Assert.True(Shown(GUIType.HUD));
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal(13, game.currentLevel);
            Assert.Equal("Tutorial(Clone)", Level());
            Assert.False(game.playerCar.Stopped);
            Assert.False(menu.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown"));

            // Back in the main menu the Menu module is loaded again; a second play only opens mode
            // selection and stays in the MainMenu state.
            game.SetGameState(eGameState.MainMenu);
            Assert.True(Shown(GUIType.MainMenu));
            Assert.Equal("Menu(Clone)", Level());
            Click(menu, "btn_play");
            Assert.True(Shown(GUIType.ModeSelection));
            Assert.Equal(eGameState.MainMenu, game.gameState);
            Assert.False(menu.activeSelf);

            manager.ChangeGUIBack();
            Assert.True(Shown(GUIType.MainMenu));
            // The main menu's btn_tutorial2 starts the tutorial again even though it has already
            // been shown.
            Click(menu, "btn_tutorial2");
            Assert.True(Shown(GUIType.HUD));
            Assert.Equal("Tutorial(Clone)", Level());
            Assert.Equal(eGameState.Play, game.gameState);
            NoErrors();
        }

        [Fact]
        public void Mode_selection_goes_back_shows_the_missions_or_starts_an_endless_run()
        {
            Scene();
            Game game = Game.instance;
            GuiBehaviour modes = Screen(GUIType.ModeSelection);
            manager.ChangeGUI(GUIType.ModeSelection);
            Assert.True(Shown(GUIType.ModeSelection));
            // Menu leads back to the main menu and deactivates mode selection.
            Click(modes, "Menu");
            Assert.True(Shown(GUIType.MainMenu));
            Assert.False(modes.activeSelf);

            manager.ChangeGUI(GUIType.ModeSelection);
            Assert.True(Shown(GUIType.ModeSelection));
            // Missions opens level selection without leaving the MainMenu state.
            Click(modes, "Missions");
            Assert.True(Shown(GUIType.LevelSelection));
            Assert.Equal(eGameState.MainMenu, game.gameState);

            manager.ChangeGUI(GUIType.ModeSelection);
            Assert.True(Shown(GUIType.ModeSelection));
            // Endless starts a run at once: currentLevel 0 spawns the Endless module, and the car
            // takes its max speed of 40.
            Click(modes, "Endless");
            Assert.True(Shown(GUIType.HUD));
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal(0, game.currentLevel);
            Assert.Equal("Endless(Clone)", Level());
            Assert.Equal(40f, game.playerCar.maxSpeed);
            Assert.False(game.playerCar.Stopped);
            NoErrors();
        }

        [Fact]
        public void Level_selection_shows_saved_missions_starts_unlocked_ones_and_scrolls_within_bounds()
        {
            // Saved stars go in before Scene builds the screen: three for mission 2 and one for
            // mission 3.
            PlayerPrefs.SetInt("Mission2", 3);
            PlayerPrefs.SetInt("Mission3", 1);
            Scene();
            LevelSelectController select = (LevelSelectController)Screen(GUIType.LevelSelection);
            manager.ChangeGUI(GUIType.LevelSelection);
            Assert.True(Shown(GUIType.LevelSelection));
            Transform buttons = select.transform.Find("Levels/Level Buttons");
            LevelButtonController[] levels = buttons.GetComponentsInChildren<LevelButtonController>();
            Assert.Equal(12, levels.Length);
            // on(level, part) tells whether the named child of the 1-based button level is active.
            Func<int, string, bool> on = (level, part) => levels[level - 1].transform.Find(part).gameObject.activeSelf;
            Assert.Equal("2", levels[1].GetComponentInChildren<TextMesh>().text);
            // Mission 2's three stars show through star2; mission 3 shows only star0, with noStar1
            // in place of star1; mission 1, with none saved, is unlocked; mission 4 is locked and
            // shows no stars.
            Assert.True(on(2, "star2") && !on(2, "lock"));
            Assert.True(on(3, "star0") && !on(3, "star1") && on(3, "noStar1"));
            Assert.True(on(1, "noStar0") && !on(1, "lock"));
            Assert.True(on(4, "lock") && !on(4, "star0") && !levels[3].isUnlocked);
            // The sixth button sits at local (2, -2.2, -0.1).
            Assert.Equal(new Vector3(2, -2.2f, -0.1f), levels[5].transform.localPosition);

            // Scrolling starts at 0 and stays within 0 to 2.2: a drag of 100 moves the buttons to
            // 1.5, a further 1 leaves them at 1.5, 1000 stops at 2.2 and -5000 stops at 0.
            Assert.Equal(0f, buttons.localPosition.y);
            Hold(select, "LevelScrollArea", 100);
            Assert.Equal(1.5f, buttons.localPosition.y, 3);
            Hold(select, "LevelScrollArea", 1);
            Assert.Equal(1.5f, buttons.localPosition.y, 3);
            Hold(select, "LevelScrollArea", 1000);
            Assert.Equal(2.2f, buttons.localPosition.y, 3);
            Hold(select, "LevelScrollArea", -5000);
            Assert.Equal(0f, buttons.localPosition.y);

            // Clicking the locked fourth button changes nothing within 30 frames: the state stays
            // MainMenu, the same screen takes input and the Menu module stays loaded.
            Click(select, "LevelButton", levels[3].gameObject);
            Frames(30);
            Assert.Equal(eGameState.MainMenu, Game.instance.gameState);
            Assert.Equal(GUIType.LevelSelection, manager.currentGUI);
            Assert.True(select.inputActive);
            Assert.Equal("Menu(Clone)", Level());

            // Clicking mission 2 loads it in the Begin state with currentLevel 2 and opens the
            // brief.
            Click(select, "LevelButton", levels[1].gameObject);
            Assert.True(Shown(GUIType.MissionBrief));
            Assert.Equal(eGameState.Begin, Game.instance.gameState);
            Assert.Equal(2, Game.instance.currentLevel);
            Assert.Equal("Mission(Clone)", Level());
            Assert.False(select.activeSelf);
            NoErrors();
        }

        [Fact]
        public void Mission_brief_shows_goal_and_objectives_then_plays_or_goes_back()
        {
            Scene();
            Game game = Game.instance;
            GuiBehaviour brief = Screen(GUIType.MissionBrief);
            // Begin with currentLevel 1 opens the first mission's brief without starting the car.
            game.currentLevel = 1;
            game.SetGameState(eGameState.Begin);
            Assert.True(Shown(GUIType.MissionBrief));
            Transform info = brief.transform.Find("Objectives");
            Func<string, string> text = path => info.Find(path).GetComponent<TextMesh>().text;
            // The goal text uses the 800 m goal; the bounty is 800 × moneyPerPoint 2 = 1,600,
            // shown with a thousands separator; the title is the mission number.
            Assert.Equal("Drive 800 m to unlock\nthe next mission\n", text("Goal"));
            Assert.Equal("1,600", text("Bounty"));
            Assert.Equal("1", text("Title"));
            // The two achievements fill Line0 and Line1 with their stars off, and the unused Line2
            // is hidden.
            Assert.Equal("Shoot 20 zombies", text("Line0/text"));
            Assert.Equal("Crash 2 times", text("Line1/text"));
            Assert.False(info.Find("Line2").gameObject.activeSelf);
            Assert.True(info.Find("Line0/off").gameObject.activeSelf && !info.Find("Line0/on").gameObject.activeSelf);
            // An unlocked level badge for mission 1 is placed under Icon.
            LevelButtonController badge = info.Find("Icon").GetComponentInChildren<LevelButtonController>();
            Assert.Equal(1, badge.level);
            Assert.True(badge.isUnlocked);
            Assert.True(game.playerCar.Stopped);

            manager.ChangeGUI(GUIType.InAppStore); // hidden, then back to the same mission: the badge is there again
            Assert.True(Shown(GUIType.InAppStore));
            manager.ChangeGUIBack();
            Assert.True(Shown(GUIType.MissionBrief));
            Assert.Equal(1, info.Find("Icon").GetComponentInChildren<LevelButtonController>().level);

            // Back returns to level selection and removes the badge; choosing the mission again
            // puts a new one in place.
            Click(brief, "Back");
            Assert.True(Shown(GUIType.LevelSelection));
            Assert.False(brief.activeSelf);
            Assert.Null(info.Find("Icon").GetComponentInChildren<LevelButtonController>());

            LevelSelectController select = (LevelSelectController)Screen(GUIType.LevelSelection);
            Click(select, "LevelButton", select.GetComponentInChildren<LevelButtonController>().gameObject);
            Assert.True(Shown(GUIType.MissionBrief));
            Assert.NotNull(info.Find("Icon").GetComponentInChildren<LevelButtonController>());
            // Play starts the run: the HUD shows, the state is Play and the car moves in the
            // mission module.
            Click(brief, "Play");
            Assert.True(Shown(GUIType.HUD));
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.False(game.playerCar.Stopped);
            Assert.Equal("Mission(Clone)", Level());
            NoErrors();
        }
    }
}
