/// <summary>
/// How a recognised shape is shown: the effect sprite and its rotation, the festive animator state
/// and the icon of the gesture info.
/// </summary>
public class PatternData
{
    public GestureShape ShapePattern { get; set; }

    public string CNYAnimator { get; set; }

    public string EffectImage { get; set; }

    public float RotateAngle { get; set; }

    public string UIImage { get; set; }
}
