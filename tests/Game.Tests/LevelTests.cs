/*
 * Drives level gameplay through a scene built from the game's own components. It checks gift
 * boxes, endless module chaining and road recycling, mission obstacle and zombie placement from
 * the pools, the tutorial's step-by-step triggers and the level tool's placeholder reading. The
 * constructor builds one road prefab that every module from Module lists as its environment, and
 * World builds the boot scene around optional mission, tutorial and endless modules. Tests pick a
 * level with Game.currentLevel, call SetGameState(eGameState.Begin), run frames, move the car with
 * Drive and assert on what the controllers placed. Every test that builds World ends by requiring
 * EngineLoop.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Shared road prefab, built once per test instance; every module made by Module puts it in
        /// enviromentList, and the endless test counts exactly two RoadController objects made from
        /// it.
        /// </summary>
        readonly GameObject road;

        public LevelTests()
        {
            // The road carries a child with a BoxCollider and RoadSpawner, and that spawner is
            // handed to the RoadController's spawner field; the endless test triggers this child
            // to bring the next road.
            road = Prefab("road", g => Set(g.GetComponent<RoadController>(), "spawner",
                Child(g, "spawner", typeof(BoxCollider), typeof(RoadSpawner)).GetComponent<RoadSpawner>()), typeof(PoolObject), typeof(RoadController));
        }

        /// <summary>
        /// Builds a module prefab with LevelModuleController first and any extra component types
        /// after it, filling goal distance, max speed and the road environment; in endless mode a
        /// goal of 300 puts the next module 300 further along z, from 60 to 360.
        /// </summary>
        GameObject Module(string name, float goal, float speed, Action<LevelModuleController> set = null, params Type[] more)
        {
            return Prefab(name, g =>
            {
                LevelModuleController m = g.GetComponent<LevelModuleController>();
                m.goalDistance = goal;
                m.maxSpeed = speed;
                m.enviromentList = new[] { road };
                // The optional callback runs after the defaults, so it can change them or add
                // children such as the tutorial's triggers and the mission's obstacle and zombie
                // entries.
                if (set != null) set(m);
            }, new[] { typeof(LevelModuleController) }.Concat(more).ToArray());
        }

        // The boot scene's objects, as the game holds them; frames run until Game is in its main menu.
        Game World(GameObject mission = null, GameObject tutorial = null, EndlessLevelModuleController endless = null)
        {
            // One menu module fills every spawner slot the caller doesn't supply, including both
            // of the first two.
            GameObject menu = Module("menu", 1000, 35);
            GameObject fx = Prefab("fx", null, typeof(ParticleSystem), typeof(PoolObject));
            GameObject text = Prefab("text", null, typeof(Animation), typeof(PoolObject));
            Set(Child(text, "label", typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh), typeof(TextFadeOut)).GetComponent<MultilanguageTextMesh>(),
                "_languageSettings", Languages());
            // Thirteen effect slots indexed by casting eEffectType; each gets the plain particle
            // prefab except the two replaced below, so both of those enum values must be below 13.
            GameObject[] effects = Enumerable.Repeat(fx, 13).ToArray();
            // Combo text needs an Animation and a label child whose MultilanguageTextMesh is given
            // language settings.
            effects[(int)eEffectType.ComboTextFade] = text;
            // The gift test finds this CollectableAnimation in the scene after a pickup and waits
            // for it to go.
            effects[(int)eEffectType.GiftAnimation] = Prefab("giftAnim", null, typeof(CollectableAnimation));
            // The player car prefab is tagged PlayerCar, with one armor level of Health 3 and one
            // wheel collider.
            GameObject car = Prefab("car", g =>
            {
                g.tag = "PlayerCar";
                CarController c = g.GetComponent<CarController>();
                c.armorLevels = new[] { new CarController.ArmorLevel { objectsToEnable = new GameObject[0], Health = 3 } };
                Set(c, "_wheelColliders", new[] { Child(g, "wheel", typeof(WheelCollider)).GetComponent<WheelCollider>() });
            }, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(CarController));
            Make("Prefabs", g =>
            {
                PrefabsList p = g.GetComponent<PrefabsList>();
                Set(p, "PlayerCars", new[] { car });
                Set(p, "Effects", effects);
                // Spawner slots in order: two menu slots, then the mission slot, which the mission
                // test reaches with currentLevel 1, and the tutorial slot last.
                Set(p, "Spawners", new[] { menu, menu, mission ?? menu, tutorial ?? menu });
            }, typeof(PrefabsList));
            Make("Main Camera", g =>
            {
                g.tag = "MainCamera";
                Set(g.GetComponent<CameraController>(), "_cameraSettings", new[] { new CameraController.CameraSetting(), new CameraController.CameraSetting() });
            }, typeof(Camera), typeof(CameraController));
            Camera guiCamera = Make("GUI Camera", typeof(Camera)).camera;
            // The same three clips fill all five AudioController lists.
            AudioClip[] clips = { new AudioClip(), new AudioClip(), new AudioClip() };
            Make("Audio", g =>
            {
                foreach (string f in new[] { "_musicClips", "_audioClips", "_smallCrashClips", "_bigCrashClips", "_SFX" })
                    Set(g.GetComponent<AudioController>(), f, clips);
            }, typeof(AudioController));
            Make("VFX", typeof(VFXController));
            Make("Pool", typeof(GlobalPool));
            // The store has one car, one weapon, three car and four weapon upgrades, one product
            // and three currencies; the gift test reads and writes the Cash and GiftBox stocks.
            Make("Store", g =>
            {
                ZombieStore s = g.GetComponent<ZombieStore>();
                Func<Upgrade> up = () => new Upgrade("", "", "", "", 0, 100, 5);
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "", "", 0, 0) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "", "", 0, 0) });
                Set(s, "genericCarUpgrades", new[] { up(), up(), up() });
                Set(s, "genericWeaponUpgrades", new[] { up(), up(), up(), up() });
                Set(s, "iapProducts", new[] { new Product("removeAds", "", "", "", 0) });
                Set(s, "currencies", new[] { new Currency("Cash", 0, ""), new Currency("GiftBox", 0, ""), new Currency("GiftBoxCount", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));
            // One plain GuiBehaviour per GUIType below None, named after its enum value, so
            // guis[i] is the screen for (GUIType)i.
            GuiBehaviour[] guis = new GuiBehaviour[(int)GUIType.None];
            for (int i = 0; i < guis.Length; i++)
                guis[i] = Make(((GUIType)i).ToString(), typeof(GuiBehaviour)).GetComponent<GuiBehaviour>();
            GUIPopup popup = Make("Popup", typeof(GUIPopup)).GetComponent<GUIPopup>();
            Make("GUI", g =>
            {
                GuiManager m = g.GetComponent<GuiManager>();
                Set(m, "GUIs", guis);
                Set(m, "GUIPopup", popup);
                m.guiCamera = guiCamera;
            }, typeof(GuiManager));
            // Game is made last, with road width 9 and the endless controller, which stays null
            // unless a test passes one.
            Game game = Make("Game", g =>
            {
                g.GetComponent<Game>().roadWidth = 9;
                Set(g.GetComponent<Game>(), "endlessLevelController", endless);
            }, typeof(Game)).GetComponent<Game>();
            Frames(2);
            return game;
        }

        /// <summary>
        /// Z positions of every live module, sorted ascending so the assertions don't depend on the
        /// order the objects are found in.
        /// </summary>
        static float[] ModulesZ()
        {
            return UnityEngine.Object.FindObjectsOfType<LevelModuleController>().Select(m => m.transform.position.z).OrderBy(z => z).ToArray();
        }

        /// <summary>
        /// Moves the car along z only, keeping x and putting y at 0, then runs two frames so the
        /// level and road controllers see the new position.
        /// </summary>
        static void Drive(CarController car, float z)
        {
            car.transform.position = new Vector3(car.transform.position.x, 0, z);
            Frames(2);
        }

        [Fact]
        public void Touching_a_gift_box_hides_it_plays_the_pickup_and_pays_a_box_or_cash_at_the_maximum()
        {
            Game game = World();
            ZombieStore store = ZombieStore.instance;
            // Two passes: with no gift boxes the pickup adds one box, and with 1050 boxes it pays
            // 250 Cash at once and leaves the box count at 1050.
            foreach (bool full in new[] { false, true })
            {
                store.FindCurrency("GiftBox").Stock = full ? 1050 : 0;
                GameObject box = Make("gift", g => { Child(g, "box", typeof(MeshRenderer)); Child(g, "burst", typeof(ParticleSystem)); },
                    typeof(BoxCollider), typeof(CollectableController));
                // One frame lets the new box's components start before the car touches it.
                Frames(1);
                Trigger(box.transform, game.playerCar);

                // The pickup takes effect at once: the box's collider and mesh are off before any
                // frame runs.
                Assert.False(box.collider.enabled);
                Assert.False(box.GetComponentInChildren<MeshRenderer>().enabled);
                CollectableAnimation pickup = UnityEngine.Object.FindObjectOfType<CollectableAnimation>();
                Assert.NotNull(pickup);
                // When the boxes are full, Cash is paid in the same step as the pickup, before the
                // pickup animation ends.
                Assert.Equal(full ? 250f : 0f, store.FindCurrency("Cash").Stock);
                Frames(1);
                // The touched box is destroyed one frame later.
                Assert.True(box == null);

                pickup._fadeOut = true; // the pickup's animation sets it when it ends
                // Once _fadeOut is set, the pickup must destroy itself within 200 frames.
                Assert.True(FramesUntil(() => pickup == null, 200));
                Assert.Equal(full ? 250f : 0f, store.FindCurrency("Cash").Stock);
                // After the pickup has gone, the box count has risen from 0 to 1 in the first pass
                // and stayed at 1050 in the second.
                Assert.Equal(full ? 1050f : 1f, store.FindCurrency("GiftBox").Stock);
            }
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Endless_mode_chains_modules_along_z_repeats_the_last_harder_and_recycles_roads()
        {
            // The endless controller spawns A (goal 300, speed 30) and then B (goal 400, speed
            // 40), with B as the last entry.
            EndlessLevelModuleController endless = new EndlessLevelModuleController();
            Set(endless, "levelsToSpawn", new[] { Module("A", 300, 30), Module("B", 400, 40) });
            Game game = World(endless: endless);
            // Level 0 with an endless controller set gives the endless run; Begin turns into Play
            // within two frames, and the first module sits at z 60.
            game.currentLevel = 0;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            CarController car = game.playerCar;
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal(new[] { 60f }, ModulesZ());
            // The car's max speed follows the newest module: 30 from A now, 40 as soon as B is
            // spawned.
            Assert.Equal(30f, car.maxSpeed);

            Drive(car, 260); // within 100 of A's end (60 + 300): B follows at 360, not at 60 + 360
            Assert.Equal(new[] { 60f, 360f }, ModulesZ());
            Assert.Equal(40f, car.maxSpeed);
            Drive(car, 470); // A is now more than 100 behind: removed
            // Removal counts from A's end at 360, which is 110 behind the car at 470; at 260, A's
            // start was already 200 behind and A stayed.
            Assert.Equal(new[] { 360f }, ModulesZ());
            Drive(car, 660); // B repeats at 760 with its zombie life multiplier raised
            // B's end is 360 + 400 = 760, exactly 100 ahead of the car at 660, the same margin
            // that spawned B from 260, so reaching 100 is enough.
            Assert.Equal(new[] { 360f, 760f }, ModulesZ());
            LevelModuleController repeat = UnityEngine.Object.FindObjectsOfType<LevelModuleController>().Single(m => m.transform.position.z == 760f);
            Assert.Equal(2f, repeat.zombieLifeMultiplier);
            // The repeat sits at x 0, y 0; only z carries the chain forward.
            Assert.Equal(Vector3.zero, new Vector3(repeat.transform.position.x, repeat.transform.position.y, 0));

            // Triggering the first road's spawner twice still yields a single second road, placed
            // at z 400.
            RoadController first = UnityEngine.Object.FindObjectOfType<RoadController>();
            RoadSpawner firstSpawner = first.GetComponentInChildren<RoadSpawner>();
            Trigger(firstSpawner, car);
            Trigger(firstSpawner, car);
            RoadController second = UnityEngine.Object.FindObjectsOfType<RoadController>().Single(r => r != first);
            Assert.Equal(400f, second.transform.position.z);
            Trigger(second.GetComponentInChildren<RoadSpawner>(), car);
            Assert.Equal(800f, first.transform.position.z); // the passed road comes back ahead
            // Moving the road ahead resets its spawner's collided flag, and no third road is made.
            Assert.False(firstSpawner.collided);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<RoadController>().Length);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void A_mission_module_places_its_obstacles_and_zombies_from_the_pools_as_the_car_comes_within_reach()
        {
            GameObject barrel = Prefab("barrel", null, typeof(PoolObject)), zombie = ZombiePrefab(-2, 360);
            // The mission module has a life multiplier of 0.8, one obstacle entry at local z 200,
            // and two zombie entries at 300 and 400, the second with a multiplier of its own of
            // 1.5.
            GameObject mission = Module("mission", 1000, 35, m =>
            {
                m.zombieLifeMultiplier = 0.8f;
                m.obstacleList.Add(new ObstaclePositionDef { position = new Vector3(3, 0, 200), rotation = new Vector3(0, 90, 0), obstacles = new List<GameObject> { barrel } });
                m.zombieList.Add(new ZombiePositionDef { position = new Vector3(-2, 0, 300), zombies = new List<GameObject> { zombie } });
                m.zombieList.Add(new ZombiePositionDef { position = new Vector3(2, 0, 400), zombies = new List<GameObject> { zombie }, lifeMultiplier = 1.5f });
            });
            Game game = World(mission: mission);
            // currentLevel 1 reaches the mission spawner slot; the module starts at z 60, so its
            // entries land at z 260, 360 and 460.
            game.currentLevel = 1;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            CarController car = game.playerCar;
            // At the start nothing lies within reach, so no barrel has been taken from the pool
            // yet.
            Assert.Null(GameObject.Find("barrel(Clone)"));

            Drive(car, 120); // the obstacle at 60 + 200 is now within 150
            GameObject placed = GameObject.Find("barrel(Clone)");
            // The barrel lands at the module's 60 plus the entry's 200 with the entry's 90 degree
            // yaw, active and parented under the pool's barrel group.
            Assert.Equal(new Vector3(3, 0, 260), placed.transform.position);
            Assert.Equal(90f, placed.transform.eulerAngles.y, 2);
            Assert.True(placed.GetComponent<PoolObject>().IsActive);
            Assert.Equal("barrel Pool", placed.transform.parent.name);
            Assert.Null(GameObject.Find("zombie(Clone)"));

            // a zombie back in the pool from an earlier module, at its full health of 100, is placed at this module's 80
            ZombieController reused = GlobalPool.instance.GetElement(zombie).GetComponent<ZombieController>();
            // The zombie is taken from the pool and given a frame to start, then marked inactive
            // so the pool holds it as free again.
            Frames(1);
            reused.GetComponent<PoolObject>().IsActive = false;
            // At 220 the first zombie entry at z 360 is 140 ahead, within 150, so the free pooled
            // zombie is placed there.
            Drive(car, 220);
            Assert.Equal(new Vector3(-2, 0, 360), reused.transform.position);
            // Both max and current health are 100 × 0.8 = 80.
            Assert.Equal(new[] { 80f, 80f }, new[] { reused.MaxHealth, Get<float>(reused, "_currentHealth") });
            Drive(car, 320); // the next entry has a life multiplier of its own
            // The second entry at z 460 is 140 ahead of the car at 320; its own multiplier
            // replaces the module's, giving 100 × 1.5 = 150 rather than 100 × 0.8 × 1.5 = 120.
            Assert.Equal(150f, UnityEngine.Object.FindObjectsOfType<ZombieController>().Single(z => z != reused && z.GetComponent<PoolObject>().IsActive).MaxHealth);
            reused.MaxHealth = 200; // as an endless repeat leaves it
            reused.GetComponent<PoolObject>().IsActive = false;
            // Regenerating at once sets the freed zombie to 80 again, computed from its full
            // health of 100 and not from the 200 left on it, which would give 160.
            game.levelController.GenerateZombiesImmediate();
            Assert.Equal(new[] { 80f, 80f }, new[] { reused.MaxHealth, Get<float>(reused, "_currentHealth") });
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_tutorial_is_marked_shown_its_images_pause_until_tapped_and_the_HUD_is_enabled_step_by_step()
        {
            // The tutorial image has Button and Wall colliders and a TapToDestroy.
            GameObject image = Prefab("image", g => { Child(g, "Button", typeof(BoxCollider)); Child(g, "Wall", typeof(BoxCollider)); }, typeof(TapToDestroy));
            // The tutorial module's trigger children, in the order the test enters them: movement
            // only, the image spawner, all four controls, and centering.
            GameObject tutorial = Module("tutorial", 1000, 35, m =>
            {
                Child(m.gameObject, "enableMove", typeof(BoxCollider), typeof(ControlEnabler)).GetComponent<ControlEnabler>().enableMovement = true;
                Set(Child(m.gameObject, "image", typeof(BoxCollider), typeof(TutorialImageSpawner)).GetComponent<TutorialImageSpawner>(), "theImage", image);
                ControlEnabler all = Child(m.gameObject, "enableAll", typeof(BoxCollider), typeof(ControlEnabler)).GetComponent<ControlEnabler>();
                all.enableMovement = all.enableFire = all.enableReload = all.enablePause = true;
                Child(m.gameObject, "center", typeof(BoxCollider), typeof(CenterCar));
            }, typeof(TutorialSpawner));
            Game game = World(tutorial: tutorial);
            // The level two below the spawner count reaches the last spawner slot, which holds the
            // tutorial.
            game.currentLevel = PrefabsList.instance.GetSpawnerCount() - 2;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            CarController car = game.playerCar;
            LevelModuleController level = game.levelController;
            GuiManager gui = GuiManager.instance;
            Assert.Equal(eGameState.Play, game.gameState);
            // Starting the tutorial records it as shown, both in Configuration and in PlayerPrefs
            // under TutorialShown.
            Assert.True(Configuration.Instance.GetTutorialShown());
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialShown", 0));
            // The car's health reads -1 during the tutorial.
            Assert.Equal(-1, car.health);

            Trigger(level.transform.Find("enableMove"), car);
            // After the first trigger only movement is enabled.
            Assert.True(gui.movementEnabled && !gui.fireEnabled && !gui.reloadEnabled && !gui.pauseEnabled);

            Transform spawner = level.transform.Find("image");
            Trigger(spawner, car);
            // The image spawner turns its own collider off as soon as it's entered.
            Assert.False(spawner.collider.enabled);
            // Within three frames the image appears and pauses the game: state Pause, time scale 0
            // and movement disabled, with the image's Button collider live.
            Frames(3);
            TapToDestroy shown = UnityEngine.Object.FindObjectOfType<TapToDestroy>();
            Assert.Equal(eGameState.Pause, game.gameState);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(gui.movementEnabled);
            Assert.True(shown.transform.Find("Button").collider.enabled);
            // Tapping Button destroys the image and restores Play and time scale 1, along with the
            // controls from before the image: movement on and fire still off.
            Click(shown, "Button");
            Frames(2);
            Assert.True(shown == null);
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(gui.movementEnabled && !gui.fireEnabled);

            Trigger(level.transform.Find("enableAll"), car);
            Assert.True(gui.movementEnabled && gui.fireEnabled && gui.reloadEnabled && gui.pauseEnabled);

            // At x 4 the centering trigger gives the car a sideways velocity of -8, toward x 0;
            // one frame at x 0 brings it back to 0.
            car.transform.position = new Vector3(4, 0, 300);
            Trigger(level.transform.Find("center"), car);
            Assert.Equal(-8f, car.rigidbody.velocity.x);
            car.transform.position = new Vector3(0, 0, 300);
            Frames(1);
            Assert.Equal(0f, car.rigidbody.velocity.x);

            // a spawner that sets touch buttons and is never entered leaves the player's turn mode alone
            Configuration.Instance.setTurnMode(eInputMode.turnAccelerometer);
            UnityEngine.Object.Destroy(Make("turnImage", g => Set(g.GetComponent<TutorialImageSpawner>(), "setTurnMode", true), typeof(BoxCollider), typeof(TutorialImageSpawner)));
            Frames(1);
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_level_tool_reads_zombie_and_obstacle_placeholders_into_the_module_lists()
        {
            // Plain GameObjects serve as the zombie and barrel references; the obstacle entry must
            // hold this same barrel object.
            GameObject zombie = new GameObject("zombie");
            GameObject barrel = new GameObject("barrel");
            GameObject module = Make("Module", typeof(LevelModuleController), typeof(LevelModuleCreatorHelper));
            LevelModuleController controller = module.GetComponent<LevelModuleController>();
            // The module multiplier 3 is what a placeholder without its own multiplier receives.
            controller.zombieLifeMultiplier = 3f;

            // The far placeholder is added before the near one, yet the list that is read is
            // ordered by z, with near (100) first.
            GameObject far = Child(module, "far", typeof(ZombiePlaceHolder));
            far.transform.localPosition = new Vector3(2, 0, 300);
            ZombiePlaceHolder farZombies = far.GetComponent<ZombiePlaceHolder>();
            farZombies.zombies = new List<GameObject> { zombie, zombie };
            farZombies.spawnArea = new Vector2(4, 6);
            farZombies.lifeMultiplier = 2f;
            GameObject near = Child(module, "near", typeof(ZombiePlaceHolder));
            near.transform.localPosition = new Vector3(0, 0, 100);
            near.GetComponent<ZombiePlaceHolder>().zombies = new List<GameObject> { zombie };
            GameObject obstacle = Child(module, "obstacle", typeof(ObstaclePlaceHolder));
            obstacle.transform.localPosition = new Vector3(-3, 0, 150);
            obstacle.transform.localRotation = Quaternion.Euler(0, 90, 0);
            ObstaclePlaceHolder obstacles = obstacle.GetComponent<ObstaclePlaceHolder>();
            obstacles.obstacles = new List<GameObject> { barrel };
            obstacles.canFlip = true;

            LevelModuleCreatorHelper helper = module.GetComponent<LevelModuleCreatorHelper>();
            // The helper is called directly, with no frames run; ReadZombies and ReadObstacles
            // fill the controller's lists from its placeholder children.
            helper.ReadZombies();
            helper.ReadObstacles();

            Assert.Equal(2, controller.zombieList.Count);
            Assert.Equal(100f, controller.zombieList[0].position.z);
            // The near placeholder set no multiplier and gets the module's 3; the far one keeps
            // its own 2 along with both zombies and its spawn area.
            Assert.Equal(3f, controller.zombieList[0].lifeMultiplier);
            Assert.Equal(300f, controller.zombieList[1].position.z);
            Assert.Equal(2, controller.zombieList[1].zombies.Count);
            Assert.Equal(new Vector2(4, 6), controller.zombieList[1].spawnArea);
            Assert.Equal(2f, controller.zombieList[1].lifeMultiplier);
            ObstaclePositionDef read = Assert.Single(controller.obstacleList);
            // Position and yaw come from the placeholder's local transform, along with canFlip and
            // the same obstacle object.
            Assert.Equal(new Vector3(-3, 0, 150), read.position);
            Assert.Equal(90f, read.rotation.y, 3);
            Assert.True(read.canFlip);
            Assert.Same(barrel, read.obstacles[0]);
        }
    }
}
