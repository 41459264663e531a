// Stand-in for UnityEngine.GUI (immediate-mode GUI): draws by recording into GUIRecorder.
namespace UnityEngine
{
    public class GUI
    {
        public static void Label(Rect position, string text)
        {
            GUIRecorder.Label(text);
        }
    }
}
