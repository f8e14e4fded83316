/*
 * Moves the object around centerPoint on a circle of Radius. It goes round RotateFrequency times
 * for each rise and fall of its height, which swings between 0 and Height. The phase restarts at
 * zero on every enable.
 */
using UnityEngine;

public class CircleAnimator : AnimatingUpdater
{
    protected float count;

    public float Radius = 0.6f;
    public float Height = 0.7f;
    public int RotateFrequency = 3;
    public float Speed = 1f;
    public Vector3 centerPoint = Vector3.zero;

    protected override void OnEnable()
    {
        base.OnEnable();
        count = 0f;
    }

    protected override void UpdateProgress(float deltaTime)
    {
        count = count + (deltaTime * Speed);
        // (sin + 1) * 0.5 maps the sine from -1..1 to 0..1, so the height stays between 0 and
        // Height.
        float height = ((Mathf.Sin(count) + 1f) * Height) * 0.5f;
        transform.localPosition = centerPoint + new Vector3(Mathf.Cos(count * RotateFrequency) * Radius, height, Mathf.Sin(count * RotateFrequency) * Radius);
    }
}
