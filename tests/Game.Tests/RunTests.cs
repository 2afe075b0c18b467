/*
 * Builds a full game scene in code and plays runs through it frame by frame to check scoring,
 * combos, checkpoints, the mission goal, crashes, revives and the end screen. Scene creates every
 * object the game looks up, sets their private fields by name, then runs two frames so the main
 * menu comes up. StartMission then moves Game from Begin to Play on level 1 and returns the car
 * that Play spawns. Each test calls Scene and then StartMission, drives the run by setting Game
 * fields, moving the car, firing triggers or clicking buttons, and waits a counted number of
 * frames for timed UI. The fields keep the pieces Scene builds so the tests can read them back,
 * and every test ends by checking that the engine loop logged no errors.
 */
using System;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    // Play part 2: score, combos, checkpoints, goal, crash, revive and the end of a run, played in a
    // scene built as the game's scene holds it (mission 1 of two).
    public class RunTests : GameTest
    {
        /// <summary>
        /// Filled by Scene; the tests read score, state, level and the current player car from it.
        /// </summary>
        Game game;
        /// <summary>
        /// The goal prefab, given to both mission levels as their checkPoint; the goal test finds
        /// the spawned copy by its GoalController.
        /// </summary>
        GameObject goal;
        GuiMissionDebriefController debrief;
        GuiEndGame endGame;
        GuiReviveController revive;
        HUDController hud;
        /// <summary>
        /// hudLabels holds the kills, score and distance texts in that order. endLabels holds nine
        /// texts in the same order as the names array in Scene, which the end-screen assertion
        /// relies on.
        /// </summary>
        TextMesh[] hudLabels, endLabels;

        /// <summary>
        /// The object is switched off before any component is added, so its fields can be wired
        /// before it is ever turned on. Each added component goes through SceneDefaults.
        /// </summary>
        static GameObject Off(string name, params Type[] types)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in types) SceneDefaults(go.AddComponent(t));
            return go;
        }

        /// <summary>
        /// Makes n children named o0, o1 and so on, each with the given components. With no types,
        /// they are plain objects that serve as buttons or input areas.
        /// </summary>
        static GameObject[] Objs(GameObject parent, int n, params Type[] types)
        {
            GameObject[] all = new GameObject[n];
            for (int i = 0; i < n; i++) all[i] = Child(parent, "o" + i, types);
            return all;
        }

        /// <summary>
        /// One TextMesh per child, in child order.
        /// </summary>
        static TextMesh[] Texts(GameObject parent, int n)
        {
            return Array.ConvertAll(Objs(parent, n, typeof(TextMesh)), o => o.GetComponent<TextMesh>());
        }

        static MultilanguageTextMesh Multi(GameObject parent)
        {
            // A child holding both a TextMesh and a MultilanguageTextMesh, given the shared
            // language settings.
            MultilanguageTextMesh m = Child(parent, "m", typeof(TextMesh), typeof(MultilanguageTextMesh)).GetComponent<MultilanguageTextMesh>();
            Set(m, "_languageSettings", Languages());
            return m;
        }

        /// <summary>
        /// Every level gets the same road, a goal distance of 500 and a bounty of 1000. Only the
        /// levels given a checkPoint object and objectives differ.
        /// </summary>
        static GameObject Level(string name, GameObject road, GameObject checkPoint, params Achievement[] objectives)
        {
            return Prefab(name, go =>
            {
                LevelModuleController l = go.GetComponent<LevelModuleController>();
                l.enviromentList = new[] { road };
                l.goalDistance = 500;
                l.checkPoint = checkPoint;
                l.bountyScore = 1000;
                l.achievements = objectives;
            }, typeof(LevelModuleController));
        }

        /// <summary>The HUD's labels, bars and indicators; gives the kills, score and distance texts.</summary>
        static TextMesh[] Labels(LabelsHud labels)
        {
            // The text meshes and bars are children of the HUD object itself, and healthBar points
            // at the HUD's own transform.
            GameObject h = labels.gameObject;
            TextMesh[] texts = Texts(h, 3);
            Set(labels, "LabelKills", texts[0]);
            Set(labels, "LabelScore", texts[1]);
            Set(labels, "LabelDistance", texts[2]);
            // The achievement label is a multilanguage text, and it gets an Animation added next
            // to it.
            Set(labels, "LabelAchievement", Multi(h));
            Get<MultilanguageTextMesh>(labels, "LabelAchievement").gameObject.AddComponent<Animation>();
            Set(labels, "healthBar", h.transform);
            // The reload indicator is given an icon child and an Animation.
            labels.reloadingIndicator = Child(h, "reload", typeof(Animation));
            Child(labels.reloadingIndicator, "icon");
            labels.ammoBar = Child(h, "ammo", typeof(Animation));
            return texts;
        }

        /// <summary>The scene: prefabs list, store, effects, audio, pool, camera, the screens and Game; then one frame (main menu).</summary>
        void Scene(float cash, params Achievement[] objectives)
        {
            // The language is set before any screen is built.
            BxLib.BxAds.BxAds.GetInstance().SetApplicationLanguage("en");
            // The road only needs a PoolObject. The goal needs a BoxCollider so a trigger can hit
            // it.
            GameObject road = Prefab("Road", null, typeof(PoolObject));
            goal = Prefab("Goal", null, typeof(BoxCollider), typeof(GoalController));
            GameObject weapon = Prefab("Machinegun", go =>
            {
                WeaponProperties p = go.GetComponent<WeaponController>().weaponProperties;
                // WeaponProperties is read, changed and assigned back, because the same pivot
                // transform serves as both pivots and the muzzle.
                p.PivotX = p.PivotY = p.Muzzle = Child(go, "pivot").transform;
                go.GetComponent<WeaponController>().weaponProperties = p;
            }, typeof(WeaponController));
            GameObject car = Prefab("Car", go =>
            {
                go.tag = "PlayerCar";
                CarController c = go.GetComponent<CarController>();
                // One armor level with Health 3 and no objects to enable.
                c.armorLevels = new[] { new CarController.ArmorLevel { Health = 3, objectsToEnable = new GameObject[0] } };
                Set(c, "_wheelColliders", new[] { Child(go, "wheel", typeof(WheelCollider)).GetComponent<WheelCollider>() });
                Set(c, "_weaponHolder", Child(go, "WeaponHolder"));
                // WeaponList is a non-public type nested in CarController, so it is created
                // through reflection and given the machine gun as its only weapon.
                object list = Activator.CreateInstance(typeof(CarController).GetNestedType("WeaponList", System.Reflection.BindingFlags.NonPublic));
                Set(list, "weapons", new[] { weapon });
                Set(c, "_weaponList", list);
            }, typeof(Rigidbody), typeof(AudioSource), typeof(BoxCollider), typeof(CarController));
            // Thirteen effect prefabs are made, each with a ParticleSystem and a PoolObject, and
            // are indexed by casting eEffectType.
            GameObject[] effects = new GameObject[13];
            for (int i = 0; i < effects.Length; i++)
                effects[i] = Prefab("fx" + i, null, typeof(ParticleSystem), typeof(PoolObject));
            // Only the ComboTextFade slot gets a multilanguage text with TextFadeOut and an
            // Animation. The checkpoint test looks for an active TextFadeOut among these.
            Multi(effects[(int)eEffectType.ComboTextFade]).gameObject.AddComponent<TextFadeOut>();
            effects[(int)eEffectType.ComboTextFade].AddComponent<Animation>();
            Make("Prefabs", go =>
            {
                Set(go.GetComponent<PrefabsList>(), "PlayerCars", new[] { car });
                Set(go.GetComponent<PrefabsList>(), "Effects", effects);
                // Spawners in order Menu, Endless, Mission1, Mission2, Tutorial. Only Mission1
                // receives the objectives passed to Scene.
                Set(go.GetComponent<PrefabsList>(), "Spawners", new[] { Level("Menu", road, null), Level("Endless", road, null),
                    Level("Mission1", road, goal, objectives), Level("Mission2", road, goal), Level("Tutorial", road, null) });
            }, typeof(PrefabsList));
            Make("Store", go =>
            {
                ZombieStore s = go.GetComponent<ZombieStore>();
                Set(go.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "", "", 0, 0) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "", "", 0, 0) });
                // Array.ConvertAll over new int[3] and new int[4] only fixes the counts: three car
                // upgrades and four weapon upgrades, all alike.
                Set(s, "genericCarUpgrades", Array.ConvertAll(new int[3], i => new Upgrade("", "", "", "", 0, 100, 5)));
                Set(s, "genericWeaponUpgrades", Array.ConvertAll(new int[4], i => new Upgrade("", "", "", "", 0, 100, 5)));
                Set(s, "iapProducts", new[] { new Product("removeAds", "remove_ads", "", "", 0) });
                // The cash argument becomes the starting stock of the Cash currency. The revive
                // and resume tests depend on it, using 6000 and 5000.
                Set(s, "currencies", new[] { new Currency("Cash", cash, ""), new Currency("GiftBox", 0, ""), new Currency("GiftBoxSpent", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));
            Make("VFX", typeof(VFXController));
            Make("Audio", go =>
            {
                AudioController a = go.GetComponent<AudioController>();
                AudioClip[] clips = { new AudioClip(), new AudioClip(), new AudioClip() };
                // The same three clips fill every audio list.
                foreach (string f in new[] { "_musicClips", "_audioClips", "_smallCrashClips", "_bigCrashClips", "_SFX" }) Set(a, f, clips);
                Set(a, "_comboSource", go.AddComponent<AudioSource>());
            }, typeof(AudioController));
            Make("Pool", typeof(GlobalPool));
            Make("Main Camera", go =>
            {
                go.tag = "MainCamera";
                // Two default camera settings.
                Set(go.GetComponent<CameraController>(), "_cameraSettings", new[] { new CameraController.CameraSetting(), new CameraController.CameraSetting() });
            }, typeof(Camera), typeof(CameraController));

            // One placeholder screen for each GUIType value below None, named after that value.
            // The slots for HUD, MissionDebrief, EndGame and Revive are replaced with real
            // controllers below, so each index must match its GUIType.
            GuiBehaviour[] guis = new GuiBehaviour[(int)GUIType.None];
            for (int i = 0; i < guis.Length; i++)
                guis[i] = Off(((GUIType)i).ToString(), typeof(GuiBehaviour)).GetComponent<GuiBehaviour>();

            GameObject h = Off("HUD", typeof(HUDController), typeof(LabelsHud));
            hud = h.GetComponent<HUDController>();
            LabelsHud labels = h.GetComponent<LabelsHud>();
            hudLabels = Labels(labels);
            Set(hud, "_labelController", labels);
            // Four plain children become the fire and move input areas, in the order of the inputs
            // array. Four more, each with an Animation, supply the blood animations.
            GameObject[] o = Objs(h, 4);
            GameObject[] blood = Objs(h, 4, typeof(Animation));
            string[] inputs = { "FireInput1", "FireInput2", "MoveInput1", "MoveInput2" };
            for (int i = 0; i < inputs.Length; i++) Set(hud, inputs[i], o[i]);
            hud.bloodDownLeft = blood[0].animation; hud.bloodUpLeft = blood[1].animation;
            hud.bloodDownRight = blood[2].animation; hud.bloodUpRight = blood[3].animation;
            guis[(int)GUIType.HUD] = hud;

            GameObject d = Off("Debrief", typeof(GuiMissionDebriefController));
            debrief = d.GetComponent<GuiMissionDebriefController>();
            // Three debrief buttons. The goal test expects the second one to stay hidden at first
            // and all three to show later.
            Set(debrief, "_buttons", Objs(d, 3));
            GameObject od = Child(d, "objectives", typeof(GuiObjectiveDisplay));
            GuiObjectiveDisplay display = od.GetComponent<GuiObjectiveDisplay>();
            Set(display, "missionInfo", od.transform);
            Set(display, "missionIcon", od.transform);
            Set(display, "textMesh", Multi(od));
            Set(display, "levelBadge", Prefab("Badge", null, typeof(LevelButtonController)));
            // Three objective lines, each with on and off star objects and a text.
            ObjectiveLineDisplay[] lines = Array.ConvertAll(Objs(od, 3, typeof(ObjectiveLineDisplay)), x => x.GetComponent<ObjectiveLineDisplay>());
            foreach (ObjectiveLineDisplay line in lines)
            {
                Set(line, "starOn", Child(line.gameObject, "on"));
                Set(line, "starOff", Child(line.gameObject, "off"));
                Set(line, "textMesh", Multi(line.gameObject));
            }
            Set(display, "objectiveLines", lines);
            Set(debrief, "objectiveDisplay", display);
            guis[(int)GUIType.MissionDebrief] = debrief;

            GameObject e = Off("EndGame", typeof(GuiEndGame), typeof(LabelsGuiEndGame));
            endGame = e.GetComponent<GuiEndGame>();
            // Two end-screen buttons. The resume test expects the first to appear only after a
            // delay.
            Set(endGame, "Buttons", Objs(e, 2));
            Set(endGame, "labelController", e.GetComponent<LabelsGuiEndGame>());
            endLabels = Texts(e, 9);
            string[] names = { "LabelMoney", "LabelScore", "LabelCheckPoint", "InfoLabelDistance", "InfoLabelKills", "InfoLabelCheckpoints", "MoneyLabelDistance", "MoneyLabelKills", "MoneyLabelCheckpoints" };
            // Binds the nine end labels by name so that endLabels[i] is the label named names[i].
            for (int i = 0; i < names.Length; i++) Set(e.GetComponent<LabelsGuiEndGame>(), names[i], endLabels[i]);
            guis[(int)GUIType.EndGame] = endGame;

            GameObject r = Off("Revive", typeof(GuiReviveController));
            revive = r.GetComponent<GuiReviveController>();
            // Two objects each for the video and cash revive buttons.
            Set(revive, "reviveVideoButton", Objs(r, 2));
            Set(revive, "reviveCashButton", Objs(r, 2));
            Set(revive, "reviveVideoText", Texts(r, 1)[0]);
            Set(revive, "reviveCashText", Multi(r));
            Set(revive, "reviveGui", Child(r, "gui"));
            Set(revive, "reviveBackground", Child(r, "bg", typeof(SpriteRenderer)));
            GameObject[] numbers = Objs(r, 3);
            // Three countdown numbers, each with a sprite child. The revive test expects
            // numbers[2] to be showing first.
            foreach (GameObject n in numbers) Child(n, "sprite", typeof(SpriteRenderer));
            Set(revive, "countdownNumbers", numbers);
            guis[(int)GUIType.Revive] = revive;

            GameObject popup = Off("Popup", typeof(GUIPopup));
            Make("GUI", go =>
            {
                Set(go.GetComponent<GuiManager>(), "GUIs", guis);
                Set(go.GetComponent<GuiManager>(), "GUIPopup", popup.GetComponent<GUIPopup>());
                Set(go.GetComponent<GuiManager>(), "_guiCamera", go.GetComponent<Camera>());
            }, typeof(Camera), typeof(GuiManager));

            game = Make("Game", go =>
            {
                Game g = go.GetComponent<Game>();
                // These rates set the expected numbers in the tests: one point per unit of
                // distance, 100 per checkpoint, and half a unit of money per point.
                g.pointsPerDistance = 1;
                g.pointsPerCheckpoint = 100;
                g.moneyPerPoint = 0.5f;
                g.roadWidth = 9;
            }, typeof(Game)).GetComponent<Game>();
            // Two frames let every object start, which leaves the main menu showing.
            Frames(2);
        }

        /// <summary>Starts mission 1 (its brief's play button sets Play) and runs a frame.</summary>
        CarController StartMission()
        {
            // Begin is reached first, and two frames let the mission brief come up before Play is
            // set.
            game.currentLevel = 1;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            game.SetGameState(eGameState.Play);
            Frames(2);
            // The car spawned when Play starts, not the Car prefab.
            return game.playerCar;
        }

        [Fact]
        public void Distance_and_kills_make_the_score_and_the_hud_shows_kills_score_and_remaining_distance()
        {
            Scene(0);
            CarController car = StartMission();
            Assert.Equal(GUIType.HUD, GuiManager.instance.currentGUI);

            // The kill count and kill score are set directly rather than earned through kills.
            game.kills = 3;
            game.killScore = 60;
            // 200 frames at 0.5 a frame moves the car forward by 100. The 15 extra frames let the
            // HUD catch up.
            for (int f = 0; f < 200; f++) { car.transform.position += Vector3.forward * 0.5f; Frames(1); }
            Frames(15);

            // Distance 100 at one point each makes a score of 100. Adding the kill score of 60
            // gives a total of 160. The distance label shows 400, the goal distance of 500 minus
            // the 100 driven, and the metersTotal achievement records the same 100.
            Assert.Equal(100f, game.distance, 0);
            Assert.Equal(100, game.achievements[(int)AchievementType.metersTotal].quantity);
            Assert.Equal(100f, game.score, 0);
            Assert.Equal(160f, game.TotalScore, 0);
            Assert.Equal("3", hudLabels[0].text);
            Assert.Equal("160", hudLabels[1].text);
            Assert.Equal("400", hudLabels[2].text);

            // The label object is only turned on after its texts are wired, so its first update
            // runs with the game already going. It is expected to show the current 3 kills.
            LabelsHud early = Off("early", typeof(LabelsHud)).GetComponent<LabelsHud>(); // a HUD that updates before any Initialize
            TextMesh[] earlyLabels = Labels(early);
            early.gameObject.SetActive(true);
            Frames(1);
            Assert.Equal("3", earlyLabels[0].text);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Builds a mission objective of a given type and target quantity for Scene to pass to
        /// Mission1.
        /// </summary>
        static Achievement Objective(AchievementType type, int quantity)
        {
            Achievement a = new Achievement();
            a.type = type;
            a.quantity = quantity;
            return a;
        }

        [Fact]
        public void Kills_raise_the_combo_on_a_shrinking_timer_and_a_combo_of_five_pays_50_a_kill()
        {
            Scene(0);
            StartMission();
            float score = game.score;
            // Two kills followed by a 140-frame wait let the combo run out. The combo falls back
            // to 0 and adds no score.
            game.OnZombieKill();
            game.OnZombieKill();
            Frames(140);
            Assert.Equal(0, game.comboValue);
            Assert.Equal(score, game.score);

            // Each of the five kills lands within 125 frames of the last one, so the combo keeps
            // rising and reaches 5.
            for (int i = 0; i < 5; i++)
            {
                game.OnZombieKill();
                Frames(125);
            }
            Assert.Equal(5, game.comboValue);
            // A sixth kill, then 105 frames, is enough for the combo to end. The whole chain is
            // expected to add 300 to the score.
            game.OnZombieKill();
            Frames(105);
            Assert.Equal(0, game.comboValue);
            Assert.Equal(score + 300, game.score);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void A_checkpoint_counts_shows_its_text_and_rearms_further_ahead()
        {
            Scene(0);
            CarController car = StartMission();
            GameObject checkpoint = Make("Checkpoint", typeof(BoxCollider), typeof(CheckpointController));
            // The checkpoint is placed 200 ahead, and one frame is run so it starts before the car
            // touches it.
            checkpoint.transform.position = new Vector3(0, 0, 200);
            Frames(1);

            // Once triggered, the count rises to 1 and the checkpoint's collider turns off so it
            // cannot count twice. A combo fade text ending in "Checkpoint!" must be active.
            Trigger(checkpoint.transform, car);
            Frames(1);
            Assert.Equal(1, game.checkpointCount);
            Assert.False(checkpoint.collider.enabled);
            Assert.Contains(Array.FindAll(UnityEngine.Object.FindObjectsOfType<TextFadeOut>(), t => t.gameObject.activeInHierarchy), t => t.textMesh.text.EndsWith("Checkpoint!"));

            // Moving the car past the checkpoint to 230 lets it move itself on. After 60 frames it
            // is expected at 1200, which is 1000 further ahead, with its collider on again.
            car.transform.position = new Vector3(0, 0, 230);
            Frames(60);
            Assert.Equal(1200f, checkpoint.transform.position.z);
            Assert.True(checkpoint.collider.enabled);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_goal_ends_the_mission_with_stars_unlocks_the_next_once_and_the_debrief_leads_on()
        {
            // Mission1 gets two objectives: one crash and five total zombie kills.
            Scene(0, Objective(AchievementType.crash, 1), Objective(AchievementType.killZTotal, 5));
            CarController car = StartMission();
            GoalController goalHere = UnityEngine.Object.FindObjectOfType<GoalController>();
            Assert.Equal(555f, goalHere.transform.position.z);
            // The kill objective is met by setting its count directly, so the goal gives exactly
            // one star.
            game.achievements[(int)AchievementType.killZTotal].quantity = 5;

            // The goal stops the car by crashing it, saves one star for mission 1, leaves mission
            // 2 at zero stars and pays the 1000 bounty as score.
            Trigger(goalHere, car);
            Assert.True(car.isCrashed);
            Assert.Equal(1, Configuration.Instance.GetMissionData(1).stars);
            Assert.Equal(0, Configuration.Instance.GetMissionData(2).stars);
            Assert.Equal(1000f, game.score, 0);
            // After 52 frames the state is Win and the debrief is open, with its second button
            // still hidden. After 30 more frames all three buttons show.
            Frames(52);
            Assert.Equal(eGameState.Win, game.gameState);
            GameObject[] buttons = Get<GameObject[]>(debrief, "_buttons");
            Assert.True(debrief.gameObject.activeSelf);
            Assert.False(buttons[1].activeSelf);
            Frames(30);
            Assert.True(Array.TrueForAll(buttons, b => b.activeSelf));

            // Replaying the mission and reaching the goal again keeps mission 1 at one star and
            // pays no bounty, so the score stays 0.
            Click(debrief, "Restart");
            Frames(2);
            game.SetGameState(eGameState.Play);
            Frames(2);
            Trigger(UnityEngine.Object.FindObjectOfType<GoalController>(), game.playerCar);
            Assert.Equal(1, Configuration.Instance.GetMissionData(1).stars);
            Assert.Equal(0f, game.score, 0);
            Frames(90);

            // Next moves on to level 2 and returns to Begin, with the mission brief showing.
            Click(debrief, "Next");
            Frames(2);
            Assert.Equal(2, game.currentLevel);
            Assert.Equal(eGameState.Begin, game.gameState);
            Assert.Equal(GUIType.MissionBrief, GuiManager.instance.currentGUI);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void A_crash_offers_a_revive_for_cash_that_brings_a_new_car_after_a_countdown_then_too_little_cash_ends_the_run()
        {
            Scene(6000);
            CarController car = StartMission();
            // The car crashes at z 300. The 52 frames that follow lead to End with the revive
            // screen open, and the cash revive button is offered with 6000 cash.
            car.transform.position = new Vector3(2, 0, 300);
            Frames(2);
            car.Crash();
            Frames(52);
            Assert.Equal(eGameState.End, game.gameState);
            Assert.Equal(GUIType.Revive, GuiManager.instance.currentGUI);
            Assert.True(Get<GameObject[]>(revive, "reviveCashButton")[0].activeSelf);

            // Reviving costs 5000, leaving 1000. It spawns a new, uncrashed car at the crash
            // distance of 300, returns to Play and counts one revive.
            Click(revive, "btn_revive_cash");
            Assert.Equal(1000f, ZombieStore.instance.FindCurrency("Cash").Stock);
            CarController revived = game.playerCar;
            Assert.NotSame(car, revived);
            Assert.False(revived.isCrashed);
            Assert.Equal(300f, revived.transform.position.z);
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal(1, game.reviveTimes);
            // While the countdown runs, the third number shows and time runs at 0.35. After 150
            // frames the HUD is back and time runs at 1 again.
            Frames(5);
            GameObject[] numbers = Get<GameObject[]>(revive, "countdownNumbers");
            Assert.True(numbers[2].activeSelf);
            Assert.Equal(0.35f, Time.timeScale);
            Frames(150);
            Assert.Equal(GUIType.HUD, GuiManager.instance.currentGUI);
            Assert.Equal(1f, Time.timeScale);

            // A second crash with only 1000 cash goes straight to the end screen instead of
            // offering a revive.
            revived.Crash();
            Frames(52);
            Assert.Equal(GUIType.EndGame, GuiManager.instance.currentGUI);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Resume_ends_the_run_paying_the_score_keeping_records_and_the_end_screen_shows_the_run()
        {
            Scene(5000);
            CarController car = StartMission();
            // Distance 1000 plus a kill score of 200 makes a total of 1200. At 0.5 money per point
            // that pays 600, so the 5000 cash becomes 5600.
            car.transform.position += Vector3.forward * 1000;
            game.kills = 4;
            game.killScore = 200;
            game.checkpointCount = 1;
            Frames(2);
            car.Crash();
            Frames(52);
            Assert.Equal(GUIType.Revive, GuiManager.instance.currentGUI);

            // Declining the revive ends the run. It pays the score and records the high score, the
            // longest distance and the most kills.
            Click(revive, "Resume");
            Frames(2);
            Assert.Equal(5600f, ZombieStore.instance.FindCurrency("Cash").Stock, 0);
            Assert.Equal(1200f, Configuration.Instance.GetHighScore(), 0);
            Assert.Equal(1000, Configuration.Instance.GetMaxMeters());
            Assert.Equal(4, Configuration.Instance.GetMaxKills());
            Assert.Equal(GUIType.EndGame, GuiManager.instance.currentGUI);
            // Expected end labels in names order: money, score, an empty checkpoint label, then
            // the info and money lines for distance, kills and checkpoints.
            Assert.Equal(new[] { "600", "1,200", "", 1f.ToString("n1"), "4", "1", "1,000", "200", "50" }, Array.ConvertAll(endLabels, t => t.text));
            GameObject[] buttons = Get<GameObject[]>(endGame, "Buttons");
            Assert.False(buttons[0].activeSelf);
            Frames(30);
            Assert.True(buttons[0].activeSelf && buttons[1].activeSelf);

            // Restart goes back to Begin with the total score reset to 0.
            Click(endGame, "btn_restart");
            Frames(2);
            Assert.Equal(eGameState.Begin, game.gameState);
            Assert.Equal(0f, game.TotalScore);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
