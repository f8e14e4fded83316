/// <summary>
/// The reward a video ad pays once watched: its type, the id of the fairy, shop item or skill it is
/// for, and a description for the analytics log.
/// </summary>
public class VideoReward
{
    public VideoReward(VideoRewardType rewardType, int id, string description)
    {
        RewardType = rewardType;
        Id = id;
        Description = description;
    }

    public VideoRewardType RewardType { get; private set; }

    public int Id { get; private set; }

    public string Description { get; private set; }

    /// <summary>
    /// The analytics parameter name for this reward's type, e.g. "Fairy_Type: ".
    /// </summary>
    public string FlurryType
    {
        get { return RewardType + "_Type: "; }
    }
}
