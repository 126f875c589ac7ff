// Stand-in for the Unity engine's API: UnityEngine.TextAsset (a text or binary file loaded by Resources).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? string.Empty); }

        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return (byte[])data.Clone(); } }

        /// <summary>The bytes read as UTF-8 (a byte order mark is skipped).</summary>
        public string text
        {
            get
            {
                using (StreamReader r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                    return r.ReadToEnd();
            }
        }

        public override string ToString() { return text; }
    }
}
