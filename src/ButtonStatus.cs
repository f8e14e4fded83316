/// <summary>
/// Four button states; Normal is the enum's default value, 0.
/// </summary>
public enum ButtonStatus
{
    Normal,
    Active,
    Deactive,
    Locked
}
