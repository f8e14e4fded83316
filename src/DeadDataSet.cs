/// <summary>
/// What a hero's death changes: the tap damage, gold and critical damage modifiers at that moment,
/// or their differences from the current values.
/// </summary>
public class DeadDataSet
{
    public DeadDataSet(double tapDamage, float goldModifier, float criticalDamageModifier)
    {
        TapDamage = tapDamage;
        GoldModifier = goldModifier;
        CriticalDamageModifier = criticalDamageModifier;
    }

    public double TapDamage { get; private set; }

    public float GoldModifier { get; private set; }

    public float CriticalDamageModifier { get; private set; }
}
