/// <summary>
/// Matched against a skill's DescriptionVariable number, which counts the text's format values:
/// 0 is a description without variables, 1 the power alone, 2 the power and the period.
/// </summary>
public enum SkillDescriptionVariableMode
{
    Peroid = 2,
    SinglePower = 1
}
