// Stand-in for the ad network (a service) behind the game's AdsController. No ad is ever available: a load
// request fails unless a test's own call has said the network has an ad of that kind (SetFill).
using System.Collections.Generic;

namespace AdNetwork
{
    public static class AdNetworkService
    {
        private static readonly HashSet<AdFormat> filled = new HashSet<AdFormat>();

        /// <summary>Test hook: whether loads of this kind of ad succeed from now on (default: never).</summary>
        public static void SetFill(AdFormat format, bool hasAd)
        {
            lock (filled)
            {
                if (hasAd)
                {
                    filled.Add(format);
                }
                else
                {
                    filled.Remove(format);
                }
            }
        }

        public static bool HasFill(AdFormat format)
        {
            lock (filled)
            {
                return filled.Contains(format);
            }
        }

        /// <summary>Test hook: no ad of any kind again.</summary>
        public static void Reset()
        {
            lock (filled)
            {
                filled.Clear();
            }
        }
    }
}
