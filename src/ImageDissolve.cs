using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns an image from one colour to the other over a duration, then calls the callback once;
/// SwapColor makes the next Play go back.
/// </summary>
public class ImageDissolve : MonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Color fromColor = new Color(1, 1, 1, 0);

    [SerializeField]
    private Color toColor = Color.white;

    [SerializeField]
    private float duration = 0.3f;

    public MethodVoid callback;

    private float progress = 1;

    public void Play()
    {
        progress = 0;
        image.color = fromColor;
    }

    public void SwapColor()
    {
        Color color = fromColor;
        fromColor = toColor;
        toColor = color;
    }

    void Update()
    {
        if (progress >= 1)
        {
            return;
        }

        progress += Time.deltaTime / duration;
        image.color = Color.Lerp(fromColor, toColor, progress);

        if (progress >= 1)
        {
            // Cleared first: the callback may set a new one and play again.
            MethodVoid done = callback;
            callback = null;
            SystemExtensions.SafeInvoke(done);
        }
    }
}
