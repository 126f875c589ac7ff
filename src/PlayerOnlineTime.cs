using UnityEngine;

/// <summary>
/// Counts the time the player stays online toward the next online-time gift
/// (DataLoader.onlineTimeGiftList[giftIndex]), starting from what the server counted (REWARD).
/// </summary>
public class PlayerOnlineTime
{
    public int giftIndex;
    /// <summary>
    /// Milliseconds counted toward the gift at giftIndex.
    /// </summary>
    public int onlineTime;

    private float lastUpdateTime;

    public PlayerOnlineTime(REWARD reward)
    {
        giftIndex = reward.online_gift_index;
        onlineTime = reward.online_time;
        lastUpdateTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Adds the time since the last update; it stops counting once every gift is given.
    /// </summary>
    public void Update()
    {
        float now = Time.realtimeSinceStartup;
        if (giftIndex < DataLoader.onlineTimeGiftList.Count)
        {
            onlineTime += Mathf.RoundToInt((now - lastUpdateTime) * 1000f);
        }
        lastUpdateTime = now;
    }

    /// <summary>
    /// True when the gift at giftIndex has been earned and not claimed.
    /// </summary>
    public bool HaveOnlineTimeGift()
    {
        return giftIndex < DataLoader.onlineTimeGiftList.Count
            && onlineTime >= DataLoader.onlineTimeGiftList[giftIndex].online_time;
    }

    /// <summary>
    /// After a claim: counting starts again from zero toward the next gift, in REWARD as well.
    /// </summary>
    public void ContinueCount(REWARD reward)
    {
        giftIndex++;
        onlineTime = 0;
        lastUpdateTime = Time.realtimeSinceStartup;
        reward.online_gift_index = giftIndex;
        reward.online_time = 0;
    }
}
