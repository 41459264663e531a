// Stand-in for UnityEngine.Material: shader and named properties kept as values (no drawing).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        internal bool isInstance;

        public Shader shader;
        /// <summary>
        /// This stub starts renderQueue at 2000 whatever the shader, while in Unity it follows the
        /// shader's queue until it is set.
        /// </summary>
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
            m_Offsets = new Dictionary<string, Vector2>(source.m_Offsets);
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        /// <summary>
        /// Any property name is stored in this stub, whereas Unity keeps only the properties that
        /// the material's shader declares.
        /// </summary>
        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return m_Colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return m_Textures.TryGetValue(propertyName, out t) ? t : null;
        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_Offsets[propertyName] = offset;
        }

        public Vector2 GetTextureOffset(string propertyName)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
        }
    }
}
