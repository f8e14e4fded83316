/*
 * Plays the animations in animationArray in order on track 0 of a SkeletonAnimation. Each pass
 * waits delayStart before starting, durationBetweenAnimation after each animation and
 * endTimeOffset at the end. With isLoop set, the pass repeats. Playback starts only from Start,
 * and only when playOnStart is set. AddAnimation appends a name to the list, and GetAnimation
 * returns every animation name in the skeleton data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonAnimation))]
public class SpinePlayer : MonoBehaviour
{
    [SerializeField]
    private List<string> animationArray = new List<string>();
    [SerializeField]
    private bool playOnStart = true;
    [SerializeField]
    private bool isLoop;
    [SerializeField]
    private float delayStart;
    [SerializeField]
    private float durationBetweenAnimation;
    [SerializeField]
    private float endTimeOffset;

    private SkeletonAnimation sAnimation;
    /// <summary>
    /// The component is fetched on first use, so GetAnimation works even before Start has run.
    /// </summary>
    private SkeletonAnimation SAnimation
    {
        get
        {
            if (sAnimation == null)
            {
                sAnimation = GetComponent<SkeletonAnimation>();
            }
            return sAnimation;
        }
        set
        {
            sAnimation = value;
        }
    }

    void Start()
    {
        if (playOnStart)
        {
            StartCoroutine(Play());
        }
    }

    private IEnumerator Play()
    {
        do
        {
            yield return new WaitForSeconds(delayStart);
            for (int i = 0; i < animationArray.Count; i++)
            {
                string aName = animationArray[i];
                SAnimation.state.SetAnimation(0, aName, false);
                // Waiting for the clip's own duration, then the gap, spaces the animations: a 1.2
                // s clip with a 0.3 s gap starts the next one after 1.5 s.
                yield return new WaitForSeconds(SAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(aName).Duration);
                yield return new WaitForSeconds(durationBetweenAnimation);
            }
            yield return new WaitForSeconds(endTimeOffset);
        } while (isLoop);
    }

    public void AddAnimation(string s)
    {
        animationArray.Add(s);
    }

    public string[] GetAnimation()
    {
        Spine.Animation[] arr = SAnimation.skeletonDataAsset.GetSkeletonData(true).Animations.ToArray();
        string[] sArr = new string[arr.Length];
        for (int i = 0; i < sArr.Length; i++)
        {
            sArr[i] = arr[i].Name;
        }
        return sArr;
    }
}
