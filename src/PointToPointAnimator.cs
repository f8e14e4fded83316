using CalviNor;
using UnityEngine;

/// <summary>
/// Moves its object from one point to another over a duration, then calls back. The callback stays
/// set for later plays.
/// </summary>
public class PointToPointAnimator : MonoBehaviour
{
    public enum PathType
    {
        RandomCurve,
    }

    private MethodVoid callback;
    private Vector3 from;
    private Vector3 to;
    private Vector3 control;
    private float duration;
    private float progress;
    private bool isPlaying;

    public void SetCallback(MethodVoid callback)
    {
        this.callback = callback;
    }

    public void Play(Vector3 from, Vector3 to, float duration, PathType type = PathType.RandomCurve)
    {
        this.from = from;
        this.to = to;
        this.duration = duration;
        // RandomCurve bends through a point up to half the distance to either side of the middle.
        Vector3 side = new Vector3(from.y - to.y, to.x - from.x, 0);
        control = (from + to) * 0.5f + side * Random.Range(-0.5f, 0.5f);
        progress = 0;
        isPlaying = true;
        transform.position = from;
    }

    void Update()
    {
        if (!isPlaying)
        {
            return;
        }

        progress += Time.deltaTime / duration;
        float t = Mathf.Min(progress, 1);
        // Quadratic Bezier from "from" through the control point's pull to "to".
        transform.position = Vector3.Lerp(Vector3.Lerp(from, control, t), Vector3.Lerp(control, to, t), t);

        if (progress >= 1)
        {
            isPlaying = false;
            SystemExtensions.SafeInvoke(callback);
        }
    }
}
