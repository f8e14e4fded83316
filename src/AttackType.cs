/// <summary>
/// Flags, so a critical weak-point hit carries both: WeakPoint | Critical.
/// </summary>
[System.Flags]
public enum AttackType
{
    Normal = 1,
    Critical = 2,
    WeakPoint = 4,
    Advance = 8,
    ActiveSkill = 16,
    Heroes = 32
}
