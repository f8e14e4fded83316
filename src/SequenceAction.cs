/*
 * Runs each TimeAction at its time, counted from the Play call. Play sorts the actions, and the
 * coroutine waits only the gap since the previous one. Times 2, 0.5 and 1 therefore fire after
 * 0.5, 1 and 2 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SequenceAction : MonoBehaviour
{
    public void Play(params TimeAction[] actions)
    {
        // The array passed in is sorted in place.
        Array.Sort(actions, (TimeAction a, TimeAction b) =>
        {
            return a.Time.CompareTo(b.Time); ;
        });
        StartCoroutine(Execute(actions));
    }

    IEnumerator Execute(params TimeAction[] actions)
    {
        float countTime = 0;
        for (int i = 0; i < actions.Length; i++)
        {
            yield return new WaitForSeconds(actions[i].Time - countTime);
            countTime = actions[i].Time;
            actions[i].Callback();
        }
    }
}
