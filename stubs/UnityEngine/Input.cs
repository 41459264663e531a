// Stand-in for UnityEngine.Input: keys, mouse and touches fed by EngineHost (the Launcher).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch
    {
        internal Vector2 pos;
        internal Vector2 delta;
        internal TouchPhase touchPhase;

        public Vector2 position { get { return pos; } }
        public TouchPhase phase { get { return touchPhase; } }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static Vector3 mouse;
        static bool mouseWanted, mouseHeld, mouseDown, mouseUp;
        static Vector2[] touchWanted = new Vector2[0];
        static Touch[] touchList = new Touch[0];

        /// <summary>
        /// In this stub GetKey is true only in the frame a press is taken from the queue, because
        /// held is rebuilt from that frame's presses, whereas in Unity it stays true for as long as
        /// the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }

        public static Vector3 mousePosition { get { return mouse; } }
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always read false, unlike Unity, which
        /// also reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        public static int touchCount { get { return touchList.Length; } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        internal static void Press(KeyCode key)
        {
            queued.Add(key);
        }

        internal static void SetMouse(Vector3 position, bool pressed)
        {
            mouse = position;
            mouseWanted = pressed;
        }

        internal static void SetTouches(Vector2[] positions)
        {
            touchWanted = positions ?? new Vector2[0];
        }

        // Keys pressed by the host are down for one frame and up the next.
        internal static void BeginFrame()
        {
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            down.Clear();
            down.UnionWith(queued);
            held.UnionWith(queued);
            queued.Clear();
            mouseDown = mouseWanted && !mouseHeld;
            mouseUp = !mouseWanted && mouseHeld;
            mouseHeld = mouseWanted;
            List<Touch> next = new List<Touch>();
            for (int i = 0; i < touchWanted.Length; i++)
            {
                Touch t = new Touch { pos = touchWanted[i], touchPhase = TouchPhase.Began };
                if (i < touchList.Length && touchList[i].touchPhase != TouchPhase.Ended && touchList[i].touchPhase != TouchPhase.Canceled)
                {
                    t.delta = t.pos - touchList[i].pos;
                    t.touchPhase = t.delta == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                next.Add(t);
            }
            for (int i = touchWanted.Length; i < touchList.Length; i++)
                if (touchList[i].touchPhase != TouchPhase.Ended)
                    next.Add(new Touch { pos = touchList[i].pos, touchPhase = TouchPhase.Ended });
            touchList = next.ToArray();
        }

        internal static void Reset()
        {
            queued.Clear();
            down.Clear();
            held.Clear();
            up.Clear();
            mouse = Vector3.zero;
            mouseWanted = mouseHeld = mouseDown = mouseUp = false;
            touchWanted = new Vector2[0];
            touchList = new Touch[0];
        }
    }
}
