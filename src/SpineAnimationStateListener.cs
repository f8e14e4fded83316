/*
 * Forwards Spine animation start and end events to Inspector-configured UnityEvents, matched by
 * animation name. Awake caches the AnimationState of the assigned SkeletonAnimation. OnEnable and
 * OnDisable add and remove the handlers, doing nothing when no state was cached. Each handler
 * looks up the current entry on the event's track and invokes every pair whose name matches, so
 * pairs sharing a name all fire.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.Events;

public class SpineAnimationStateListener : MonoBehaviour {
    [SerializeField]
    private SkeletonAnimation sa;

    [SerializeField]
    private AnimationStateNameEventPair[] list;

    [System.Serializable]
    private class AnimationStateNameEventPair
    {
        public string animationStateName;
        public UnityEvent OnStart;
        public UnityEvent OnEnd;
    }

    Spine.AnimationState state;

    void Awake()
    {
        if(sa != null)
        {
            // The state is read only once here, so a SkeletonAnimation assigned after Awake is
            // never hooked.
            state = sa.state;
        }
    }

    void OnEnable()
    {
        if(state == null)
        {
            return;
        }
        state.Start += AnimationStateOnStart;
        state.End += AnimationStateOEnd;
    }
    
    void OnDisable()
    {
        if (state == null)
        {
            return;
        }
        state.Start -= AnimationStateOnStart;
        state.End -= AnimationStateOEnd;
    }

    void AnimationStateOnStart (Spine.AnimationState state, int trackIndex)
    {
        foreach(AnimationStateNameEventPair pair in list)
        {
            Spine.TrackEntry te = state.GetCurrent(trackIndex);
            // An empty track means no pair fires for this event.
            if(te == null)
            {
                continue;
            }
            if(pair.animationStateName != te.animation.name)
            {
                continue;
            }
            pair.OnStart.Invoke();
        }
    }

    void AnimationStateOEnd(Spine.AnimationState state, int trackIndex)
    {
        foreach (AnimationStateNameEventPair pair in list)
        {
            Spine.TrackEntry te = state.GetCurrent(trackIndex);
            if (te == null)
            {
                continue;
            }
            if (pair.animationStateName != te.animation.name)
            {
                continue;
            }
            pair.OnEnd.Invoke();
        }
    }	
}
