// Stand-in for the Unity engine's API: UnityEngine.TextAsset (a text or binary file loaded by Resources).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        internal TextAsset(byte[] bytes) { data = bytes; }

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
