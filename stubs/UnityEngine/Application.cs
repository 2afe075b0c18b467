// Part of the engine stand-in (stubs/UnityEngine): stands in for UnityEngine.Application: scene loads (a
// loaded scene is empty: engine scenes are not written), Quit, persistentDataPath and targetFrameRate.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The name of the variable that, when set, gives persistentDataPath.</summary>
        const string DataPathVariable = "GAME_PERSISTENT_DATA_PATH";

        public static string loadedLevelName { get; internal set; } = "";
        public static int targetFrameRate { get; set; } = -1;

        // Read every time, so a test can point it at a fresh folder; the folder is made if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZombieRoad");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Done at the end of a later frame: every object not kept by DontDestroyOnLoad is destroyed then.
        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.LoadLevel(levelName); }

        // Recorded in EngineLoop.QuitRequested (the stand-in's own).
        public static void Quit() { EngineLoop.QuitRequested = true; }
    }
}
