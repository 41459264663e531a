// Non-Unity: what the OnGUI pass drew (labels, "[button]"s), for the Launcher's screen, and button presses from it.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUIRecorder
    {
        static List<string> s_Lines = new List<string>();
        static List<string> s_Pressed = new List<string>();
        static List<string> s_Pressing = new List<string>();

        // What the last OnGUI pass drew, in order (complete once the frame has run).
        public static List<string> Lines
        {
            get { return s_Lines; }
        }

        // Called by the engine before each frame's OnGUI pass.
        public static void BeginFrame()
        {
            s_Lines = new List<string>();
            s_Pressing = s_Pressed;
            s_Pressed = new List<string>();
        }

        // A button the last pass drew: drawn in the next pass, it returns true, once; false (and
        // nothing pressed) for a button not shown.
        public static bool PressButton(string text)
        {
            if (!s_Lines.Contains("[" + text + "]")) return false;
            s_Pressed.Add(text);
            return true;
        }

        internal static void Label(string text)
        {
            s_Lines.Add(text);
        }

        internal static bool Button(string text)
        {
            s_Lines.Add("[" + text + "]");
            return s_Pressing.Remove(text);
        }
    }
}
