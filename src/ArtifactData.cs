/*
 * Describes one artifact as plain properties, filled one by one after the parameterless
 * constructor. Three write-only string properties turn text into enum values: each matches
 * case-insensitively, logs a name it cannot match and stores a fallback instead of throwing. The
 * results are read through AffectedProperty, Currency and Journey, plus the derived isGacheAble
 * flag.
 */
using UnityEngine;

public class ArtifactData : ProbabilitySet
{
	public ArtifactData() {}
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string VariableFormat { get; set; }
    public float InitValue { get; set; }

	public string AffectedType
	{
        set
        {
            // A misspelled or unknown name is logged and mapped to GameProperty.RealTime, so an
            // artifact always has an affected property once this setter has run.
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
    public int AffectedId { get; set; }
    public int MaxLv { get; set; }
    public float Probability { get; set; }
    public float SideEffectValue { get; set; }
    public float SideEffectModifier { get; set; }
    public float CostCoX { get; set; }
    public float CostCoY { get; set; }
    public string IconName { get; set; }
    public string SpinIconName { get; set; }
    public string Story { get; set; }
    public int Rarity { get; set; }

    public string CurrencyType
    {
        set
        {
            // ArgumentNullException derives from ArgumentException, so a null name also reaches
            // the fallback below instead of escaping.
            try
            {
                this.Currency = (Currency)System.Enum.Parse(typeof(Currency), value, true);
                // isGacheAble is true only when the currency parses to Key; every other currency,
                // and any unmatched name, leaves it false.
                this.isGacheAble = this.Currency == global::Currency.Key ? true : false;
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of Currency");
                this.Currency = global::Currency.NA;
                this.isGacheAble = false;
            }
        }
    }

    public Currency Currency { get; private set; }
    public bool isGacheAble { get; private set; }

    public string JourneyType
    {
        set
        {
            // Unmatched journey names fall back to GameSave.Journey.None.
            try
            {
                this.Journey = (GameSave.Journey)System.Enum.Parse(typeof(GameSave.Journey), value, true);
            }
            catch (System.ArgumentException)
            {
                Debug.Log(value + "is not member of Journey");
                this.Journey = GameSave.Journey.None;
            }
        }
    }

    public GameSave.Journey Journey { get; private set; }
    public int GiftLevel { get; set; }
    public int PurchaseOrder { get; set; }
}
