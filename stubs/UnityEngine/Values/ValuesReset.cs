// Stand-in plumbing: returns the input, screen and settings stand-ins to their start state when the host resets the engine.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ValuesReset
    {
        [ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.Reset += () =>
            {
                Input.Reset();
                Screen.SetResolution(1080, 1920, true);
                Application.targetFrameRate = -1;
                Application.s_Offline = false;
                QualitySettings.Level = 2;
            };
        }
    }
}
