// Stand-in for UnityEngine.TextAsset: a text or binary asset.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string name, byte[] data)
        {
            this.name = name;
            this.data = data ?? new byte[0];
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        /// <summary>
        /// Returns the stored array itself, so writing to it changes text; Unity returns a new copy
        /// on each read.
        /// </summary>
        public byte[] bytes
        {
            get { return data; }
        }

        public override string ToString()
        {
            return text;
        }
    }
}
