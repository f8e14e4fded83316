/// <summary>
/// Normal enemies drop two or three coins, the others ten; Boss starts a timer.
/// </summary>
public enum EnemyType
{
    Normal,
    ChestMonster,
    Boss,
    LastbossPhase1
}
