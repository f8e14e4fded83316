/*
 * Pairs a callback with the time, in seconds after SequenceAction.Play, at which it runs.
 */
using UnityEngine;

public class TimeAction
{
    public TimeActionDelegate Callback;
    public float Time;

    public TimeAction(TimeActionDelegate callback, float time)
    {
        Callback = callback;
        Time = time;
    }
}
