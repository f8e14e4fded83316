/// <summary>
/// Four directions in this order: Right is 0, Down 3.
/// </summary>
public enum IndicatorDirection
{
    Right,
    Left,
    Up,
    Down
}
