/*
 * Gives the bar a trailing delay bar. The main bar jumps to each new value. The delay bar drains
 * toward it each frame at speed units of fill per second, and jumps up at once on a rise or at
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimatingBarHandler : BarHandler {
    [SerializeField] protected Image delayHpBar;

    protected float targetProgress;
    protected float currentProgress;
    [SerializeField] protected float speed = 1f;

    public override void UpdateContent(string nameKey, string hp, float progress) {
        if(progress > currentProgress || progress == 0) {
            currentProgress = progress;
            delayHpBar.fillAmount = progress;
        } else {
            // On a drop, the drain restarts from the last target. For example, mid-drain at 0.9
            // toward 0.8, a drop to 0.5 snaps the delay value to 0.8, then drains to 0.5.
            currentProgress = targetProgress;
        }

        base.UpdateContent(nameKey, hp, progress);
        targetProgress = progress;
    }

    private void Update() {
        if(currentProgress > targetProgress) {
            currentProgress = Mathf.Max(targetProgress, currentProgress - Time.deltaTime * speed);
            delayHpBar.fillAmount = currentProgress;
        }
    }
}
