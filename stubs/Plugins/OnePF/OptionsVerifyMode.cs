// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): how purchases are verified.
namespace OnePF
{
    public enum OptionsVerifyMode
    {
        VERIFY_EVERYTHING = 0,
        VERIFY_ONLY_KNOWN = 2
    }
}
