// Stand-in for OnePF's OpenIAB init options and their enums; not the real library. Kept, not used.
using System.Collections.Generic;

namespace OnePF
{
    public enum OptionsVerifyMode { VERIFY_ONLY_KNOWN }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

    public class Options
    {
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
        public OptionsVerifyMode verifyMode;
        public SearchStrategy storeSearchStrategy;
        public bool checkInventory;
    }
}
