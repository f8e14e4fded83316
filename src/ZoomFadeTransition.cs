using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Zooms and fades, swapping the sprite partway through via animation events.
/// </summary>
public class ZoomFadeTransition : MonoBehaviour
{
    [SerializeField]
    private Image targeImage;

    [SerializeField]
    private Animator transitionAnimator;

    private Sprite replaceImage;

    public void PlayTransition(Sprite sprite)
    {
        replaceImage = sprite;
        transitionAnimator.enabled = true;
        transitionAnimator.Play("ZoomFade");
    }

    /// <summary>
    /// AnimationEvent
    /// </summary>
    public void ImageChange()
    {
        // Keeps the current sprite when no replacement was given.
        if(replaceImage != null)
        {
            targeImage.sprite = replaceImage;
        }
    }

    /// <summary>
    /// AnimationEvent
    /// </summary>
    public void End()
    {
        // Disabling the animator freezes the final pose; PlayTransition turns it back on.
        transitionAnimator.enabled = false;
    }
}
