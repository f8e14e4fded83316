/*
 * Links Spine animation events to UnityEvents by name: eventNames[i] fires eventActions[i]. If a
 * name is listed more than once, every matching index fires. The handler is attached in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonAnimation))]
public class SpineEventTools : MonoBehaviour
{

    [SerializeField]
    private List<string> eventNames;
    [SerializeField]
    private List<UnityEngine.Events.UnityEvent> eventActions;

    protected SkeletonAnimation spineAnimation;

    // Use this for initialization
    void Start()
    {
        spineAnimation = this.gameObject.GetComponent<SkeletonAnimation>();
        if (spineAnimation != null)
        {
            spineAnimation.state.Event += HandleEvent;
        }
    }

    public void HandleEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {

        // If the two lists differ in length, no event fires at all, which keeps names and actions
        // paired by index.
        if (eventNames.Count == eventActions.Count)
        {
            for (int i = 0; i < eventNames.Count; i++)
            {
                if (e.Data.Name == eventNames[i])
                {
                    eventActions[i].Invoke();
                }
            }
        }
    }
}
