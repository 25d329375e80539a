/*
 * Boots a new game: engine reset, platform, a data folder created if absent, the systems object,
 * both scene builders registered, then Menu loaded and stepped twice.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>Boots the stand-in engine: systems object, the two scenes, then the Menu.</summary>
    public static class Game
    {
        public static void Boot(RuntimePlatform platform, string dataDir)
        {
            Engine.Reset();
            Application.platform = platform;
            Directory.CreateDirectory(dataDir);
            Application.persistentDataPath = dataDir;
            Engine.Build(Systems.Build);
            // Both builders are registered before LoadScene asks for Menu by name.
            Engine.RegisterScene("Menu", MenuScene.Build);
            Engine.RegisterScene("Level", LevelScene.Build);
            SceneManager.LoadScene("Menu");
            Engine.Step();
            Engine.Step();
        }
    }
}
