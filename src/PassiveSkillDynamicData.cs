/*
 * Accumulates passive skill bonuses from heroes into totals that other code reads.
 * ExecutePassiveEffect adds a value to the modifier chosen by the skill's TypeId. Type 0 is
 * tracked per hero; the others apply globally.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveSkillDynamicData
{
    //Key is heroid
    private Dictionary<int, float> heroDamageModifiers = new Dictionary<int, float>();

    public PassiveSkillDynamicData()
    {

    }

    /// <summary>
    /// Combines a hero's own bonus with the global all-damage bonus. Hero 3 with 0.5 and
    /// AllDamageModifier 0.2 gives 0.7, while a hero with no entry gets 0.2.
    /// </summary>
    public float HeroDamageModifiers(int id)
    {
        if (heroDamageModifiers.ContainsKey(id))
        {
            return heroDamageModifiers[id] + AllDamageModifier;
        }

        return AllDamageModifier;
    }

    public float AllDamageModifier { get; private set; }

    public float CriticalChanceModifier { get; private set; }

    public float CriticalDamageModifier { get; private set; }

    public float TapDamageOfDPSModifier { get; private set; }

    public float TapDamageModifier { get; private set; }

    public float AllDamageOnBossModifier { get; private set; }

    public float WeakPointDamageModifier { get; private set; }

    public float GoldDropAmountModifier { get; private set; }

    public float TreasureGoldModifier { get; private set; }

    /// <summary>
    /// Values only add, so repeated calls for the same skill stack. A TypeId outside 0–9 is
    /// ignored.
    /// </summary>
    public void ExecutePassiveEffect(PassiveSkillTypeData data, int heroId, float value)
    {
        switch (data.TypeId)
        {
            case 0:
                // The entry is created at 0 so the += below works for a hero's first type-0 skill.
                if (!heroDamageModifiers.ContainsKey(heroId))
                {
                    heroDamageModifiers[heroId] = 0;
                }
                heroDamageModifiers[heroId] += value;
                break;
            case 1:
                AllDamageModifier += value;
                break;
            case 2:
                CriticalDamageModifier += value;
                break;
            case 3:
                CriticalChanceModifier += value;
                break;
            case 4:
                TapDamageOfDPSModifier += value;
                break;
            case 5:
                TapDamageModifier += value;
                break;
            case 6:
                GoldDropAmountModifier += value;
                break;
            case 7:
                TreasureGoldModifier += value;
                break;
            case 8:
                AllDamageOnBossModifier += value;
                break;
            case 9:
                WeakPointDamageModifier += value;
                break;
        }

    }
}
