/// <summary>
/// The player's reward record (times in seconds): account creation, last spin, last Sunday gift,
/// whether the first-purchase gift was claimed, and the online-time gifts: the index of the next
/// one and the online time counted toward it (milliseconds).
/// </summary>
public class REWARD
{
    public int created_time { get; set; }
    public int last_spin { get; set; }
    public int last_claim_sunday_gift { get; set; }
    public bool is_claim_first_purchase_gift { get; set; }
    public int online_gift_index { get; set; }
    public int online_time { get; set; }
}
