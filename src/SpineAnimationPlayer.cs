/*
 * Plays a list of Spine animations on a SkeletonGraphic one after another. OnEnable restarts the
 * list at the first entry, and each Complete event from the animation state starts the next entry.
 * Spine also raises Complete at the end of every loop, so a looping entry hands over after one
 * pass. Only the last entry keeps looping.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine;
using Spine.Unity;

[System.Serializable]
public class SpineAnimationSet
{
    public string AnimationName;
    public bool isLoop;

    public SpineAnimationSet(string name, bool isLoop)
    {
        this.AnimationName = name;
        this.isLoop = isLoop;
    }
}

[RequireComponent(typeof(SkeletonGraphic))]
public class SpineAnimationPlayer : MonoBehaviour
{
    protected SkeletonGraphic animationController;

    [SerializeField]
    protected List<SpineAnimationSet> animationFlow = new List<SpineAnimationSet>();

    protected int step;

    private void Awake()
    {
        animationController = GetComponent<SkeletonGraphic>();
        // The handler is subscribed once in Awake, so it stays attached across disable and enable.
        animationController.AnimationState.Complete += AnimationStateCompleted;
    }

    private void OnEnable()
    {
        step = 0;
        Play();
    }

    protected virtual void AnimationStateCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        Play();
    }

    protected virtual void Play()
    {
        if (step < animationFlow.Count)
        {
            SpineAnimationSet s = animationFlow[step];
            animationController.AnimationState.SetAnimation(0, s.AnimationName, s.isLoop);

            // Once step is past the last entry, later Complete events do nothing.
            step++;
        }
    }
}
