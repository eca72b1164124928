// Stand-in plumbing for the engine's frame loop: the points where other stand-ins join each frame and the reset.
using System;

namespace UnityEngine
{
    internal static class EngineHooks
    {
        internal static event Action EarlyUpdate;
        internal static event Action LateTick;
        internal static event Action Reset;

        internal static void FireEarlyUpdate() => Fire(EarlyUpdate);

        internal static void FireLateTick() => Fire(LateTick);

        internal static void FireReset() => Fire(Reset);

        private static void Fire(Action hooks)
        {
            if (hooks == null)
            {
                return;
            }
            foreach (Action hook in hooks.GetInvocationList())
            {
                try
                {
                    hook();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
