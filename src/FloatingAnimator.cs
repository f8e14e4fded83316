using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Floats its object from one point to another, slowing down as it arrives, then raises onFinished.
/// </summary>
public class FloatingAnimator : MonoBehaviour
{
    [SerializeField]
    private float duration = 1f;

    [SerializeField]
    private UnityEvent onFinished;

    private Vector3 from;
    private Vector3 to;
    private float progress = 1;

    public void Set(Vector3 from, Vector3 to)
    {
        this.from = from;
        this.to = to;
        transform.position = from;
    }

    public void Play()
    {
        progress = 0;
    }

    void Update()
    {
        if (progress >= 1)
        {
            return;
        }

        progress += Time.deltaTime / duration;
        float t = Mathf.Min(progress, 1);
        // Ease out: fast at first, gently settling on the target.
        transform.position = Vector3.Lerp(from, to, 1 - (1 - t) * (1 - t));

        if (progress >= 1 && onFinished != null)
        {
            onFinished.Invoke();
        }
    }
}
