/// <summary>
/// The kinds of VideoReward; FlurryType prints the member's name, e.g. "Shop_Type: ".
/// </summary>
public enum VideoRewardType
{
    Fairy,
    Shop,
    ActiveSkill,
    OfflineGold,
    RemoveVideo
}
