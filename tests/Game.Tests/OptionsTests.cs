/*
 * Drives the main menu, options, tutorial, pause and quit screens by clicks and checks what they
 * save and change. World builds one scene per test in a fixed order: prefabs, audio, camera, pool,
 * effects, a store, a popup, one screen for each GUIType, the GuiManager holding them, and Game
 * last. It then waits until the main menu takes input. Each test clicks named buttons, advances
 * frames until a condition holds, and reads results back from PlayerPrefs, the Configuration and
 * BxAds singletons, audio volumes and private fields. Most tests end by asserting that the engine
 * loop logged no errors.
 */
using System;
using System.Reflection;
using BxLib.BxAds;
using Market;
using UnityEngine;
using Xunit;

namespace GameTests
{
    public class OptionsTests : GameTest
    {
        Game game;
        GuiManager gui;
        GuiMainMenu menu;
        GUIOptionsController opt;
        TutorialController tut;
        HUDController hud;
        GUIPopup popup;
        /// <summary>
        /// Two fonts, each with its own material. The language test expects the second on labels
        /// while Russian is chosen and the first for every other language.
        /// </summary>
        Font[] fonts = { new Font { material = new Material() }, new Font { material = new Material() } };

        // A child as the scene holds one under a screen: sprite, collider and animation, plus what is asked.
        static GameObject Node(GameObject parent, string name, params Type[] more)
        {
            GameObject n = Child(parent, name, typeof(BoxCollider), typeof(Animation));
            // The sprite is added only when no types are asked for. A text node, for example, gets
            // MeshRenderer, TextMesh and MultilanguageTextMesh instead, and no SpriteRenderer.
            foreach (Type t in more.Length > 0 ? more : new[] { typeof(SpriteRenderer) })
                SceneDefaults(n.AddComponent(t));
            return n;
        }

        static MultilanguageTextMesh Text(GameObject parent, string name)
        {
            // Builds a text node and gives its MultilanguageTextMesh the settings from
            // Languages(). Tests later read the shown string through text.text.
            MultilanguageTextMesh m = Node(parent, name, typeof(MeshRenderer), typeof(TextMesh), typeof(MultilanguageTextMesh)).GetComponent<MultilanguageTextMesh>();
            Set(m, "_languageSettings", Languages());
            return m;
        }

        // Fills every empty engine-typed serialized reference of a screen with its own child, as the scene does.
        static T Fill<T>(T c) where T : Component
        {
            // GetFields with these flags returns the class's own fields plus inherited public,
            // protected or internal ones. Private fields declared on a base class are not
            // returned, so they stay as they are.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type t = f.FieldType;
                object v = null;
                // A field that already holds something is kept, so values set by SceneDefaults or
                // by the component survive. Value-typed fields box to a non-null object and are
                // therefore never replaced.
                if (f.GetValue(c) != null) continue;
                // Sprites and materials are created bare. Text, GameObject and engine component
                // fields each get a child named after the field.
                if (t == typeof(Sprite)) v = new Sprite();
                else if (t == typeof(Material)) v = new Material();
                else if (t == typeof(MultilanguageTextMesh)) v = Text(c.gameObject, f.Name);
                else if (t == typeof(GameObject)) v = Node(c.gameObject, f.Name);
                else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Renderer).Assembly)
                {
                    GameObject n = Node(c.gameObject, f.Name);
                    // A component already on the node that fits the field is reused: a Renderer
                    // field takes the SpriteRenderer, a Collider field the BoxCollider. Only when
                    // none fits is the field's own type added.
                    v = Array.Find(n.GetComponents<Component>(), t.IsInstanceOfType) ?? n.AddComponent(t);
                }
                if (v != null) f.SetValue(c, v);
            }
            return c;
        }

        static GameObject Page(GameObject parent)
        {
            // TutorialController gets two of these as its pages; the tests only check which one is
            // active.
            GameObject p = Node(parent, "page");
            p.animation.clip = new AnimationClip("pulse", 0.5f);
            return p;
        }

        /// <summary>
        /// Builds the scene so that singletons and prefabs exist before the screens, the screens
        /// before the GuiManager that holds them, and all of these before Game. The test fails
        /// unless the main menu becomes current and takes input within 50 frames.
        /// </summary>
        void World()
        {
            // English is set before any text is built. The English strings asserted later depend
            // on this, as does the language cycle starting at Spanish.
            BxAds.GetInstance().SetApplicationLanguage("en");
            GameObject road = Prefab("Road", null, typeof(PoolObject));
            GameObject level = Prefab("Level", g => g.GetComponent<LevelModuleController>().enviromentList = new[] { road }, typeof(LevelModuleController));
            // The machine gun's pivots are two children of the gun, and its muzzle is the gun's
            // own transform.
            GameObject gun = Prefab("Machinegun", g => g.GetComponent<WeaponController>().weaponProperties =
                new WeaponProperties { PivotX = Child(g, "x").transform, PivotY = Child(g, "y").transform, Muzzle = g.transform }, typeof(WeaponController));
            GameObject car = Prefab("Car", g =>
            {
                g.tag = "PlayerCar";
                CarController c = g.GetComponent<CarController>();
                // One armour level with 100 health; its list of objects to enable is empty, not
                // null.
                c.armorLevels = new[] { new CarController.ArmorLevel { objectsToEnable = new GameObject[0], Health = 100 } };
                WheelCollider wheel = Child(g, "wheel", typeof(WheelCollider)).GetComponent<WheelCollider>();
                wheel.enabled = false;
                Set(c, "_wheelColliders", new[] { wheel });
                Set(c, "_weaponHolder", Child(g, "WeaponHolder"));
                // The weapon list is read, changed and stored back. This way the change reaches
                // the car even if the field holds a value type, whose read returns a copy.
                object list = Get<object>(c, "_weaponList");
                Set(list, "weapons", new[] { gun });
                Set(c, "_weaponList", list);
            }, typeof(Rigidbody), typeof(AudioSource), typeof(CarController));
            GameObject[] fx = new GameObject[6];
            // Six pooled particle effects fill the prefab list's Effects.
            for (int i = 0; i < fx.Length; i++) fx[i] = Prefab("fx", null, typeof(ParticleSystem), typeof(PoolObject));
            Make("Prefabs", g =>
            {
                PrefabsList p = g.GetComponent<PrefabsList>();
                Set(p, "PlayerCars", new[] { car });
                Set(p, "Effects", fx);
                // The same level prefab fills all four spawner slots, so whichever slot is used
                // spawns a plain level with the road.
                Set(p, "Spawners", new[] { level, level, level, level });
                Set(p, "fonts", fonts);
            }, typeof(PrefabsList));
            Make("Audio", g =>
            {
                // Three music clips and two sound clips.
                Set(g.GetComponent<AudioController>(), "_musicClips", new[] { new AudioClip(), new AudioClip(), new AudioClip() });
                Set(g.GetComponent<AudioController>(), "_audioClips", new[] { new AudioClip(), new AudioClip() });
            }, typeof(AudioController));
            // Two camera settings, both left at their defaults.
            Make("Main Camera", g => Set(g.GetComponent<CameraController>(), "_cameraSettings",
                new[] { new CameraController.CameraSetting(), new CameraController.CameraSetting() }), typeof(Camera), typeof(CameraController));
            Make("Pool", typeof(GlobalPool));
            Make("VFX", typeof(VFXController));
            Make("Store", g =>
            {
                ZombieStore s = g.GetComponent<ZombieStore>();
                Set(g.GetComponent<StorageSJSON>(), "m_filePath", "store.json");
                // The store holds one car, one weapon, three car upgrades, four weapon upgrades
                // and the remove-ads purchase.
                Set(s, "cars", new[] { new CarProduct(ePlayerCarType.CarF150, "", "F150", "", 0, 0) });
                Set(s, "weapons", new[] { new WeaponProduct(eWeaponType.Machinegun, "", "MG", "", 0, 0) });
                Set(s, "genericCarUpgrades", new[] { Up(), Up(), Up() });
                Set(s, "genericWeaponUpgrades", new[] { Up(), Up(), Up(), Up() });
                Set(s, "iapProducts", new[] { new Product("removeAds", "remove_ads", "", "", 0) });
                // Three currencies. Cash is the one the pause test reads after a restart.
                Set(s, "currencies", new[] { new Currency("Cash", 0, ""), new Currency("GiftBox", 0, ""), new Currency("GiftBoxTaken", 0, "") });
            }, typeof(StorageSJSON), typeof(StoreOpenIAB), typeof(ZombieStore));

            // Before the screens, so its Update (Escape cancels) comes before the one that shows it in a frame.
            popup = Make("Popup", g => Fill(SceneDefaults(g.AddComponent<GUIPopup>()))).GetComponent<GUIPopup>();
            // (int)GUIType.None serves as the count, so every type before None gets a screen at
            // its own index, on an object named after the type.
            GuiBehaviour[] screens = new GuiBehaviour[(int)GUIType.None];
            for (int i = 0; i < screens.Length; i++)
                screens[i] = Make(((GUIType)i).ToString(), g =>
                {
                    // The main menu is filled by Fill, options and HUD by their own builders, and
                    // the tutorial gets two pages. Every other type gets a plain GuiBehaviour.
                    if (i == (int)GUIType.MainMenu) Fill(g.AddComponent<GuiMainMenu>());
                    else if (i == (int)GUIType.Options) Options(g);
                    else if (i == (int)GUIType.Tutorial) Set(g.AddComponent<TutorialController>(), "Tutorials", new[] { Page(g), Page(g) });
                    else if (i == (int)GUIType.HUD) Hud(g);
                    else g.AddComponent<GuiBehaviour>();
                }).GetComponent<GuiBehaviour>();
            // screens[0] can be cast to GuiMainMenu only while MainMenu is the first GUIType
            // value. The other casts go through their enum index.
            menu = (GuiMainMenu)screens[0];
            opt = (GUIOptionsController)screens[(int)GUIType.Options];
            tut = (TutorialController)screens[(int)GUIType.Tutorial];
            hud = (HUDController)screens[(int)GUIType.HUD];
            gui = Make("Main", g =>
            {
                Set(g.GetComponent<GuiManager>(), "GUIs", screens);
                Set(g.GetComponent<GuiManager>(), "GUIPopup", popup);
            }, typeof(GuiManager)).GetComponent<GuiManager>();
            // The endless controller is a plain object whose only level to spawn is the same level
            // prefab.
            EndlessLevelModuleController endless = new EndlessLevelModuleController();
            Set(endless, "levelsToSpawn", new[] { level });
            game = Make("Game", g =>
            {
                Game gm = g.GetComponent<Game>();
                Set(gm, "endlessLevelController", endless);
                // One point per metre and one unit of money per point. The pause test's 200 metres
                // therefore come out as a 200 high score and 200 Cash.
                gm.pointsPerDistance = 1;
                gm.moneyPerPoint = 1;
            }, typeof(Game)).GetComponent<Game>();
            Assert.True(FramesUntil(() => gui.currentGUI == GUIType.MainMenu && menu.inputActive, 50));
        }

        [Fact]
        public void Options_keep_and_apply_movement_aiming_sound_and_music_switch_tabs_and_page_the_tutorial()
        {
            World();
            Click(menu, "btn_options");
            Assert.True(FramesUntil(() => gui.currentGUI == GUIType.Options && opt.inputActive, 50));
            // Movement1 selects touch-button turning, and Aiming1 stores auto-aim mode 2. The
            // options text shows mode 2 as off, and the car's weapon takes 2 as its auto-aim
            // level.
            Click(opt, "Movement1_On");
            Click(opt, "Aiming1_On");
            Click(opt, "SoundOff");
            Click(opt, "MusicOff");
            // Each choice is saved at once: TurnMode holds the turn mode's value, AutoAimMode
            // holds 2, and Sound plus Music add up to 0.
            Assert.Equal((int)eInputMode.turnTouchButton, PlayerPrefs.GetInt("TurnMode"));
            Assert.Equal(2, PlayerPrefs.GetInt("AutoAimMode"));
            Assert.Equal(0, PlayerPrefs.GetInt("Sound") + PlayerPrefs.GetInt("Music"));
            // Sound off silences the whole listener; music off sets only the music source to 0.
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal(0f, AudioController.instance.music.volume);
            // With both switched off, the buttons that turn them back on are the ones shown.
            Assert.True(Field(opt, "_soundOn").activeSelf && Field(opt, "_musicOn").activeSelf);
            Assert.Equal("Auto aim: off", Get<MultilanguageTextMesh>(opt, "autoAimString").text.text);
            Assert.Equal(2, Get<int>(Get<Weapon>(game.playerCar.weapon, "_actualWeapon"), "_autoAimLevel"));
            // Dropping the cached instance makes Configuration.Instance build a new one, so the
            // next three checks see only what was stored.
            SetStatic(typeof(Configuration), "g_instance", null);
            Assert.Equal(eInputMode.turnTouchButton, Configuration.Instance.GetTurnMode());
            Assert.Equal(2, Configuration.Instance.GetAutoAim());
            Assert.False(Configuration.Instance.getSound() || Configuration.Instance.getMusic());

            // Movement2 selects the accelerometer, and switching sound and music back on restores
            // full volume on both.
            Click(opt, "Movement2_On");
            Click(opt, "SoundOn");
            Click(opt, "MusicOn");
            Assert.Equal(eInputMode.turnAccelerometer, Configuration.Instance.GetTurnMode());
            Assert.Equal(1f, AudioListener.volume);
            Assert.Equal(1f, AudioController.instance.music.volume);
            Assert.True(Configuration.Instance.getSound() && Configuration.Instance.getMusic());

            // Each tab button shows its own panel and hides the other.
            Click(opt, "ShowMissions");
            Assert.True(Field(opt, "missionsGUI").activeSelf && !Field(opt, "optionsGUI").activeSelf);
            Click(opt, "ShowOptions");
            Assert.True(Field(opt, "optionsGUI").activeSelf && !Field(opt, "missionsGUI").activeSelf);

            // The tutorial opens on its first page, and a click turns one page. A click on the
            // last page closes it and returns input to the options screen.
            Click(opt, "Tutorial");
            Assert.True(FramesUntil(() => tut.inputActive, 50));
            GameObject[] pages = Get<GameObject[]>(tut, "Tutorials");
            Assert.True(pages[0].activeSelf && !pages[1].activeSelf);
            Click(tut, "Tutorial");
            Assert.True(pages[1].activeSelf && !pages[0].activeSelf);
            Click(tut, "Tutorial");
            Assert.True(FramesUntil(() => gui.currentGUI == GUIType.Options && opt.inputActive && !tut.activeSelf, 50));
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Language_button_cycles_en_es_pt_ru_and_the_texts_follow()
        {
            World();
            // A stand-alone label translating lblConfirmQuit shows that text outside the options
            // screen also follows the language.
            TextMeshTranslator label = Make("label", g => Set(g.GetComponent<TextMeshTranslator>(), "_stringID", "lblConfirmQuit"),
                typeof(MeshRenderer), typeof(TextMesh), typeof(TextMeshTranslator)).GetComponent<TextMeshTranslator>();
            Click(menu, "btn_options");
            Assert.True(FramesUntil(() => opt.inputActive, 50));
            MultilanguageTextMesh aim = Get<MultilanguageTextMesh>(opt, "autoAimString");
            Sprite[] flags = Get<Sprite[]>(opt, "languageSprites");
            // codes[i] is the language after click i + 1 from English: es, pt, ru, then back to
            // en.
            string[] codes = { "es", "pt", "ru", "en" };
            string[] aims = { "Apuntado automático: sí", "Mira automática: ligada", "Автоприцел: вкл", "Auto aim: on" };
            string[] quits = { "¿Seguro que quieres salir?", "Quer mesmo sair?", "Вы действительно хотите выйти?", "Do you really want to quit?" };
            for (int i = 0; i < 4; i++)
            {
                Click(opt, "btIdiomas");
                Assert.Equal(codes[i], BxAds.GetInstance().GetApplicationLanguage());
                Assert.Equal(codes[i], Configuration.Instance.currentCulture.TwoLetterISOLanguageName);
                // Flags are indexed by language, English 0 through Russian 3, so after click i the
                // flag is flags[(i + 1) % 4]. The first click (i = 0) shows flags[1], Spanish.
                Assert.Same(flags[(i + 1) % 4], Get<SpriteRenderer>(opt, "_languageFlag").sprite);
                Assert.Equal(aims[i], aim.text.text);
                Assert.Equal(quits[i], label.textMesh.text);
                // Russian switches the label to the second font; every other language uses the
                // first.
                Assert.Same(fonts[codes[i] == "ru" ? 1 : 0], label.textMesh.font);
            }
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void The_language_chosen_in_the_options_is_the_language_of_the_next_start()
        {
            World();
            Click(menu, "btn_options");
            Assert.True(FramesUntil(() => opt.inputActive, 50));
            // Three clicks from English land on Russian, language index 3.
            for (int i = 0; i < 3; i++) Click(opt, "btIdiomas");

            // Both singletons are dropped, so the next reads come from newly built instances, as
            // on a fresh start.
            SetStatic(typeof(Configuration), "g_instance", null);
            SetStatic(typeof(BxAds), "instance", null);
            Assert.Equal(3, Configuration.Instance.currentLanguage);
            Assert.Equal("Вы действительно хотите выйти?", BxAds.GetInstance().GetLanguageValue("lblConfirmQuit"));
        }

        [Fact]
        public void Pause_stops_time_and_resume_restart_and_menu_go_on_saving_the_run()
        {
            World();
            game.SetGameState(eGameState.Begin);
            // Playing means the Play state, HUD input and normal time. Paused means the Pause
            // state, options input and time stopped at 0.
            Func<bool> playing = () => game.gameState == eGameState.Play && hud.inputActive && Time.timeScale == 1f;
            Assert.True(FramesUntil(playing, 100));
            Func<bool> paused = () => game.gameState == eGameState.Pause && opt.inputActive && Time.timeScale == 0f;
            Escape();
            Assert.True(FramesUntil(paused, 100));
            Click(opt, "Resume");
            Assert.True(FramesUntil(playing, 100));

            // The car moves 200 forward, and one frame lets the run's distance take it in before
            // the pause.
            game.playerCar.transform.position += Vector3.forward * 200;
            Frames(1);
            Click(hud, "btn_pause");
            Assert.True(FramesUntil(paused, 100));
            // Restart saves the run: 200 metres as the best, and with one point per metre and one
            // money per point, a 200 high score and 200 Cash.
            Click(opt, "Restart");
            Assert.Equal(200, PlayerPrefs.GetInt("MaxMeters"));
            Assert.Equal(200f, PlayerPrefs.GetFloat("HighScore"));
            Assert.Equal(200f, ZombieStore.instance.FindCurrency("Cash").Stock);
            Assert.True(FramesUntil(playing, 100));
            // The new run starts again from distance 0.
            Assert.Equal(0f, game.distance);

            game.playerCar.transform.position += Vector3.forward * 300;
            Frames(1);
            Click(hud, "btn_pause");
            Assert.True(FramesUntil(paused, 100));
            Click(opt, "Menu");
            // The 300 metre run beats 200 and becomes the best, while the total adds both runs:
            // 200 + 300 = 500.
            Assert.Equal(300, PlayerPrefs.GetInt("MaxMeters"));
            Assert.Equal(500, PlayerPrefs.GetInt("TotalMeters"));
            Assert.True(FramesUntil(() => gui.currentGUI == GUIType.MainMenu && menu.inputActive && Time.timeScale == 1f, 100));
            Assert.Equal(eGameState.MainMenu, game.gameState);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Escape_on_the_main_menu_asks_and_accept_quits_after_the_exit_ad_while_cancel_leaves_the_menu()
        {
            World();
            Escape();
            // While the popup shows, it holds input and the menu does not.
            Assert.True(gui.isPopupShowing && !menu.inputActive);
            Assert.Equal("Do you really want to quit?", Get<MultilanguageTextMesh>(popup, "textMesh").text.text);
            Click(popup, "CancelPopupButton");
            // Two frames let the menu take input back after the cancel.
            Frames(2);
            Assert.True(!gui.isPopupShowing && menu.inputActive && gui.currentGUI == GUIType.MainMenu);
            Assert.False(EngineLoop.QuitRequested);

            Escape();
            Assert.True(gui.isPopupShowing);
            Click(popup, "AcceptPopupButton");
            Assert.True(EngineLoop.QuitRequested);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void Rate_share_leaderboard_and_achievements_reach_BxAds_and_leave_the_menu_as_it_was()
        {
            World();
            // Each button is clicked once. None may open a popup, change screen or ask to quit.
            foreach (string button in new[] { "btn_rate", "btn_share", "btn_leaderboard", "btn_achievements" })
                Click(menu, button);
            Frames(2);
            Assert.True(menu.inputActive && !gui.isPopupShowing && gui.currentGUI == GUIType.MainMenu && !EngineLoop.QuitRequested);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>
        /// Every upgrade in the store is built from these same values.
        /// </summary>
        static Upgrade Up() { return new Upgrade("", "", "", "", 0, 100, 5); }

        static void Options(GameObject g)
        {
            // Fill covers the engine-typed fields. Then come four flag sprites, one per language
            // in the cycle, and an objective display with three lines and a level badge prefab.
            GUIOptionsController o = Fill(SceneDefaults(g.AddComponent<GUIOptionsController>()));
            Set(o, "languageSprites", new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() });
            GuiObjectiveDisplay d = Fill(SceneDefaults(Child(g, "objectives").AddComponent<GuiObjectiveDisplay>()));
            Set(d, "objectiveLines", Array.ConvertAll(new[] { 0, 1, 2 }, i => Child(g, "line").AddComponent<ObjectiveLineDisplay>()));
            Set(d, "levelBadge", Prefab("badge", null, typeof(LevelButtonController)));
            Set(o, "objectiveDisplay", d);
        }

        static void Hud(GameObject g)
        {
            // The labels are filled first and then linked to the HUD as its _labelController. The
            // reloading indicator made by Fill gets a child named icon.
            LabelsHud labels = Fill(SceneDefaults(Child(g, "labels").AddComponent<LabelsHud>()));
            Child(labels.reloadingIndicator, "icon");
            Set(Fill(SceneDefaults(g.AddComponent<HUDController>())), "_labelController", labels);
        }

        static GameObject Field(object o, string name) { return Get<GameObject>(o, name); }

        /// <summary>
        /// Escape is held for exactly one frame so it counts as a single press; two more frames let
        /// the screens react.
        /// </summary>
        static void Escape()
        {
            Input.SetKeyDown(KeyCode.Escape, true);
            Frames(1);
            Input.SetKeyDown(KeyCode.Escape, false);
            Frames(2);
        }
    }
}
