/*
 * Plays a pop effect: after Play resets progress, the object scales from size back down to 1 over
 * duration seconds.
 */
using UnityEngine;

public class ScalingAnimator : AnimatingUpdater
{
    [SerializeField]
    protected float duration = 0.4f;

    [SerializeField]
    protected float size = 1.1f;

    /// <summary>
    /// Starting above duration keeps the animator idle until Play is called.
    /// </summary>
    private float progress = 999;

    public void Play()
    {
        progress = 0;
    }

    protected override void UpdateProgress(float deltaTime)
    {
        if (progress < duration)
        {
            progress += deltaTime;
            // With duration 0.4 and size 1.1, a progress of 0.2 gives a scale of 1.05. Lerp clamps
            // t, so the last frame lands exactly on 1.
            transform.localScale = Vector3.one * Mathf.Lerp(size, 1, progress / duration);
        }
    }
}
