// Stand-in for UnityEngine.Gizmos: editor scene-view drawing; nothing is drawn outside the editor.
namespace UnityEngine
{
    public sealed class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawIcon(Vector3 center, string name)
        {
        }
    }
}
