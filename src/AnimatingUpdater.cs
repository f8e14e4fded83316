using UnityEngine;

/// <summary>
/// Base of the frame-driven animations: each frame hands the frame's time to UpdateProgress.
/// </summary>
public abstract class AnimatingUpdater : MonoBehaviour
{
    protected virtual void OnEnable()
    {
    }

    void Update()
    {
        UpdateProgress(Time.deltaTime);
    }

    protected abstract void UpdateProgress(float deltaTime);
}
