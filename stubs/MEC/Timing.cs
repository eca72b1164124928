// Stand-in for More Effective Coroutines: IEnumerator<float> coroutines run once a frame; a yielded float is the game time to resume at.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC
{
    public struct CoroutineHandle
    {
        internal int id;
    }

    public static class Timing
    {
        private sealed class Routine
        {
            internal int id;
            internal IEnumerator<float> body;
            internal float resumeAt;
            internal bool paused;
        }

        private static readonly List<Routine> routines = new List<Routine>();
        private static int lastId;

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            EngineHooks.LateTick += Update;
            EngineHooks.Reset += routines.Clear;
        }

        // Pass the result to yield return: the coroutine resumes once that much game time has gone by.
        public static float WaitForSeconds(float waitTime) => Time.time + waitTime;

        // Runs the coroutine up to its first yield now, then once a frame from the next one.
        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            var r = new Routine { id = ++lastId, body = coroutine };
            if (Step(r))
            {
                routines.Add(r);
            }
            return new CoroutineHandle { id = r.id };
        }

        public static CoroutineHandle CallDelayed(float delay, Action action) => RunCoroutine(Delayed(delay, action));

        public static int KillCoroutines(CoroutineHandle handle) => routines.RemoveAll(r => r.id == handle.id);

        public static int PauseCoroutines(CoroutineHandle handle) => Mark(handle, true);

        public static int ResumeCoroutines(CoroutineHandle handle) => Mark(handle, false);

        private static int Mark(CoroutineHandle handle, bool paused)
        {
            Routine r = routines.Find(x => x.id == handle.id);
            if (r != null)
            {
                r.paused = paused;
            }
            return r == null ? 0 : 1;
        }

        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        private static void Update()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!r.paused && Time.time >= r.resumeAt && routines.Contains(r) && !Step(r))
                {
                    routines.Remove(r);
                }
            }
        }

        // Moves the coroutine on; false once it has ended or thrown.
        private static bool Step(Routine r)
        {
            try
            {
                if (!r.body.MoveNext())
                {
                    return false;
                }
                r.resumeAt = r.body.Current;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }
    }
}
