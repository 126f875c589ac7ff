// Stand-in for the ad network (a service) behind the game's AdsController: the kinds of ad it serves.
namespace AdNetwork
{
    public enum AdFormat
    {
        Interstitial,
        RewardedVideo
    }
}
