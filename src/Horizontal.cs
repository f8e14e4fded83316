/// <summary>
/// Three horizontal places: Left is 0, Center 1, Right 2.
/// </summary>
public enum Horizontal
{
    Left,
    Center,
    Right
}
