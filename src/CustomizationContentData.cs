/*
 * Holds the fields of one customization entry. The write-only string setters EffectType and
 * CurrencyType parse their value, ignoring case, into Effect and PriceCurrency. A name that is not
 * an enum member is logged and falls back to AllDamage or Gem, so loading continues instead of
 * throwing.
 */
using CalviNor;
using UnityEngine;

public class CustomizationContentData
{
    public string Mark { get; set; }
    public int HeroId { get; set; }
    public bool LongDistanceVersion { get; set; }
    public string PathEffectName { get; set; }
    public string ExplosionName { get; set; }
    public int SaveCode { get; set; }
    public string Name { get; set; }
    public string Catergory { get; set; }
    public string WeaponSystem { get; set; }
    public bool Default { get; set; }
    public string Icon { get; set; }
    public int Order { get; set; }
    public bool LimitedTime { get; set; }
    public int SetID { get; set; }

    public string EffectType
    {
        set
        {
            try
            {
                // A null value throws ArgumentNullException, which derives from ArgumentException,
                // so null also falls back to AllDamage.
                Effect = (GameProperty)System.Enum.Parse(typeof(GameProperty), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of GameProperty");
                Effect = GameProperty.AllDamage;
            }
        }
    }

    public GameProperty Effect { get; private set; }

    public float EffectValue { get; set; }

    public string EffectDescription { get; set; }

    public long Cost { get; set; }

    public string CurrencyType
    {
        set
        {
            try
            {
                // As with EffectType, "gem" or "GEM" both parse to Currency.Gem, and unknown or
                // null values fall back to Gem.
                PriceCurrency = (Currency)System.Enum.Parse(typeof(Currency), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of Currency");
                PriceCurrency = Currency.Gem;
            }
        }
    }

    public Currency PriceCurrency { get; private set; }

    public string SetAnimationInPreview { get; set; }

    public bool NewSign { get; set; }
    public bool Purchasable { get; set; }
}
