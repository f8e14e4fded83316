/// <summary>
/// The data files give the other shapes by number; None is a stage or stroke without a shape.
/// </summary>
public enum GestureShape
{
    None = 0
}
