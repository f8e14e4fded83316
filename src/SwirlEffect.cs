/*
 * Moves the object along an outward spiral around centerPoint over duration seconds, ending
 * targetDistance away at an angle set from targetAngle. Play fixes the total rotation and resets
 * progress. UpdateProgress, driven by AnimatingUpdater, advances that progress each frame and then
 * snaps the object to the end point. OnSwirlComplete is static, so it fires when any instance
 * completes.
 */
using CalviNor;
using UnityEngine;

public class SwirlEffect : AnimatingUpdater
{   
    [SerializeField]
    protected float targetDistance = 10;
    
    [SerializeField]
    protected float targetAngle;
    
    [SerializeField]
    protected float duration = 1;

    [SerializeField]
    protected int atLeastLoop;

    [SerializeField]
    protected Vector3 centerPoint = Vector3.zero;

    public static MethodVoid OnSwirlComplete;

    // Current State Variables
    protected bool isPlaying;
    private bool hasPlayed;

    protected float count;
    protected float rotationProgress;
    protected float enlargeProgress;
    protected float totalRotationAngle;

    public void Play(float angle, float distance, float duration, int loop, Vector3 center)
    {
        centerPoint = center;

        Play(angle, distance, duration, loop);
    }

    public void Play(float angle, float distance, float duration, int loop)
    {
        targetAngle = angle;
        targetDistance = distance;
        this.duration = duration;
        atLeastLoop = loop;

        Play();
    }

    public void Play()
    {
        // The rotation adds full loops, the target angle and a quarter turn: loop 2 and angle 0
        // give 4π + π/2 ≈ 14.14 radians.
        totalRotationAngle = atLeastLoop * Mathf.PI * 2 + Calculation.AngleToRadians(targetAngle) + Mathf.PI / 2;
        count = 0;
        isPlaying = true;
        hasPlayed = true;
    }

    protected override void UpdateProgress(float deltaTime)
    {
        if (isPlaying)
        {
            // count can pass 1 on the last step here, so the following frame places the object
            // exactly at the end position.
            if (count <= 1)
            {
                count += deltaTime / duration;
                rotationProgress = count * totalRotationAngle;
                enlargeProgress = count * targetDistance;

                transform.position = centerPoint +
                    new Vector3(Mathf.Cos(rotationProgress), Mathf.Sin(rotationProgress), 0) * enlargeProgress;
            }
            else
            {
                transform.position = centerPoint +
                    new Vector3(Mathf.Cos(totalRotationAngle), Mathf.Sin(totalRotationAngle), 0) * targetDistance;
                isPlaying = false;

                // hasPlayed limits the callback to once per Play call.
                if (hasPlayed)
                {
                    if (OnSwirlComplete != null) OnSwirlComplete();
                    hasPlayed = false;
                }
            }
        }
    }
}
