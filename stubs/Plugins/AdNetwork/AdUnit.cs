// Stand-in for the ad network (a service) behind the game's AdsController: one ad placement. Load succeeds only
// when AdNetworkService has been told there is an ad of its kind; showing a loaded ad plays it at once (a rewarded
// video grants its reward, then closes). Callbacks run on the caller's thread.
using System;

namespace AdNetwork
{
    public class AdUnit
    {
        public AdUnit(AdFormat format)
        {
            Format = format;
        }

        public event Action<string> OnAdFailedToLoad;
        public event Action OnAdRewarded;
        public event Action OnAdClosed;

        public AdFormat Format { get; private set; }

        public bool IsLoaded { get; private set; }

        public void Load()
        {
            if (AdNetworkService.HasFill(Format))
            {
                IsLoaded = true;
            }
            else
            {
                IsLoaded = false;
                if (OnAdFailedToLoad != null)
                {
                    OnAdFailedToLoad("No fill");
                }
            }
        }

        public void Show()
        {
            if (!IsLoaded)
            {
                return;
            }
            IsLoaded = false;
            if (Format == AdFormat.RewardedVideo && OnAdRewarded != null)
            {
                OnAdRewarded();
            }
            if (OnAdClosed != null)
            {
                OnAdClosed();
            }
        }
    }
}
