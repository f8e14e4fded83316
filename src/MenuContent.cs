/// <summary>
/// A tab's value indexes MenuController's button, animation and style arrays; Hiden is no tab.
/// </summary>
public enum MenuContent
{
    Hiden = -1,
    Skill = 0,
    Shop = 1
}
