// Stand-in for UnityEngine.GUILayout (auto-layout immediate-mode GUI): draws by recording into GUIRecorder.
namespace UnityEngine
{
    /// <summary>
    /// Label and Button ignore their options here, while Unity uses them to size the control.
    /// Button returns true for a press queued through GUIRecorder.PressButton, not for a click.
    /// </summary>
    public class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUIRecorder.Label(text);
        }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUIRecorder.Button(text);
        }

        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width);
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height);
        }

        // Layout groups only place controls; nothing is recorded for them.
        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }
    }

    public sealed class GUILayoutOption
    {
        internal enum Type
        {
            fixedWidth,
            fixedHeight
        }

        internal readonly Type type;
        internal readonly float value;

        internal GUILayoutOption(Type type, float value)
        {
            this.type = type;
            this.value = value;
        }
    }
}
