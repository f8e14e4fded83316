/// <summary>
/// Kinds of daily reward effect; None, value 0, is the default.
/// </summary>
public enum DailyRewardEffectType
{
    None,
    Gem,
    Relic,
    StageMonster,
    TotalDPS
}
