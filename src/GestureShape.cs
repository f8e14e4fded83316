/// <summary>
/// The shapes a stroke can match, as the pattern data names them; None is a stage or stroke without a shape.
/// </summary>
public enum GestureShape
{
    None = 0,
    V,
    Lightning,
    Triangle,
    Square
}
