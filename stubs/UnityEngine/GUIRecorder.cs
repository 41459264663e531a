// Non-Unity: what the OnGUI pass drew (labels, "[button]"s), for the Launcher's screen, and button presses from it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIRecorder
    {
        static List<string> s_Lines = new List<string>();
        static readonly List<string> s_Pressed = new List<string>();

        // What the last OnGUI pass drew, in order (complete once the frame has run).
        public static List<string> Lines
        {
            get { return s_Lines; }
        }

        // Called by the engine before each frame's OnGUI pass.
        public static void BeginFrame()
        {
            s_Lines = new List<string>();
        }

        // The next Button(text) drawn returns true, once.
        public static void PressButton(string text)
        {
            s_Pressed.Add(text);
        }

        internal static void Label(string text)
        {
            s_Lines.Add(text);
        }

        internal static bool Button(string text)
        {
            s_Lines.Add("[" + text + "]");
            return s_Pressed.Remove(text);
        }
    }
}
