/*
 * Extends ProgressBar with a tick shown at full progress, and plays its animator only when
 * progress first reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskProgressBar : ProgressBar
{
    [SerializeField]
    protected Image tick;

    [SerializeField]
    protected Animator animator;

    protected float lastProgress;

    public override void UpdateProgress(float progress, string display)
    {
        base.UpdateProgress(progress, display);
        if (progress >= 1)
        {
            tick.enabled = true;
            // lastProgress starts at 0, so a first update already at 1 still enables the animator.
            animator.enabled = lastProgress < 1;
        }
        else
        {
            tick.enabled = false;
        }

        lastProgress = progress;
    }
}
