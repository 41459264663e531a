// Stand-in for UnityEngine.LayerMask: Unity's built-in layers plus the project's named layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Unity's built-in layers 0-7, then the project's user layers from 8 on, in order.
        static readonly string[] s_Names = BuildNames();

        int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask m;
            m.m_Mask = intVal;
            return m;
        }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++)
            {
                if (s_Names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= s_Names.Length || s_Names[layer] == null)
            {
                return "";
            }
            return s_Names[layer];
        }

        /// <summary>
        /// Names come from this fixed table in this stub, whereas Unity reads them from the
        /// project's Tags and Layers settings.
        /// </summary>
        static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            string[] user = { "GUI", "Map", "Ground", "Tank", "Robot", "Defence", "Flag", "Forest", "Spawn", "Collider", "RayCastOnly", "Chip", "LeaderboardItem", "A", "B" };
            for (int i = 0; i < user.Length; i++)
            {
                names[8 + i] = user[i];
            }
            return names;
        }
    }
}
