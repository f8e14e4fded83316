/*
 * Holds one fairy effect's probability, texts, value and affected property, alongside named
 * integer constants 0 to 7.
 */
using UnityEngine;

public class FairyEffectData : ProbabilitySet
{
    public const int CoinRain = 0;
    public const int GemRain = 1;
    public const int SpecialSkill = 2;
    public const int SpecialSkillExtra = 3;
    public const int GambleRain = 4;
    public const int DPSUp = 5;
    public const int CoinRainContinue = 6;
    public const int Bonus = 7;
    
	public FairyEffectData() {}
    public int Id { get; set; }
    public float Probability { get; set; }
    /// <summary>
    /// Price is kept as text here, not as a number.
    /// </summary>
    public string Price { get; set; }
    public string Description { get; set; }
    public string IconName { get; set; }
    public string Name { get; set; }
    public string VariableFormat { get; set; }
    public float Value { get; set; }
    public int ExecuteEffectId { get; set; }

    public string AffectedType
    {
        set
        {
            // Matching ignores case; an unknown or null name is logged and becomes
            // GameProperty.RealTime.
            try
            {
                this.AffectedProperty = (GameProperty)System.Enum.Parse(typeof(GameProperty), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of GameProperty");
                this.AffectedProperty = GameProperty.RealTime;
            }
        }
    }

    public GameProperty AffectedProperty { get; private set; }
}
