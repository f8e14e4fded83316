/// <summary>
/// The data files name these in their AffectedType and EffectType fields.
/// </summary>
public enum GameProperty
{
    RealTime,
    TapDamage,
    HeroDamage,
    HeroesDamage,
    AllDamage,
    TotalDPS,
    DamageOnBoss,
    WeakPoint,
    WeakPointDamage,
    CriticalDamage,
    CriticalChance,
    GoldAmount,
    BossGoldAmount,
    ChestGoldAmount,
    ChestChance,
    ActiveSkill,
    StageMonster,
    BossLife,
    UpgradeCost,
    SkipStage
}
