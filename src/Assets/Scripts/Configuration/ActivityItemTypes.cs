// What an activity gives (Activity_Config): the pre-level items of the energy activity and the rewards.
public enum ActivityEnergyItemType
{
    /// <summary>
    /// Values follow declaration order, from 0, in both enums.
    /// </summary>
    ItemMove,
    ItemCol,
    ItemCross,
    ItemFive,
    ItemHeart,
}

public enum ActivityRewardType
{
    Gold,
    Lollipop,
    Rocket,
    FlyingSaucer,
    Heart,
}
