// Stand-in for the OpenIAB plug-in (OnePF, in-app billing): the settings given to OpenIAB.init.
using System.Collections.Generic;

namespace OnePF
{
    public class Options
    {
        public OptionsVerifyMode verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;

        public SearchStrategy storeSearchStrategy = SearchStrategy.INSTALLER;

        /// <summary>Public keys by store name.</summary>
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }
}
