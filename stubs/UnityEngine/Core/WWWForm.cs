// Stand-in for the Unity engine's API: UnityEngine.WWWForm (nothing here sends a form, so its fields and files are dropped).
namespace UnityEngine
{
    public class WWWForm
    {
        public void AddField(string fieldName, string value)
        {
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
        }
    }
}
