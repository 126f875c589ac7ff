// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): how the store is chosen.
namespace OnePF
{
    public enum SearchStrategy
    {
        INSTALLER = 0,
        INSTALLER_THEN_BEST_FIT = 2
    }
}
