/*
 * Holds the current bonuses granted by owned artifacts as floats that other code reads.
 * UpdateArtifactEffect is the one method that changes them. It maps an artifact's Id either to a
 * named modifier or to a per-skill or per-stage table keyed by AffectedId. It also stores each
 * owned artifact's damage side effect in artifactEffectDic, then recomputes AllDamageModifier and
 * copies it into GameSave. The DPS modifier scales every stored side effect, and Refresh reapplies
 * it and re-sums the totals.
 */
using System.Collections.Generic;

public class ArtifactDynamicData
{
    private float allDamageModifier;

    /// <summary>
    /// These tables hold the value for the AffectedId of artifacts 18–27 (cooldown), 28–31
    /// (duration) and 37–44 (skip stage). A key that is absent reads as 0 through the getters
    /// below.
    /// </summary>
    private Dictionary<int, float> activeSkillCoolDownModifiers = new Dictionary<int, float>();
    private Dictionary<int, float> activeSkillDurationModifiers = new Dictionary<int, float>();
    private Dictionary<int, float> SkipStageModifiers = new Dictionary<int, float>();
    /// <summary>
    /// Holds one ArtifactEffect per owned artifact Id, and only while that artifact's level is
    /// above zero. Their DamageEffect values are summed into AllDamageModifier.
    /// </summary>
    private Dictionary<int, ArtifactEffect> artifactEffectDic = new Dictionary<int, ArtifactEffect>();

    public ArtifactDynamicData()
    {

    }

    public float MonsterGoldModifier { get; private set; }
    public float TreasureGoldModifier { get; private set; }
    public float TreasureChanceModifier { get; private set; }
    public float BonusGoldChanceModifier { get; private set; }
    public float BossGoldModifier { get; private set; }
    public float UpgradeCostModifier { get; private set; }

    public float GoldAfterPrestigeModifier { get; private set; }

    public float BossLifeModifier { get; private set; }
    public float BossTimeModifier { get; private set; }
    public float HeroDeathChanceModifier { get; private set; }
    public float ReviveTimeModifier { get; private set; }

    public float CriticalChanceModifier { get; private set; }
    public float CriticalDamageModifier { get; private set; }
    public float TapDamageModifier { get; private set; }
    public float HeroDamageModifier { get; private set; }
    public float DPSModifier { get; private set; }

    /// <summary>
    /// No artifact sets this directly; UpdateAllDamageModifier recomputes it from artifactEffectDic
    /// after every change.
    /// </summary>
    public float AllDamageModifier
    {
        get
        {
            return allDamageModifier;
        }

        private set
        {
            allDamageModifier = value;
        }
    }

    public float StageMonsterModifier { get; private set; }

    public float PrestigeRelicBonusModifier { get; private set; }

    public float GetActiveSkillCoolDownModifiers(int id)
    {
        if (activeSkillCoolDownModifiers.ContainsKey(id))
        {
            return activeSkillCoolDownModifiers[id];
        }
        return 0;
    }

    public float GetActiveSkillDurationModifiers(int id)
    {
        if (activeSkillDurationModifiers.ContainsKey(id))
        {
            return activeSkillDurationModifiers[id];
        }
        return 0;
    }

    public float WeakPointSpeedModifier { get; private set; }
    public float WeakPointAreaModifier { get; private set; }
    public float WeakPointDamageModifier { get; private set; }
    public float WeakPointFrequencyModifier { get; private set; }
    public float FairyFrequencyModifier { get; private set; }

    public float GetSkipStageModifiers(int id)
    {
        if (SkipStageModifiers.ContainsKey(id))
        {
            return SkipStageModifiers[id];
        }
        return 0;
    }

    /// <summary>
    /// A missing id yields a new all-zero effect that is not stored, so callers get a value without
    /// an entry being added.
    /// </summary>
    public ArtifactEffect GetArtifactEffect(int id)
    {
        if (artifactEffectDic.ContainsKey(id))
        {
            return artifactEffectDic[id];
        }
        return new ArtifactEffect(0, 0, 0);
    }

    /// <summary>
    /// Selling reuses the level-0 path: the artifact's modifier becomes 0 and its side-effect entry
    /// is removed.
    /// </summary>
    public void SellArtifact(ArtifactData data)
    {
        UpdateArtifactEffect(data, 0);
    }

    public void UpdateArtifactEffect(ArtifactData data, int level)
    {
        // Modifiers are replaced, not added. The value is InitValue times level, so InitValue 0.05
        // at level 4 gives 0.2. If the same artifact is updated twice, only the last level counts.
        var value = data.InitValue * level;
        switch (data.Id)
        {
            case 0:
              MonsterGoldModifier = value;
              break;
            case 1:
              TreasureGoldModifier = value;
              break;
            case 2:
              TreasureChanceModifier = value;
              break;
            case 3:
              BonusGoldChanceModifier = value;
              break;
            case 4:
              BossGoldModifier = value;
              break;
            case 5:
              UpgradeCostModifier = value;
              break;
            case 6:
              GoldAfterPrestigeModifier = value;
              break;
            case 7:
              BossLifeModifier = value;
              break;
            case 8:
              BossTimeModifier = value;
              break;
            case 9:
              HeroDeathChanceModifier = value;
              break;
            case 10:
              ReviveTimeModifier = value;
              break;
            case 11:
              CriticalChanceModifier = value;
              break;
            case 12:
              CriticalDamageModifier = value;
              break;
            case 13:
              TapDamageModifier = value;
              break;
            case 14:
              HeroDamageModifier = value;
              break;
            case 15:
              // The new DPS value is pushed into every stored side effect right away, because each
              // effect's damage is its side-effect value times 1 + DPSModifier.
              DPSModifier = value;
              UpdateArtifactEffectDic(1 + DPSModifier);
              break;
            case 16:
              StageMonsterModifier = value;
              break;
            case 17:
              PrestigeRelicBonusModifier = value;
              break;
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
              // Several artifact ids share this table. The entry is keyed by the skill the
              // artifact affects, not by the artifact id.
              activeSkillCoolDownModifiers[data.AffectedId] = value;
              break;
            case 28:
            case 29:
            case 30:
            case 31:
              activeSkillDurationModifiers[data.AffectedId] = value;
              break;
            case 32:
              WeakPointSpeedModifier = value;
              break;
            case 33:
              WeakPointAreaModifier = value;
              break;
            case 34:
              WeakPointDamageModifier = value;
              break;
            case 35:
              WeakPointFrequencyModifier = value;
              break;
            case 36:
              FairyFrequencyModifier = value;
              break;
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
              SkipStageModifiers[data.AffectedId] = value;
              break;
        }

        if (level != 0)
        {
            // The side effect grows linearly from level 1. With SideEffectValue 0.5,
            // SideEffectModifier 0.1 and level 4 it is 0.5 + 0.1 × 3 = 0.8; with DPSModifier 0.2
            // the damage part is 0.8 × 1.2 = 0.96.
            var sideeffectValue = data.SideEffectValue + data.SideEffectModifier * (level - 1);
            artifactEffectDic[data.Id] = new ArtifactEffect(value, sideeffectValue, sideeffectValue * (1+DPSModifier));
        }
        else if (artifactEffectDic.ContainsKey(data.Id))
        {
            // Level 0 means the artifact is no longer owned, so its side effect stops counting
            // toward AllDamageModifier.
            artifactEffectDic.Remove(data.Id);
        }

        // The total is re-summed after every update, so it and the value saved in GameSave match
        // the dictionary.
        UpdateAllDamageModifier();
    }

    /// <summary>
    /// Reapplies the current DPS factor to all stored effects and re-sums them, without changing
    /// any artifact level.
    /// </summary>
    public void Refresh()
    {
        UpdateArtifactEffectDic(1 + DPSModifier);
        UpdateAllDamageModifier();
    }

    private void UpdateAllDamageModifier()
    {
        AllDamageModifier = 0;
        foreach (var effect in artifactEffectDic.Values)
        {
            AllDamageModifier += effect.DamageEffect;
        }
        // The total is mirrored into GameSave so it can be read without this object.
        GameSave.TotalArtifactDamageModifier = AllDamageModifier;
    }

    private void UpdateArtifactEffectDic(float newModifier)
    {
        foreach (var id in artifactEffectDic.Keys)
        {
            artifactEffectDic[id].UpdateDamage(newModifier);
        }
    }
}
