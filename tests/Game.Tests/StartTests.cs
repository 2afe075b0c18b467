// The start (Main to "SceneMainMenu" behind the curtain, as examples/Host plays the engine's part) and the
// loading screens: FirstScene (the first scene: ad text, load of "SceneLoading" with bar and percent)
// and PreLoading (loads its scene, then writes its percent into the "TextPercent" text).
using BxLib.BxAds;
using UnityEngine;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Builds the first scene as the scene holds it. The three fields are set while the object is
    /// still inactive, so the bar and both texts are in place before FirstScene wakes.
    /// </summary>
    public class StartTests : GameTest
    {
        static FirstScene FirstScreen()
        {
            return Make("FirstScene", go =>
            {
                FirstScene first = go.GetComponent<FirstScene>();
                Set(first, "loadBar", Child(go, "Bar").transform);
                Set(first, "textLoading", Child(go, "TextLoading", typeof(TextMesh)).GetComponent<TextMesh>());
                Set(first, "adStartText", Child(go, "AdText", typeof(TextMesh)).GetComponent<TextMesh>());
            }, typeof(FirstScene)).GetComponent<FirstScene>();
        }

        [Fact]
        public void Main_reaches_the_main_menu_behind_the_curtain_with_the_saved_settings()
        {
            // The prefs are written before Main runs, so the asserts check that Configuration
            // picks them up. Music 0 reads back as false from getMusic.
            PlayerPrefs.SetInt("Music", 0);
            PlayerPrefs.SetFloat("HighScore", 1234f);

            Assert.Equal(0, Program.Main());
            Assert.Equal("SceneMainMenu", Application.loadedLevelName);
            Assert.False(Configuration.Instance.getMusic());
            Assert.Equal(1234f, Configuration.Instance.GetHighScore());
        }

        [Fact]
        public void FirstScene_shows_the_ad_text_while_ads_are_on_and_moves_bar_and_percent_with_the_load()
        {
            BxAds.GetInstance().SetApplicationLanguage("en");
            FirstScene first = FirstScreen();
            TextMesh percent = Get<TextMesh>(first, "textLoading");
            Transform bar = Get<Transform>(first, "loadBar");

            // Two frames in, the load is at 25% and the bar's x scale reads 0.75, so the bar
            // shrinks as the percent grows. At 50% it reads 0.5.
            Frames(2);
            Assert.Equal("The game starts after the ad", Get<TextMesh>(first, "adStartText").text);
            Assert.Equal("25%", percent.text);
            Assert.True(bar.localScale == new Vector3(0.75f, 1f, 1f));
            Frames(1);
            Assert.Equal("50%", percent.text);
            Assert.Equal(0.5f, bar.localScale.x, 5);
            // Up to three more frames are allowed for the change to SceneLoading. Once it happens,
            // first compares equal to null through the engine's overloaded equality.
            Assert.True(FramesUntil(() => Application.loadedLevelName == "SceneLoading", 3));
            Assert.True(first == null); // the loaded scene replaced the first one

            // Completing the purchase turns the ad text off. A second first scene built after it
            // leaves its ad text empty after one frame.
            BxAds.GetInstance().OnPurchaseCompleted();
            TextMesh adText = Get<TextMesh>(FirstScreen(), "adStartText");
            Frames(1);
            Assert.Equal("", adText.text);
            Assert.Empty(EngineLoop.Errors);
        }

        [Fact]
        public void PreLoading_loads_its_scene_then_writes_its_percent_and_at_100_drops_the_loading_screen()
        {
            // The boot objects the game keeps across loads (Configuration reads the spawner list).
            Make("Main", go => Set(go.GetComponent<PrefabsList>(), "Spawners", new GameObject[4]),
                typeof(DontDestroyOnLoad), typeof(PrefabsList));
            // DontDestroyOnLoad keeps the loading screen alive across the load of SceneMainMenu,
            // so its text can still be read after the change.
            GameObject screen = Make("LoadingScreen", go =>
            {
                Set(go.GetComponent<PreLoading>(), "sceneToLoad", "SceneMainMenu");
                // With percent at 100, this is the value the screen writes once its scene is
                // loaded.
                Set(go.GetComponent<PreLoading>(), "percent", 100);
            }, typeof(DontDestroyOnLoad), typeof(PreLoading));
            TextMesh text = Child(screen, "TextPercent", typeof(TextMesh)).GetComponent<TextMesh>();

            Assert.True(FramesUntil(() => Application.loadedLevelName == "SceneMainMenu", 4));
            // Right after the change the percent text is still empty. It reads 100% only one frame
            // later, and the screen still exists then and is gone 26 frames after that.
            Assert.Equal("", text.text);
            Frames(1);
            Assert.Equal("100%", text.text);
            Assert.True(screen != null);
            Frames(26);
            Assert.True(screen == null);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
