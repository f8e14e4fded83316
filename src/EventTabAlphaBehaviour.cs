using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dims the event tab's images while the tab can't be used.
/// </summary>
public class EventTabAlphaBehaviour : MonoBehaviour
{
    [SerializeField]
    private Graphic[] images;

    [SerializeField]
    private float disabledAlpha = 0.5f;

    public void EnableImages()
    {
        SetAlpha(1);
    }

    public void DisableImages()
    {
        SetAlpha(disabledAlpha);
    }

    private void SetAlpha(float alpha)
    {
        foreach (Graphic image in images)
        {
            Color color = image.color;
            color.a = alpha;
            image.color = color;
        }
    }
}
