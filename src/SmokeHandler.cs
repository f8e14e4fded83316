/*
 * Plays a one-shot "die_smoke" Spine animation on request and hides it again when the animation
 * completes. Start subscribes to completion before hiding the object. Play reactivates the object
 * and sets the animation on track 0 without looping.
 */
using UnityEngine;
using Spine.Unity;

public class SmokeHandler : SceneInstance<SmokeHandler>
{
    [SerializeField]
    private SkeletonAnimation animationHandler;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        animationHandler.state.Complete += OnAnimationCompleted;
        animationHandler.gameObject.SetActive(false);
    }

    public void Play()
    {
        if (!animationHandler.gameObject.activeSelf)
            animationHandler.gameObject.SetActive(true);
        animationHandler.state.SetAnimation(0, "die_smoke", false);
    }

    private void OnAnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        animationHandler.gameObject.SetActive(false);
    }
}
