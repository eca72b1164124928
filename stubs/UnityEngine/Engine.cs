// Stand-in for Unity's player loop: the live objects, messages by reflection, coroutines, Invoke, deferred destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Messages
        {
            internal MethodInfo awake, onEnable, onDisable, start, update, lateUpdate, onDestroy, pause, quit;
        }

        private sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float at, rate;
        }

        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Invocation> s_Invokes = new List<Invocation>();
        private static readonly List<(Object obj, float at)> s_Doomed = new List<(Object, float)>();
        private static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static string s_PendingScene;
        internal static bool s_Loading;
        private static int s_Frame;

        internal static void Step(float dt)
        {
            s_Frame++;
            Time.Advance(dt);
            Input.BeginFrame();
            EngineHooks.FireEarlyUpdate();
            MonoBehaviour[] all = s_Behaviours.ToArray();
            foreach (MonoBehaviour b in all)
            {
                if (!b.m_Started && Live(b))
                {
                    b.m_Started = true;
                    Send(b, b.m_Messages.start);
                }
            }
            foreach (MonoBehaviour b in all)
            {
                if (b.m_Started && Live(b))
                {
                    Send(b, b.m_Messages.update);
                }
            }
            RunCoroutines(false);
            RunInvokes();
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (b.m_Started && Live(b))
                {
                    Send(b, b.m_Messages.lateUpdate);
                }
            }
            EngineHooks.FireLateTick();
            RunCoroutines(true);
            var due = new List<Object>();
            for (int i = s_Doomed.Count - 1; i >= 0; i--)
            {
                if (s_Doomed[i].at <= Time.time)
                {
                    due.Add(s_Doomed[i].obj);
                    s_Doomed.RemoveAt(i);
                }
            }
            for (int i = due.Count - 1; i >= 0; i--)
            {
                DestroyNow(due[i]);
            }
            if (s_PendingScene != null)
            {
                string scene = s_PendingScene;
                s_PendingScene = null;
                LoadScene(scene);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Objects.RemoveAll(g => g.m_Destroyed);
        }

        private static bool Live(MonoBehaviour b) => !b.m_Destroyed && b.isActiveAndEnabled;

        private static Messages Of(Type t)
        {
            if (!s_Messages.TryGetValue(t, out Messages m))
            {
                var none = Type.EmptyTypes;
                s_Messages[t] = m = new Messages
                {
                    awake = Find(t, "Awake", none),
                    onEnable = Find(t, "OnEnable", none),
                    onDisable = Find(t, "OnDisable", none),
                    start = Find(t, "Start", none),
                    update = Find(t, "Update", none),
                    lateUpdate = Find(t, "LateUpdate", none),
                    onDestroy = Find(t, "OnDestroy", none),
                    pause = Find(t, "OnApplicationPause", new[] { typeof(bool) }),
                    quit = Find(t, "OnApplicationQuit", none)
                };
            }
            return m;
        }

        private static MethodInfo Find(Type t, string name, Type[] args)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Any, null, args, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Any))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        internal static bool Call(MonoBehaviour b, string name, object value)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null)
            {
                return false;
            }
            Send(b, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static void Send(MonoBehaviour b, MethodInfo m, object[] args = null)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                if (m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                {
                    StartCoroutine(b, routine, null);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Added(Component c)
        {
            if (c is not MonoBehaviour b)
            {
                SceneStandIn.Prepare(c);
                return;
            }
            b.m_Messages = Of(b.GetType());
            s_Behaviours.Add(b);
            SceneStandIn.Prepare(b);
            int depth = SceneStandIn.Suspend();
            Sync(b);
            SceneStandIn.Resume(depth);
        }

        internal static void Register(MonoBehaviour b)
        {
            b.m_Messages = Of(b.GetType());
            s_Behaviours.Add(b);
        }

        // Brings Awake/OnEnable/OnDisable up to date with the object's active state and the enabled flag.
        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_Messages == null || b.m_Dying || b.m_Destroyed)
            {
                return;
            }
            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                Send(b, b.m_Messages.awake);
                active = !b.m_Destroyed && !b.m_Dying && b.m_GameObject.activeInHierarchy;
            }
            bool on = active && b.enabled;
            if (on != b.m_OnEnabled)
            {
                b.m_OnEnabled = on;
                Send(b, on ? b.m_Messages.onEnable : b.m_Messages.onDisable);
            }
        }

        internal static void ActiveChanged(GameObject g)
        {
            Array.ForEach(g.GetComponentsInChildren<Animator>(true), a => a.Enter());
            foreach (MonoBehaviour b in g.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Sync(b);
                if (!b.m_GameObject.activeInHierarchy)
                {
                    StopCoroutines(b, c => true);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                return null;
            }
            if (!b.m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{b.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = b, m_Root = routine, m_Name = name };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Resume(co);
            return co;
        }

        private static void Resume(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Done)
                {
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    co.m_Done = co.m_Stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = top.Current;
                co.m_Frame = s_Frame;
                co.m_Until = co.m_Wait is WaitForSeconds w ? Time.time + w.m_Seconds : 0f;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done || (co.m_Wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                bool ready = co.m_Wait switch
                {
                    WaitForEndOfFrame => true,
                    WaitForSeconds => co.m_Frame < s_Frame && Time.time >= co.m_Until,
                    Coroutine other => co.m_Frame < s_Frame && other.m_Done,
                    _ => co.m_Frame < s_Frame
                };
                if (ready)
                {
                    Resume(co);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutines(MonoBehaviour b, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, b) && match(co))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void Schedule(MonoBehaviour b, string name, float time, float rate) =>
            s_Invokes.Add(new Invocation { owner = b, name = name, at = Time.time + time, rate = rate });

        internal static void Cancel(MonoBehaviour b, string name) =>
            s_Invokes.RemoveAll(i => ReferenceEquals(i.owner, b) && (name == null || i.name == name));

        internal static bool IsInvoking(MonoBehaviour b, string name) => s_Invokes.Exists(i => ReferenceEquals(i.owner, b) && i.name == name);

        private static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.owner.m_Destroyed)
                {
                    s_Invokes.Remove(i);
                }
                else if (i.at <= Time.time && s_Invokes.Contains(i))
                {
                    if (i.rate > 0f)
                    {
                        i.at += i.rate;
                    }
                    else
                    {
                        s_Invokes.Remove(i);
                    }
                    // A method that cannot be found is skipped silently in this stub, whereas
                    // Unity logs an error that the invoked method couldn't be called.
                    Call(i.owner, i.name, null);
                }
            }
        }

        internal static void Doom(Object obj, float t)
        {
            if (obj is not null)
            {
                s_Doomed.Add((obj, Time.time + t));
            }
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform is ignored silently in this stub; Unity refuses it as well,
            // but logs an error telling the caller to destroy the GameObject instead.
            if (obj is null || obj.m_Destroyed || obj.m_Dying || obj is Transform)
            {
                return;
            }
            obj.m_Dying = true;
            if (obj is GameObject g)
            {
                MonoBehaviour[] all = g.GetComponentsInChildren<MonoBehaviour>(true);
                foreach (MonoBehaviour b in all)
                {
                    Quiet(b);
                }
                foreach (MonoBehaviour b in all)
                {
                    Kill(b);
                }
                foreach (Transform t in g.GetComponentsInChildren<Transform>(true))
                {
                    foreach (Component c in t.m_GameObject.m_Components)
                    {
                        c.m_Destroyed = true;
                    }
                    t.m_GameObject.m_Destroyed = true;
                }
                g.m_Transform.m_Parent?.m_Children.Remove(g.m_Transform);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Quiet(b);
                    Kill(b);
                }
                c.m_GameObject.m_Components.Remove(c);
            }
            obj.m_Destroyed = true;
        }

        private static void Quiet(MonoBehaviour b)
        {
            b.m_Dying = true;
            if (b.m_OnEnabled)
            {
                b.m_OnEnabled = false;
                Send(b, b.m_Messages.onDisable);
            }
        }

        private static void Kill(MonoBehaviour b)
        {
            if (b.m_Destroyed)
            {
                return;
            }
            StopCoroutines(b, c => true);
            Cancel(b, null);
            if (b.m_Awoken)
            {
                Send(b, b.m_Messages.onDestroy);
            }
            b.m_Destroyed = true;
        }

        internal static void Broadcast(bool quit, bool paused)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
            {
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy)
                {
                    Send(b, quit ? b.m_Messages.quit : b.m_Messages.pause, quit ? null : new object[] { paused });
                }
            }
        }

        internal static void RequestScene(string name) => s_PendingScene = name;

        internal static void LoadScene(string name)
        {
            // In this stub the root objects are destroyed before the scene name is looked up, so
            // an unknown name leaves nothing loaded, whereas Unity logs the error and keeps the
            // current scene.
            foreach (GameObject g in s_Objects.ToArray())
            {
                if (!g.m_Destroyed && g.m_Transform.m_Parent is null && !g.m_KeepOnLoad)
                {
                    DestroyNow(g);
                }
            }
            if (s_Scenes.TryGetValue(name, out Action build))
            {
                s_Loading = true;
                build();
                s_Loading = false;
            }
            else
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings.");
            }
        }

        internal static void Reset()
        {
            foreach (GameObject g in s_Objects)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Doomed.Clear();
            s_PendingScene = null;
            s_Frame = 0;
            SceneStandIn.Reset();
        }
    }
}
