// The rewarded-video cool-downs that M_GameData keeps ("RewardAdsCDTime" + (int)type).
public enum AdsCDType
{
    /// <summary>
    /// The int value is part of the saved key, so keep this order.
    /// </summary>
    Ads_AddHeart,
    Ads_PreGift,
}
