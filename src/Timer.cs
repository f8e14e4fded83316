/*
 * Counts a duration down on ticks from InGameTimer.OnCounterUpdate, reports each tick through
 * OnCounting and raises OnTimeIsUp with the timer's Id once time runs out. Starting and stopping
 * attach and detach Update from the shared tick event, so a stopped timer receives no ticks. Reset
 * and ReduceCountTime change the remaining time without touching the counting state.
 */
using System;
using UnityEngine;
using CalviNor;

public class Timer
{
    public event MethodInt OnTimeIsUp = null;
    public event MethodFloatFloat OnCounting = null;
    
    public int Id {get; private set;}
    
    protected float remainTime;
    
    protected float totalTime;
    
    protected bool isCounting;
    
    public bool IsCounting
    {
        get
        {
            return isCounting;
        }
        
        private set
        {
            // Subscribes only on a real change, so repeated StartTimer calls never attach Update
            // twice.
            if(isCounting != value)
            {
                if(value)
                {
                    InGameTimer.OnCounterUpdate += Update;
                }
                else
                {
                    InGameTimer.OnCounterUpdate -= Update;
                }
                
                isCounting = value;
            }
        }
    }
    
    public float RemainTime
    {
        get
        {
            return Mathf.Max(0, remainTime);
        }
    }
    
    public float Progress
    {
        get
        {
            // Goes from 1 at start to 0 when done.
            return RemainTime / totalTime;
        }
    }

    public Timer(int id, float duration)
    {
        Id = id;
        remainTime = duration;
        totalTime = duration;
    }
    
    public Timer(float duration)
    {
        // Timers built without an id report -1 to OnTimeIsUp.
        Id = -1;
        remainTime = duration;
        totalTime = duration;
    }

    public void ReduceCountTime(float time)
    {
        // Raises no event itself; while counting, the next tick finds non-positive time and fires
        // OnTimeIsUp.
        remainTime = Mathf.Max(0, remainTime - time);
    }
    
    public void Reset()
    {
        remainTime = totalTime;
    }

    public void Reset(float newDuration)
    {
        remainTime = newDuration;
        totalTime = newDuration;
    }
    
    /// <summary>
    /// Sets remainTime to 0 and stops before raising OnTimeIsUp, so a handler may restart the timer.
    /// </summary>
    protected virtual void Update(float deltaTime)
    {
        if(IsCounting)
        {
            // remainTime may go below zero here; OnCounting receives it clamped to 0.
            remainTime -= deltaTime;
            
            if(OnCounting != null)
            {
                OnCounting(Mathf.Max(0, remainTime), totalTime);
            }
            
            if(remainTime <= 0)
            {
                remainTime = 0;
                StopTimerAndExecuteCallback();
            }
        }
    }
    
    public void StartTimer()
    {
        IsCounting = true;
    }
    
    public void StopTimer()
    {
        IsCounting = false;
    }

    public void StopTimerAndExecuteCallback()
    {
        StopTimer();
        
        if(OnTimeIsUp != null)
        {
            OnTimeIsUp(Id);
        }
    }
    
    public void ClearEvent()
    {
        // Drops all handlers but leaves the tick subscription as it is.
        OnTimeIsUp = null;
        OnCounting = null;
    }
}
