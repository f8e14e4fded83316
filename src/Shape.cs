/// <summary>
/// A drawing pattern: the corner points of a shape in a 0..1 box with y up, in drawing order.
/// </summary>
public class Shape
{
    public GestureShape ShapePattern { get; set; }

    public int PointCount { get; set; }

    public float[][] Points { get; set; }
}
