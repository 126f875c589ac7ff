using UnityEngine;

/// <summary>
/// Pictures of the reward kinds shown in mails and mission results. EXP cards have one list per
/// soldier class, indexed by ExpCard size.
/// </summary>
public class RewardSpriteList : MonoBehaviour
{
    public Sprite gold;
    public Sprite silver;
    public Sprite explosive;
    public Sprite flashbang;
    public Sprite smoke;

    public Sprite[] medicExpCard;
    public Sprite[] sniperExpCard;
    public Sprite[] tankExpCard;
    public Sprite[] commandoExpCard;

    /// <summary>
    /// The EXP card arguments are only read for RewardType.EXP_CARD.
    /// </summary>
    public Sprite GetRewardSprite(RewardType rewardType, ExpCard expCard, SoldierClass soldierClass)
    {
        switch (rewardType)
        {
            case RewardType.GOLD:
                return gold;
            case RewardType.SILVER:
                return silver;
            case RewardType.EXPLOSIVE:
                return explosive;
            case RewardType.FLASHBANG:
                return flashbang;
            case RewardType.SMOKE:
                return smoke;
            case RewardType.EXP_CARD:
                return GetEXPCard(GetEXPCardList(soldierClass), expCard);
            default:
                return null;
        }
    }

    /// <summary>
    /// A card of the given size for a class picked at random, used where the reward does not say
    /// which class the card is for.
    /// </summary>
    public Sprite GetRandomEXPCard(ExpCard expCard)
    {
        Sprite[][] lists = new Sprite[][] { medicExpCard, sniperExpCard, tankExpCard, commandoExpCard };
        return GetEXPCard(lists[Random.Range(0, lists.Length)], expCard);
    }

    private Sprite[] GetEXPCardList(SoldierClass soldierClass)
    {
        switch (soldierClass)
        {
            case SoldierClass.MEDIC:
                return medicExpCard;
            case SoldierClass.SNIPER:
                return sniperExpCard;
            case SoldierClass.TANK:
                return tankExpCard;
            case SoldierClass.COMMANDO:
                return commandoExpCard;
            default:
                return null;
        }
    }

    private Sprite GetEXPCard(Sprite[] list, ExpCard expCard)
    {
        int index = (int)expCard;
        if (list == null || index < 0 || index >= list.Length)
        {
            return null;
        }
        return list[index];
    }
}
