// The scenes, built in code with the project's real components (the game's scene files are not
// here); art is a blank placeholder. Each builder runs when Application.LoadLevel asks for its scene.
using System.IO;
using UnityEngine;

namespace Launcher
{
    public static class Scenes
    {
        /// <summary>
        /// Set by Register and read by Level0 when the scene is built, so Register has to run
        /// before Level0 loads, as Session.Start does.
        /// </summary>
        static Session session;

        public static void Register(Session s)
        {
            session = s;
            EngineHost.RegisterScene("Level0", Level0);
            EngineHost.RegisterScene("Level1", Level1Scene.Build);
            EngineHost.RegisterScene("Level2", Level2Scene.Build);
            EngineHost.RegisterScene("Level3", Level3Scene.Build);
            // "Restart" builds nothing and loads Level0 again.
            EngineHost.RegisterScene("Restart", () => Application.LoadLevel("Level0"));
            FightScene.Register();
            // FileKey is read when Keys is loaded, not when it is registered.
            EngineHost.RegisterResource("Keys", () => new Keys { fileKey = s.Settings.FileKey });
            // Each file under Content/002_Facebook/Config is registered as "Config/" plus its name
            // without extension. It is read from disk only when loaded.
            foreach (string file in Directory.GetFiles(Path.Combine(s.Settings.Content, "002_Facebook", "Config")))
            {
                string bytes = file;
                EngineHost.RegisterResource("Config/" + Path.GetFileNameWithoutExtension(file), () => new TextAsset(Path.GetFileNameWithoutExtension(bytes), File.ReadAllBytes(bytes)));
            }
        }

        /// <summary>
        /// Unlike Prefabs.Make, this Make sets only the parent and leaves the layer alone.
        /// </summary>
        static GameObject Make(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.parent = parent;
            return go;
        }

        /// Boot: GameController with its AppConfig, the SDK callback objects, Level0, LanguageManager.
        static void Level0()
        {
            var config = new AppConfig();
            // Both URLs are built on Settings.Server. The update list keeps a {0} format item
            // inside its file name.
            config.gate_url = session.Settings.Server + "/index.php";
            config.updateList_url = session.Settings.Server + "/UpdateList_{0}.txt";
            config.key = session.Settings.Key;
            PhotonNetwork.ServerAddress = session.Settings.Photon;
            var controller = Make("GameController");
            controller.AddComponent<GameController>().Config = config;
            Make("GPGSManager").AddComponent<GPGSManager>();
            Make("QihooAndroidManager").AddComponent<QihooAndroidManager>();
            Make("LanguageManager").AddComponent<LanguageManager>();
            Make("LoginAudio").AddComponent<LoginAudio>();
            Make("Level0").AddComponent<global::Level0>();
        }
    }
}
