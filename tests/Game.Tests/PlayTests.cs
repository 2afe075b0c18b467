/*
 * Plays runs in a built scene and checks game rules: what Begin does, driving and steering,
 * weapons and their upgrades, zombies, obstacles, an enemy's path, the camera, the pool and visual
 * effects. World builds the store, audio, effect and level prefabs, car, pool, camera, HUD,
 * GuiManager and Game, then runs one frame. Play adds the tutorial level and Begin on top of that.
 * Input reaches the HUD and objects through SendMessage, and collisions are faked by sending
 * OnCollisionEnter. Time advances by frames or by EngineLoop steps of 1/32 s, and the counts in
 * the asserts are in those units.
 */
using System;
using System.Linq;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class PlayTests : GameTest
    {
        Game game;
        CameraController cam;
        HUDController hud;
        GameObject carPrefab;

        static void Send(Component to, string message, object arg = null)
        {
            // A null arg sends the message with no argument, so a null argument itself can't be
            // passed. A missing receiver is not an error.
            if (arg == null) to.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            else to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static void Hit(Component to, GameObject other, Collider thisCollider, Collider otherCollider)
        {
            // Only the receiver gets OnCollisionEnter, with one contact at its own position. A
            // crash between two objects is therefore sent once to each side.
            to.gameObject.SendMessage("OnCollisionEnter", new Collision(other, new ContactPoint(to.transform.position, thisCollider, otherCollider)), SendMessageOptions.DontRequireReceiver);
        }

        static Weapon Inner(WeaponController w) { return Get<Weapon>(w, "_actualWeapon"); }

        /// <summary>A weapon as the scene or a car prefab holds it: pivots, muzzle, particles, barrel or rocket, laser line.</summary>
        static GameObject Gun(eWeaponType type, bool prefab)
        {
            // The same builder makes a prefab or a scene object. pivotX sits under pivotY and the
            // muzzle under pivotX, so turning the yaw pivot carries the pitch pivot and muzzle
            // with it.
            Action<GameObject> set = g =>
            {
                GameObject pivotY = Child(g, "pivotY"), pivotX = Child(pivotY, "pivotX"), fx = Child(g, "fx", typeof(ParticleSystem), typeof(FlamethrowerController));
                GameObject rocket = Prefab("rocket", r => Set(r.GetComponent<RocketController>(), "rocketMesh", r.GetComponent<MeshRenderer>()),
                    typeof(Rigidbody), typeof(CapsuleCollider), typeof(MeshRenderer), typeof(AudioSource), typeof(RocketController));
                // Only the snow cannon's rocket makes an ice explosion.
                Set(rocket.GetComponent<RocketController>(), "_iceExplosion", type == eWeaponType.SnowCannon);
                WeaponController w = g.GetComponent<WeaponController>();
                w.weaponType = type;
                // Base values before upgrades: 3 rounds, 10 damage, fire rate 4 and a 1 s reload.
                w.weaponProperties = new WeaponProperties
                {
                    MaxAmmo = 3, Damage = 10, Range = 40, FireRadius = 1, MissRatio = 5, RateOfFire = 4, ReloadTime = 1,
                    Muzzle = Child(pivotX, "muzzle").transform, PivotX = pivotX.transform, PivotY = pivotY.transform,
                    ParticleTransform = fx.transform, ParticleSystem = fx.GetComponent<ParticleSystem>(), audioClips = Clips(3),
                    extraGameObjects = new[] { type == eWeaponType.RocketLauncher || type == eWeaponType.SnowCannon ? rocket : Child(g, "barrel"),
                        Child(g, "laser", typeof(LineRenderer), typeof(LazahControllah)) },
                };
                // Per upgrade level: +4 fire rate, +2 rounds, +5 damage and 0.5 s off the reload.
                // Level 1 thus gives 8 shots a second, 5 rounds, 15 damage and a 0.5 s reload. The
                // upgrades are stored back so the change reaches the controller even if they are
                // held by value.
                object up = Get<object>(w, "Upgrades");
                Set(up, "rateOfFirePerLevel", 4f); Set(up, "maxAmmoPerLevel", 2); Set(up, "damagePerLevel", 5f); Set(up, "reloadTimePerLevel", 0.5f);
                Set(w, "Upgrades", up);
            };
            return prefab ? Prefab("gun", set, typeof(AudioSource), typeof(WeaponController)) : Make("gun", set, typeof(AudioSource), typeof(WeaponController));
        }

        static GameObject Module(string name, float maxSpeed, GameObject road)
        {
            // The car takes its top speed from the module: 35 in the tutorial and 50 in endless,
            // as the tests check.
            return Prefab(name, g => { LevelModuleController m = g.GetComponent<LevelModuleController>(); m.maxSpeed = maxSpeed; m.enviromentList = new[] { road }; }, typeof(LevelModuleController));
        }

        /// <summary>A pooled zombie taken from the pool at (x, 0, z).</summary>
        static ZombieController Zombie(float x, float z)
        {
            return GlobalPool.instance.GetElement(ZombiePrefab(x, z), new Vector3(x, 0, z), Quaternion.identity).GetComponent<ZombieController>();
        }

        static string Anim(ZombieController z) { return Get<string>(z, "_currentAnimation"); }

        /// <summary>The run's scene: store, audio, prefab list (car, effects, spawners), pool, effects, camera, GUIs with the HUD, and Game.</summary>
        void World(int upgradeLevel = 0)
        {
            Store shop = Make("shop", typeof(Store)).GetComponent<Store>();
            // Store.Current points at this shop before any product is added.
            Store.Current = shop;
            // Car upgrades are added at 0. Every weapon type gets four upgrade products named type
            // plus upgrade, such as MachinegunDamage, each carrying upgradeLevel. This is how
            // World(1) puts every weapon one level up.
            foreach (string u in new[] { "Handling", "Weight", "Armor" }) shop.AddProduct(new Product("CarF150" + u, "", "", "", 0));
            foreach (eWeaponType w in Enum.GetValues(typeof(eWeaponType)))
                foreach (string u in new[] { "RateOfFire", "ClipSize", "Damage", "ReloadTime" }) shop.AddProduct(new Product(w + u, "", "", "", upgradeLevel));
            Make("audio", g =>
            {
                AudioController a = g.GetComponent<AudioController>();
                Set(a, "_musicClips", Clips(3)); Set(a, "_audioClips", Clips(2)); Set(a, "_smallCrashClips", Clips(1)); Set(a, "_bigCrashClips", Clips(1)); a._SFX = Clips(2);
            }, typeof(AudioController));

            // Eleven pooled effects. Index 3 is the only one with a FlameController and the rest
            // get an AudioSource; index 9 is then replaced by the combo text effect.
            GameObject[] fx = new GameObject[11];
            for (int i = 0; i < fx.Length; i++)
                fx[i] = Prefab("fx" + i, null, typeof(ParticleSystem), typeof(MeshRenderer), typeof(PoolObject), i == 3 ? typeof(FlameController) : typeof(AudioSource));
            fx[9] = Prefab("combo", g => Set(Child(g, "text", typeof(TextMesh), typeof(MeshRenderer), typeof(MultilanguageTextMesh), typeof(TextFadeOut))
                .GetComponent<MultilanguageTextMesh>(), "_languageSettings", Languages()), typeof(Animation), typeof(PoolObject));
            GameObject road = Prefab("road", null, typeof(PoolObject));
            GameObject gun = Gun(eWeaponType.Machinegun, true);
            carPrefab = Prefab("car", g =>
            {
                g.tag = "PlayerCar";
                CarController c = g.GetComponent<CarController>();
                Set(c, "_weaponHolder", Child(g, "WeaponHolder"));
                object list = Get<object>(c, "_weaponList");
                Set(list, "weapons", new[] { gun });
                Set(c, "_weaponList", list);
                // Four wheels and four wheel colliders.
                Set(c, "_wheels", Enumerable.Range(0, 4).Select(i => Child(g, "wheel")).ToArray());
                Set(c, "_wheelColliders", Enumerable.Range(0, 4).Select(i => Child(g, "wheelCollider", typeof(WheelCollider)).GetComponent<WheelCollider>()).ToArray());
                // Health 2: in the obstacle test one hit leaves 1 and the next crashes the car.
                c.armorLevels = new[] { new CarController.ArmorLevel { objectsToEnable = new GameObject[0], Health = 2 } };
                // A high acceleration lets the car reach its module's top speed within the 20
                // frames of the driving test.
                c.acceleration = 1000;
                // The side trigger's PullAside is linked to this car. The obstacle test fires it
                // against a barrel to push the car sideways.
                Set(Child(g, "side", typeof(CapsuleCollider), typeof(PullAside)).GetComponent<PullAside>(), "_carController", c);
            }, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(CarController));
            Make("prefabs", g =>
            {
                PrefabsList p = g.GetComponent<PrefabsList>();
                Set(p, "PlayerCars", new[] { carPrefab });
                Set(p, "Effects", fx);
                // The tests see currentLevel 1 open the mission module and 2 the tutorial, while 0
                // uses the endless controller instead of a slot.
                Set(p, "Spawners", new[] { Module("menu", 35, road), road, Module("mission", 35, road), Module("tutorial", 35, road) });
            }, typeof(PrefabsList));
            // Language and turn mode are set on the Configuration singleton, so each run starts in
            // English with button turning.
            Configuration.Instance.currentLanguage = 0;
            Configuration.Instance.setTurnMode(eInputMode.turnTouchButton);
            Make("pool", typeof(GlobalPool));
            Make("vfx", typeof(VFXController));
            cam = Make("Main Camera", g =>
            {
                g.tag = "MainCamera";
                // Setting 0 sits 6 up and 12 behind the target, tilted 20 degrees. Setting 1 sits
                // at (3, 4, -8) and moves smoothly.
                Set(g.GetComponent<CameraController>(), "_cameraSettings", new[]
                {
                    new CameraController.CameraSetting { Position = new Vector3(0, 6, -12), Rotation = new Vector3(20, 0, 0) },
                    new CameraController.CameraSetting { Position = new Vector3(3, 4, -8), smooth = true },
                });
            }, typeof(Camera), typeof(CameraController)).GetComponent<CameraController>();

            hud = Make("hud", g =>
            {
                HUDController h = g.GetComponent<HUDController>();
                LabelsHud l = g.GetComponent<LabelsHud>();
                // The HUD fields are set by name: four input areas, four blood animations and the
                // three score labels.
                foreach (string f in new[] { "FireInput1", "FireInput2", "MoveInput1", "MoveInput2" }) Set(h, f, Child(g, f));
                foreach (string f in new[] { "bloodDownLeft", "bloodUpLeft", "bloodDownRight", "bloodUpRight" }) Set(h, f, Child(g, f, typeof(Animation)).GetComponent<Animation>());
                foreach (string f in new[] { "LabelKills", "LabelScore", "LabelDistance" }) Set(l, f, Child(g, f, typeof(TextMesh)).GetComponent<TextMesh>());
                Set(h, "_aimTransform", Child(g, "aim").transform);
                Set(h, "_labelController", l);
                // The achievement label is a text mesh with the shared language settings, so it
                // can show translated text.
                GameObject ach = Child(g, "achievement", typeof(TextMesh), typeof(MeshRenderer), typeof(Animation), typeof(MultilanguageTextMesh));
                Set(ach.GetComponent<MultilanguageTextMesh>(), "_languageSettings", Languages());
                Set(l, "LabelAchievement", ach.GetComponent<MultilanguageTextMesh>());
                Set(l, "healthBar", Child(g, "health").transform);
                l.reloadingIndicator = Child(g, "reloading", typeof(Animation));
                Child(l.reloadingIndicator, "icon");
                l.ammoBar = Child(g, "ammo", typeof(Animation));
            }, typeof(LabelsHud), typeof(HUDController)).GetComponent<HUDController>();
            GuiBehaviour screen = Make("screen", typeof(GuiBehaviour)).GetComponent<GuiBehaviour>();
            GUIPopup popup = Make("popup", typeof(GUIPopup)).GetComponent<GUIPopup>();
            Camera guiCamera = Make("gui camera", typeof(Camera)).GetComponent<Camera>();
            Make("gui", g =>
            {
                GuiManager m = g.GetComponent<GuiManager>();
                // All twelve slots share one plain screen except the HUD slot, which is the only
                // screen these tests use.
                GuiBehaviour[] guis = Enumerable.Repeat(screen, 12).ToArray();
                guis[(int)GUIType.HUD] = hud;
                Set(m, "GUIs", guis);
                Set(m, "GUIPopup", popup);
                m.guiCamera = guiCamera;
            }, typeof(GuiManager));

            EndlessLevelModuleController endless = new EndlessLevelModuleController();
            // Endless mode spawns a module with top speed 50, which the Begin test then checks on
            // the car.
            Set(endless, "levelsToSpawn", new[] { Module("endless", 50, road) });
            game = Make("game", g =>
            {
                Set(g.GetComponent<Game>(), "endlessLevelController", endless);
                // With this road width, the driving test sees a car placed at x 20 pulled back to
                // x 8.
                g.GetComponent<Game>().roadWidth = 9;
            }, typeof(Game)).GetComponent<Game>();
            // One frame lets the scene start up before a test acts on it.
            Frames(1);
        }

        /// <summary>Starts the tutorial level, which goes straight to Play.</summary>
        CarController Play(int upgradeLevel = 0)
        {
            World(upgradeLevel);
            // Level 2 is the tutorial, which the Begin test shows reaching Play within two frames.
            game.currentLevel = 2;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            return game.playerCar;
        }

        [Fact]
        public void Begin_clears_the_last_run_spawns_car_and_spawner_and_endless_or_tutorial_play_while_a_mission_waits()
        {
            World();
            Assert.Equal(eGameState.MainMenu, game.gameState);
            CarController menuCar = game.playerCar;
            game.kills = 7;
            game.score = 50;

            // Begin replaces the menu car at once, resets kills and score, and holds the new car
            // stopped at z 50.
            game.currentLevel = 2;
            game.SetGameState(eGameState.Begin);
            CarController car = game.playerCar;
            Assert.NotSame(menuCar, car);
            Assert.Equal(0, game.kills);
            Assert.Equal(0f, game.score);
            Assert.True(car.Stopped);
            Assert.Equal(50f, car.transform.position.z);
            Assert.Equal("tutorial(Clone)", game.levelController.name);
            // Two frames later the old car is gone (Unity's == null is true for a destroyed
            // object), play has started and the HUD shows.
            Frames(2);
            Assert.True(menuCar == null);
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.False(car.Stopped);
            Assert.Equal(GUIType.HUD, GuiManager.instance.currentGUI);
            // Camera setting 0 sits 12 behind the car along z.
            Assert.Equal(car.transform.position.z - 12, cam.transform.position.z, 3);

            // A mission waits on its brief: after five frames the state is still Begin and the car
            // is still stopped.
            game.currentLevel = 1;
            game.SetGameState(eGameState.Begin);
            Frames(5);
            Assert.Equal(eGameState.Begin, game.gameState);
            Assert.Equal(GUIType.MissionBrief, GuiManager.instance.currentGUI);
            Assert.True(game.playerCar.Stopped);
            Assert.Equal("mission(Clone)", game.levelController.name);

            // Endless spawns the endless controller's module, whose top speed 50 becomes the
            // car's.
            game.currentLevel = 0;
            game.SetGameState(eGameState.Begin);
            Frames(2);
            Assert.Equal(eGameState.Play, game.gameState);
            Assert.Equal("endless(Clone)", game.levelController.name);
            Assert.Equal(50f, game.playerCar.maxSpeed);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_car_speeds_up_to_its_top_speed_turns_with_buttons_or_tilt_and_stays_on_the_road()
        {
            CarController car = Play();
            CarController.Inputer input = car.getInputer();
            // Holding right gives full right input. After 20 frames the car runs at the tutorial
            // module's top speed of 35, moving right and yawed within 25 degrees.
            Send(hud, "btn_rightOnPointerHold", new DragEventArgs());
            Assert.Equal(1f, input.horizontal);
            Frames(20);
            Assert.Equal(35f, car.rigidbody.velocity.z, 3);
            Assert.True(car.rigidbody.velocity.x > 0);
            Assert.InRange(car.transform.rotation.eulerAngles.y, 1f, 25.01f);
            // The input follows the latest press: left while right is held gives -1, and letting
            // go of right keeps -1.
            Send(hud, "btn_leftOnPointerHold", new DragEventArgs());
            Send(hud, "btn_rightOnPointerUp", new PointerEventArgs());
            Assert.Equal(-1f, input.horizontal);
            Send(hud, "btn_leftOnPointerUp", new PointerEventArgs());
            Assert.Equal(0f, input.horizontal);

            // Placed off the road at x 20, the car is put back at x 8 in one frame. Its right turn
            // is disabled and the input drops to 0.
            car.transform.position = new Vector3(20, 0, 80);
            Send(hud, "btn_rightOnPointerHold", new DragEventArgs());
            Frames(1);
            Assert.Equal(8f, car.transform.position.x);
            Assert.False(input.rightEnabled);
            Assert.Equal(0f, input.horizontal);

            // In tilt mode -0.2 gives -0.6 and 0.9 gives 1: the tilt is scaled up and capped at a
            // full turn.
            Configuration.Instance.setTurnMode(eInputMode.turnAccelerometer);
            Input.acceleration = new Vector3(-0.2f, 0, 0);
            Frames(1);
            Assert.Equal(-0.6f, input.horizontal, 3);
            Input.acceleration = new Vector3(0.9f, 0, 0);
            Frames(1);
            Assert.Equal(1f, input.horizontal);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Hud_fire_and_reload_work_the_cars_weapon_with_its_bought_upgrades()
        {
            CarController car = Play(1);
            WeaponController gun = car.weapon;
            // Level 1 upgrades give 3 + 2 = 5 rounds and 10 + 5 = 15 damage.
            Assert.Equal(5, gun.MaxAmmo);
            Assert.Equal(15f, Inner(gun).damage);
            // The first shot fires on the first frame. At 8 shots a second and 32 steps a second,
            // the next shot comes 4 steps later.
            Send(hud, "btn_fireOnPointerDown");
            Frames(1);
            Assert.Equal(4, gun.CurrentAmmo);
            EngineLoop.Run(4, 1 / 32f);
            Assert.Equal(3, gun.CurrentAmmo);
            Send(hud, "btn_fireOnPointerUp");
            // Once released, the gun keeps its 3 rounds. A reload takes 0.5 s, or 16 steps, so 15
            // steps are not enough and 17 are.
            EngineLoop.Run(8, 1 / 32f);
            Assert.Equal(3, gun.CurrentAmmo);
            Send(hud, "btn_reloadOnPointerDown");
            EngineLoop.Run(15, 1 / 32f);
            Assert.Equal(3, gun.CurrentAmmo);
            EngineLoop.Run(2, 1 / 32f);
            Assert.Equal(5, gun.CurrentAmmo);

            // A 4 wide aim pad touched at x 1 turns the aim marker to -27.5 degrees and holds fire
            // until the touch ends.
            GameObject pad = Make("aim_hud", g => g.GetComponent<BoxCollider>().size = new Vector3(4, 1, 1), typeof(BoxCollider));
            Send(hud, "aim_hudOnPointerDown", new PointerEventArgs { gameObject = pad, position = new Vector2(1, 0) });
            Assert.Equal(-27.5f, Mathf.DeltaAngle(0, Get<Transform>(hud, "_aimTransform").localRotation.eulerAngles.z), 2);
            Assert.True(Inner(gun).FirePressed);
            Send(hud, "aim_hudOnPointerUp", new PointerEventArgs { gameObject = pad });
            Assert.False(Inner(gun).FirePressed);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Each_weapon_kind_fires_at_its_upgraded_rate_empties_its_clip_reloads_and_aims_as_its_mode_says()
        {
            World(1);
            foreach (eWeaponType kind in new[] { eWeaponType.Machinegun, eWeaponType.Cal50, eWeaponType.Shotgun, eWeaponType.Minigun,
                eWeaponType.FlameThrower, eWeaponType.RocketLauncher, eWeaponType.SnowCannon })
            {
                WeaponController w = Gun(kind, false).GetComponent<WeaponController>();
                w.SetFirePressed(true);
                // ammo[f] is the ammo after step f from the press; ammo[0] is never filled.
                int[] ammo = new int[60];
                for (int f = 1; f < ammo.Length; f++) { EngineLoop.Step(1 / 32f); ammo[f] = w.CurrentAmmo; }
                // 8 shots a second (4 frames apart), a clip of 5 and a reload of 0.5 s (16 frames) after one level of each upgrade;
                // the minigun first spins its barrel up for a quarter of its reload time (8 frames).
                int o = kind == eWeaponType.Minigun ? 8 : 0;
                // Shots fall on steps 1, 5, 9, 13 and 17, so 4 remain through step 4, 3 from step
                // 5 and 0 from step 17. The 16 step reload ends at step 33, where the trigger,
                // still held, may already have fired again (5 or 4).
                Assert.Equal(new[] { 4, 4, 3, 0, 0 }, new[] { 1, 4, 5, 17, 32 }.Select(f => ammo[o + f]));
                Assert.InRange(ammo[o + 33], 4, 5);
                Assert.Equal(15f, Inner(w).damage);
                if (kind == eWeaponType.FlameThrower)
                {
                    FlamethrowerController flame = w.GetComponentInChildren<FlamethrowerController>();
                    // The flame deals the upgraded 15 damage every 1/8 s, the same interval as the
                    // shots.
                    Assert.Equal(new[] { 15f, 1 / 8f }, new[] { flame.damage, flame.fireDamageRate });
                }
                w.SetFirePressed(false);
                // The last rocket found carries the upgraded damage and has moved ahead of the
                // gun. It switches its collider off once it hits the car.
                if (kind == eWeaponType.RocketLauncher || kind == eWeaponType.SnowCannon)
                {
                    RocketController rocket = UnityEngine.Object.FindObjectsOfType<RocketController>().Last();
                    Assert.Equal(15f, rocket.Damage);
                    Assert.True(rocket.transform.position.z > w.transform.position.z);
                    Hit(rocket, game.playerCar.gameObject, rocket.collider, game.playerCar.collider);
                    Assert.False(rocket.collider.enabled);
                }
            }

            // Held for 2 steps, the plasma laser is off after release. Held for 10, it is on after
            // release, and no round has been used.
            WeaponController plasma = Gun(eWeaponType.PlasmaCannon, false).GetComponent<WeaponController>();
            LineRenderer laser = plasma.GetComponentInChildren<LineRenderer>();
            plasma.SetFirePressed(true);
            EngineLoop.Run(2, 1 / 32f);
            plasma.SetFirePressed(false);
            EngineLoop.Step(1 / 32f);
            Assert.False(laser.enabled);
            plasma.SetFirePressed(true);
            EngineLoop.Run(10, 1 / 32f);
            plasma.SetFirePressed(false);
            EngineLoop.Step(1 / 32f);
            Assert.True(laser.enabled);
            Assert.Equal(5, plasma.CurrentAmmo);

            // Built value by value, with no clip list: the flamethrower plays the sound its object holds, and an emptied clip reloads under the HUD.
            hud.gameObject.SetActive(true);
            Transform torch = Gun(eWeaponType.FlameThrower, false).transform;
            torch.audio.clip = Clips(1)[0];
            WeaponProperties tp = torch.GetComponent<WeaponController>().weaponProperties;
            Flamethrower perValue = new Flamethrower(torch, 2, 10, 40, 1, 5, tp.Muzzle, tp.PivotX, tp.PivotY, tp.ParticleTransform, tp.ParticleSystem, 0, 4, 1);
            // The sound starts on the first update and stops once nine updates have emptied the
            // clip.
            perValue.FirePressed = true;
            perValue.Update(1 / 32f);
            Assert.True(torch.audio.isPlaying);
            for (int f = 0; f < 8; f++) perValue.Update(1 / 32f);
            Assert.Equal(0, perValue.CurrentAmmo);
            Assert.False(torch.audio.isPlaying);

            WeaponController aimed = Gun(eWeaponType.Machinegun, false).GetComponent<WeaponController>();
            Transform yaw = aimed.weaponProperties.PivotY;
            // With auto-aim mode 2 and aim 1, the yaw pivot turns 15.6 degrees in 10 steps without
            // firing, then reaches 55 degrees and fires by step 40. Mode 1 with fire released
            // brings it back to 0 within 10 steps.
            aimed.SetAutoAim(2, 4, 10);
            aimed.SetAim(1);
            aimed.SetFirePressed(true);
            EngineLoop.Run(10, 1 / 32f);
            Assert.Equal(15.6f, yaw.localRotation.eulerAngles.y, 1);
            Assert.Equal(5, aimed.CurrentAmmo);
            EngineLoop.Run(30, 1 / 32f);
            Assert.Equal(55f, yaw.localRotation.eulerAngles.y, 2);
            Assert.True(aimed.CurrentAmmo < 5);
            aimed.SetFirePressed(false);
            aimed.SetAutoAim(1, 20, 10);
            EngineLoop.Run(10, 1 / 32f);
            Assert.InRange(yaw.localRotation.eulerAngles.y, 0f, 0.1f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Zombies_wander_aggro_chase_jump_die_under_the_car_or_gunfire_and_attached_ones_push_until_shaken_off()
        {
            CarController car = Play();
            // A zombie far ahead of the car walks on its own.
            ZombieController walker = Zombie(3, 200);
            Vector3 start = walker.transform.position;
            Frames(3);
            Assert.Equal("walk", Anim(walker));
            Assert.NotEqual(start, walker.transform.position);

            // A zombie 2 beside the car aggroes on the first frame, then chases and runs on the
            // next, and is in the air two frames after that.
            ZombieController chaser = Zombie(car.transform.position.x + 2, car.transform.position.z);
            Frames(1);
            Assert.Equal(eEnemy.Aggroed, chaser.state);
            Frames(1);
            Assert.Equal(eEnemy.Chasing, chaser.state);
            Assert.Equal("run", Anim(chaser));
            Frames(2);
            Assert.Equal(eEnemy.OnAir, chaser.state);

            // A car hit kills the zombie, scores 10 for the kill and counts toward both run-over
            // achievements.
            ZombieController victim = Zombie(0, car.transform.position.z + 3);
            Hit(victim, car.gameObject, victim.collider, car.collider);
            Assert.Equal(eEnemy.Dead, victim.state);
            Assert.Equal(1, game.kills);
            Assert.Equal(10f, game.killScore);
            Assert.Equal(1, game.achievements[(int)AchievementType.runOverZ1].quantity);
            Assert.Equal(1, game.achievements[(int)AchievementType.runOverZTotal].quantity);

            ZombieController target = Zombie(0, car.transform.position.z + 20);
            // 40 damage leaves it alive; another 70 kills it, making the second kill and 20 kill
            // score.
            target.GotShot(40, target.transform.position, Vector3.forward);
            Assert.False(target.isDead());
            target.GotShot(70, target.transform.position, Vector3.forward);
            Assert.True(target.isDead());
            Assert.Equal(2, game.kills);
            Assert.Equal(20f, game.killScore);

            // A zombie at the car's left is attached by hand with its AI off. Within 40 frames it
            // lowers the car's sideways speed by more than 10, and btn_killAll empties the car's
            // list and kills it.
            ZombieController rider = Zombie(car.transform.position.x - 1.5f, car.transform.position.z);
            Frames(1);
            rider.IAactive = false;
            rider.SetState(eEnemy.Attached);
            car.AttachedEnemies.Add(rider);
            float vx = car.rigidbody.velocity.x;
            Frames(40);
            Assert.True(car.rigidbody.velocity.x < vx - 10);
            Click(hud, "btn_killAll");
            Assert.Empty(car.AttachedEnemies);
            Assert.True(rider.isDead());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void A_zombie_falls_off_the_car_when_it_dies_in_a_car_state_and_falls_dead_otherwise()
        {
            CarController car = Play();
            ZombieController idle = Zombie(5, 300);
            // The jumper is in the air, a car state, when the car hits it, while the idle one is
            // killed on foot. The two play different falls.
            ZombieController jumper = Zombie(car.transform.position.x + 2, car.transform.position.z);
            Frames(4);
            Assert.Equal(eEnemy.OnAir, jumper.state);
            Hit(jumper, car.gameObject, jumper.collider, car.collider);
            idle.Kill();
            Assert.Equal("fallCar", Anim(jumper));
            Assert.Equal("fallDead", Anim(idle));
            Assert.True(jumper.isDead() && idle.isDead());
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void An_obstacle_hit_costs_health_and_speed_once_per_group_pulls_the_car_aside_crashes_it_at_zero_and_returns_to_the_pool()
        {
            CarController car = Play();
            float z = car.transform.position.z;
            GameObject groupPrefab = Prefab("obstacles", g =>
            {
                // Two tagged obstacles in one pooled group: a barrel that explodes and a crate
                // with a splash effect.
                foreach (string n in new[] { "barrel", "crate" })
                    Child(g, n, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer), typeof(ObstacleController), n == "barrel" ? typeof(Explodable) : typeof(Destroyable)).tag = "Obstacle";
                Set(g.transform.Find("crate").GetComponent<Destroyable>(), "splashPrefab", Prefab("splash", null, typeof(ParticleSystem), typeof(PoolObject)));
            }, typeof(PoolObject), typeof(ObstaclePoolManager));
            GameObject group = GlobalPool.instance.GetElement(groupPrefab, new Vector3(0, 0, z + 5), Quaternion.identity);
            ObstacleController barrel = group.transform.Find("barrel").GetComponent<ObstacleController>();
            ObstacleController crate = group.transform.Find("crate").GetComponent<ObstacleController>();
            Frames(1);
            float speed = car.rigidbody.velocity.z;

            // Each side of the crash is sent. The barrel hit takes the car from 2 health to 1,
            // cuts its forward speed to a third and switches off the whole group. The crate hit
            // after it therefore costs nothing.
            Hit(car, barrel.gameObject, car.collider, barrel.collider);
            Hit(barrel, car.gameObject, barrel.collider, car.collider);
            Assert.Equal(1, car.health);
            Assert.Equal(speed / 3, car.rigidbody.velocity.z, 3);
            Assert.False(barrel.isActive || crate.isActive);
            Assert.Equal(1, game.achievements[18].quantity);
            Assert.NotNull(barrel.GetComponentInChildren<FlameController>());
            Hit(car, crate.gameObject, car.collider, crate.collider);
            Hit(crate, car.gameObject, crate.collider, car.collider);
            Assert.Equal(1, car.health);

            // With the car 15 past the group, the group returns to the pool within 160 frames with
            // the barrel's renderer off. The pool then hands back that same group and turns it on
            // again.
            car.transform.position = new Vector3(0, 0, z + 20);
            Frames(160);
            Assert.False(group.GetComponent<PoolObject>().IsActive);
            Assert.False(barrel.renderer.enabled);
            Assert.Same(group, GlobalPool.instance.GetElement(groupPrefab, new Vector3(-3, 0, z + 22), Quaternion.identity));
            Assert.True(barrel.isActive && barrel.renderer.enabled);

            // The side trigger meeting the barrel at speed 30 pushes the car toward positive x.
            // The next hit drops health to 0 and crashes the car.
            car.rigidbody.velocity = new Vector3(0, 0, 30);
            Send(car.GetComponentInChildren<PullAside>(), "OnTriggerEnter", barrel.collider);
            Frames(1);
            Assert.True(car.rigidbody.velocity.x > 0);
            Hit(car, barrel.gameObject, car.collider, barrel.collider);
            Assert.Equal(0, car.health);
            Assert.True(car.isCrashed);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void An_enemy_drives_to_its_stored_points_newest_first_no_faster_than_its_top_speed()
        {
            EnemyController enemy = Make("enemy", typeof(Rigidbody), typeof(HealthController), typeof(EnemyController)).GetComponent<EnemyController>();
            enemy.transform.position = new Vector3(10, 0, 0);
            enemy.maxSpeed = 3;
            enemy.acceleration = 1;
            // Points are taken newest first. After (10, 0, 20) then (10, 0, 5), the enemy heads
            // for (10, 0, 5) with its speed held at 3; reaching that point switches it to the
            // earlier one.
            enemy.SetNextMovePoint(new Vector3(10, 0, 20));
            enemy.SetNextMovePoint(new Vector3(10, 0, 5));
            for (int i = 0; i < 5; i++) enemy.UpdateMovement(0.1f);
            Assert.Equal(new Vector3(10, 0, 5), enemy._currentMovePoint);
            Assert.Equal(3f, enemy.rigidbody.velocity.z, 3);
            Assert.Equal(3f, enemy.rigidbody.velocity.magnitude, 3);
            enemy.transform.position = new Vector3(10, 0, 5);
            enemy.UpdateMovement(0.1f);
            Assert.Equal(new Vector3(10, 0, 20), enemy._currentMovePoint);
        }

        [Fact]
        public void The_camera_follows_its_target_with_the_chosen_setting_and_shakes()
        {
            World();
            Transform car = game.playerCar.transform;
            // Setting 0 puts the camera 6 above and 12 behind the car: a car at (2, 0, 120) gives
            // (2, 6, 108).
            cam.ChangeCamera(0);
            car.position = new Vector3(2, 0, 120);
            Frames(1);
            Assert.Equal(new Vector3(2, 6, 108), cam.transform.position);
            // Setting 1 takes its height and distance at once (4 and 120 - 8 = 112) but eases
            // sideways, so x lies between the car's 2 and the target's 5.
            cam.ChangeCamera(1);
            Frames(1);
            Assert.Equal(4f, cam.transform.position.y);
            Assert.Equal(112f, cam.transform.position.z);
            Assert.InRange(cam.transform.position.x, 2.001f, 4.99f);

            cam.ChangeCamera(0);
            // The shake moves the camera off its spot within 20 frames and is gone 10 frames
            // later.
            cam.ShakeCamera(0.5f, 1f, 10f);
            float shake = 0;
            for (int i = 0; i < 20; i++)
            {
                Frames(1);
                shake = Mathf.Max(shake, (cam.transform.position - new Vector3(2, 6, 108)).magnitude);
            }
            Assert.True(shake > 0.01f);
            Frames(10);
            Assert.Equal(new Vector3(2, 6, 108), cam.transform.position);

            cam.RotateAroundTarget(); // the offset turns about the car and keeps its length
            Frames(1);
            // The distance stays |(0, 6, -12)| = √180, about 13.42.
            Assert.Equal(new Vector3(0, 6, -12).magnitude, (cam.transform.position - car.position).magnitude, 3);
            Assert.True(cam.transform.position.x < 2f);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_pool_hands_out_an_inactive_element_before_making_one_and_the_effects_play()
        {
            World();
            GlobalPool pool = GlobalPool.instance;
            GameObject prefab = Prefab("thing", null, typeof(PoolObject));
            // Both elements are active, so the second request makes a new one. A request with true
            // makes none and returns null.
            GameObject a = pool.GetElement(prefab), b = pool.GetElement(prefab);
            Assert.NotSame(a, b);
            Assert.Null(pool.GetElement(prefab, true));
            // An element marked inactive is handed out again and moved to the asked position.
            a.GetComponent<PoolObject>().IsActive = false;
            Assert.Same(a, pool.GetElement(prefab, new Vector3(1, 2, 3), Quaternion.identity));
            Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
            // SetInactiveInTime(1) has taken b out of use within 51 frames, so a request with true
            // now returns it.
            b.GetComponent<PoolObject>().SetInactiveInTime(1);
            Frames(51);
            Assert.False(b.GetComponent<PoolObject>().IsActive);
            Assert.Same(b, pool.GetElement(prefab, true));

            VFXController vfx = VFXController.instance;
            Vector3 p = new Vector3(0, 1, 60);
            GameObject tank = Make("tank", typeof(Rigidbody), typeof(BoxCollider));
            GameObject ragdoll = Prefab("ragdoll", r => Child(r, "arm", typeof(Rigidbody)), typeof(Rigidbody), typeof(PoolObject));
            GameObject flame, carFlame;
            // Each effect call is made once at one point. The checks are that none logs an error
            // and that the fire is parented to the tank.
            vfx.BloodSplash(p, new Vector3(270, 0, 0), 2, 3);
            vfx.Sparks(p, 15);
            vfx.BloodSquirt(p, Vector3.up);
            vfx.Explosion(p);
            vfx.IceExplosion(p);
            vfx.GoreExplosion(p);
            vfx.ComboTextFadeEffect("x5", 1, p, Color.red);
            vfx.ComboTextFadeEffectScreenSpace("+50", 1, new Vector2(10, 10), Color.green, 2);
            flame = vfx.SetOnFire(tank.transform, Vector3.zero, Vector3.one, 1, 30);
            vfx.CarExplosion(tank, p, 1000f, out carFlame);
            vfx.CarExplosion(tank, p, Vector3.up);
            vfx.CarExplosion(tank, p, Vector3.up, out carFlame);
            vfx.CrashEnemyRagdoll(game.playerCar.transform, p, ragdoll);
            vfx.EnemyRagdollExplosion(game.playerCar.transform, p, 100, 3, ragdoll, 2);
            vfx.Clear();
            Assert.Same(tank.transform, flame.transform.parent);

            // A blood effect's particles thin out; a fading text keeps its icon's colour and fades it with the text.
            ParticleSystem drops = Make("blood", g => Child(g, "drops", typeof(ParticleSystem)), typeof(FiambreController)).GetComponentInChildren<ParticleSystem>();
            drops.emissionRate = 10;
            Material icon = new Material { color = Color.red };
            TextFadeOut coin = Make("coin", g =>
            {
                GameObject text = Child(g, "text", typeof(TextMesh), typeof(MeshRenderer));
                text.renderer.materials = new[] { new Material(), icon };
                Set(SceneDefaults(text.AddComponent<TextFadeOut>()), "hasIcon", true);
            }, typeof(Animation)).GetComponentInChildren<TextFadeOut>();
            coin.textAlpha = 0.5f;
            // Initialize keeps the icon's red and gives it the text alpha of 0.5.
            coin.Initialize(Color.white, "+50", 1, 1);
            Assert.Equal(new Color(1, 0, 0, 0.5f), icon.color);

            Frames(100);
            Assert.False(flame.GetComponent<PoolObject>().IsActive);
            Assert.InRange(drops.emissionRate, 0.1f, 9f);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
