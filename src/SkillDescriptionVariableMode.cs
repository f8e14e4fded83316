/// <summary>
/// Matched against a skill's DescriptionVariable number; 0 is a description without variables.
/// </summary>
public enum SkillDescriptionVariableMode
{
    Peroid = 1,
    SinglePower = 2
}
