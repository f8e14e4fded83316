/*
 * Holds the tuning and display data of one active skill, with integer constants for ten skill ids.
 * Besides the plain properties, the write-only AffectedType setter turns a text name into a
 * GameProperty, ignoring case, and stores it in AffectedProperty. An unknown name is logged and
 * falls back to GameProperty.RealTime.
 */
using CalviNor;
using UnityEngine;

public class ActiveSkillData
{
    /// <summary>
    /// Skill id constants, numbered 0 to 9 in declaration order.
    /// </summary>
    public const int BounceSlash = 0;
    public const int TapForAll = 1;
    public const int ForceWeakPoint = 2;
    public const int Allowance = 3;
    public const int SnatchAndRun = 4;
    public const int Energize = 5;
    public const int ReInforcements = 6;
    public const int Retribution = 7;
    public const int ShadowClone = 8;
    public const int Miracle = 9;
    
    public ActiveSkillData()
    {

    }

    public float CoolDownDuration { get; set; }

    public float Power { get; set; }

    public int Id { get; set; }

    public int DescriptionVariable { get; set; }

    public string Name { get; set; }
    public string Description { get; set; }
    public string Info { get; set; }
    public string UpgradeDescription { get; set; }
    public float InitValue { get; set; }

    public int VariableDisplayMultiplier { get; set; }

    public double InitCost { get; set; }

    public float CostModifier { get; set; }

    public float EffectPeroid { get; set; }

    public int UnLockLevel { get; set; }
    
    public bool IsHeroEffect { get; set; }

    public bool IsFollowRotation { get; set; }
    
    public string EffectName { get; set; }

    public string ExtraEffect { get; set; }

    public string EffectContainer { get; set; }

    public string HeroSkillName { get; set; }

    public float HitTime { get; set; }

    public string IconName { get; set; }

    public string MenuIcon { get; set; }

    public string MiniIcon { get; set; }

    /// <summary>
    /// This property is write-only, so callers read the parsed result through AffectedProperty. For
    /// example, "realtime" parses to GameProperty.RealTime because the parse ignores case.
    /// </summary>
    public string AffectedType
    {
        set
        {
            try
            {
                // A null, empty or unknown name throws ArgumentException and lands in the catch
                // below. ArgumentNullException derives from ArgumentException, so null is caught
                // too.
                AffectedProperty = (GameProperty)System.Enum.Parse(typeof(GameProperty), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of GameProperty");
                AffectedProperty = GameProperty.RealTime;
            }
        }
    }

    /// <summary>
    /// Only the AffectedType setter assigns this. Until that setter runs, it holds the default
    /// value of GameProperty.
    /// </summary>
    public GameProperty AffectedProperty { get; private set; }
}
