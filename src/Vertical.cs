/// <summary>
/// Three vertical positions, Top, Center and Buttom, valued 0, 1 and 2.
/// </summary>
public enum Vertical
{
    Top,
    Center,
    Buttom
}
