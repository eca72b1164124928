// Stand-in for UnityEngine's Input: the mouse button and keys, fed by the host one press at a time.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static class Input
    {
        private static readonly Queue<Vector3> Presses = new Queue<Vector3>();
        private static readonly List<KeyCode> PendingKeys = new List<KeyCode>();
        private static readonly List<KeyCode> KeysDown = new List<KeyCode>();
        private static bool _down;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && _down;

        public static bool GetKeyDown(KeyCode key) => KeysDown.Contains(key);

        internal static void HostPress(Vector3 screenPos) => Presses.Enqueue(screenPos);

        internal static void HostKey(KeyCode key) => PendingKeys.Add(key);

        // A press goes down for one frame and is released the next; queued presses follow one another.
        internal static void BeginFrame()
        {
            if (_down)
            {
                _down = false;
            }
            else if (Presses.Count > 0)
            {
                mousePosition = Presses.Dequeue();
                _down = true;
            }
            KeysDown.Clear();
            KeysDown.AddRange(PendingKeys);
            PendingKeys.Clear();
        }

        internal static void Reset()
        {
            Presses.Clear();
            PendingKeys.Clear();
            KeysDown.Clear();
            _down = false;
            mousePosition = Vector3.zero;
        }
    }
}
