/*
 * Accumulates cosmetic item bonuses into six modifiers, one for each GameProperty a customization
 * item can carry. ExecuteEffect adds an item's EffectValue to the matching total.
 * GetEffectModifier reads a total back either by property or by item category name, through
 * CatergoryPropertyDic.
 */
using System.Collections.Generic;
using UnityEngine;

public class CustomizationDynamicData
{

    /// <summary>
    /// Each cosmetic category maps to the one property it boosts. GetEffectModifier(string) uses
    /// this map, so "shield" returns TreasureGoldModifier through ChestGoldAmount.
    /// </summary>
    public static readonly Dictionary<string, GameProperty> CatergoryPropertyDic = new Dictionary<string, GameProperty>()
    {
        {"weapon" , GameProperty.AllDamage },
        {"headpiece" , GameProperty.BossGoldAmount },
        {"hairstyle" , GameProperty.CriticalDamage},
        {"shield" ,  GameProperty.ChestGoldAmount},
        {"outfit" , GameProperty.GoldAmount },
        {"effect" , GameProperty.TapDamage }
    };

    public CustomizationDynamicData()
    {

    }

    public float AllDamageModifier { get; protected set; }
    public float CriticalDamageModifier { get; protected set; }
    public float TapDamageModifier { get; protected set; }
    public float BossGoldModifier { get; protected set; }
    public float GoldDropAmountModifier { get; protected set; }
    public float TreasureGoldModifier { get; protected set; }

    /// <summary>
    /// Values stack: applying two TapDamage items with EffectValue 0.1 and 0.15 leaves
    /// TapDamageModifier at 0.25. Nothing here subtracts, so each item's effect counts as many
    /// times as this is called for it. Properties outside the six log a message and change nothing.
    /// </summary>
    public void ExecuteEffect(CustomizationContentData data)
    {
        switch (data.Effect)
        {
            case GameProperty.BossGoldAmount:
                BossGoldModifier += data.EffectValue;
                break;
            case GameProperty.CriticalDamage:
                CriticalDamageModifier += data.EffectValue;
                break;
            case GameProperty.ChestGoldAmount:
                TreasureGoldModifier += data.EffectValue;
                break;
            case GameProperty.AllDamage:
                AllDamageModifier += data.EffectValue;
                break;
            case GameProperty.GoldAmount:
                GoldDropAmountModifier += data.EffectValue;
                break;
            case GameProperty.TapDamage:
                TapDamageModifier += data.EffectValue;
                break;
            default:
                Debug.Log("No such effect.");
                break;
        }
    }

    public float GetEffectModifier(string catergory)
    {
        GameProperty key;
        // An unknown category name returns 0 rather than throwing.
        if (CatergoryPropertyDic.TryGetValue(catergory, out key))
        {
            return GetEffectModifier(key);
        }
        return 0;

    }

    public float GetEffectModifier(GameProperty type)
    {
        switch (type)
        {
            case GameProperty.BossGoldAmount:
              return BossGoldModifier;
            case GameProperty.CriticalDamage:
              return CriticalDamageModifier;
            case GameProperty.ChestGoldAmount:
              return TreasureGoldModifier;
            case GameProperty.AllDamage:
              return AllDamageModifier;
            case GameProperty.GoldAmount:
              return GoldDropAmountModifier;
            case GameProperty.TapDamage:
              return TapDamageModifier;
            // Properties that no customization item carries read as 0.
            default:
              return 0;
        }
    }

}
