/*
 * Holds one daily reward's value and texts, and turns its affected-type name into a
 * DailyRewardEffectType.
 */
using UnityEngine;

public class DailyRewardData
{
	public DailyRewardData() {}
    public int Id { get; set; }
    public float Value { get; set; }
    public string ShortDesc { get; set; }
    public string Desc { get; set; }
    public string VariableFormat { get; set; }

	public string AffectedType
	{
		set
		{
            // Matching ignores case; an unknown name is logged and stored as
            // DailyRewardEffectType.None rather than throwing.
            try
            {
                this.DailyRewardEffect = (DailyRewardEffectType)System.Enum.Parse(typeof(DailyRewardEffectType), value, true);
		    }
		    catch (System.ArgumentException)
    		{
                Debug.Log(value + "is not member of DailyRewardEffectType");
                this.DailyRewardEffect = DailyRewardEffectType.None;
            }
		}
	}

    public DailyRewardEffectType DailyRewardEffect { get; private set; }
}
