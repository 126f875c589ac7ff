// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): the Android store names.
namespace OnePF
{
    public class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play";
    }
}
