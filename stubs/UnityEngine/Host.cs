// The host's side of the engine stand-in (not a Unity API): scenes, frame steps, input, pause/quit, the log and the reset between tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        public static List<string> Log => Debug.Lines;

        public static void RegisterScene(string name, Action buildRoots) => Engine.s_Scenes[name] = buildRoots;

        public static void LoadScene(string name) => Engine.LoadScene(name);

        public static void Step(float dt = 1f / 60f) => Engine.Step(dt);

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            for (int i = (int)Math.Ceiling(seconds / dt - 1e-4); i > 0; i--)
            {
                Engine.Step(dt);
            }
        }

        // The scene's object of that type, active or not, as a button wired in the scene reaches it.
        public static Object Find(Type type) => Object.FindObjectOfType(type, true);

        public static void Tap(Vector3 screenPos) => Input.HostPress(screenPos);

        public static void PressKey(KeyCode key) => Input.HostKey(key);

        // The device's network: without it the internet is not reachable and no server answers.
        public static void SetNetwork(bool reachable) => Application.s_Offline = !reachable;

        public static void Pause(bool paused) => Engine.Broadcast(false, paused);

        // The app in the background that long: paused, the real-time clocks (the server's with them) go on with no
        // frames run, resumed.
        public static void Away(float seconds)
        {
            Pause(true);
            Time.Pass(seconds);
            Pause(false);
        }

        public static void Quit() => Engine.Broadcast(true, false);

        public static void Reset(string prefsFolder = null)
        {
            Engine.Reset();
            Application.SetPersistentDataPath(prefsFolder);
            PlayerPrefs.Reload();
            Debug.Lines.Clear();
            // The clock last: the stand-ins' hooks end the start that ran on it.
            EngineHooks.FireReset();
            Time.Reset();
        }
    }
}
