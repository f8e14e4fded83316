/*
 * Shows a gesture bonus icon with "+percent DPS" text. Both Reset overloads stop the animator,
 * hide the value text and collapse the bar before filling icon and text; OnBarOpened shows the
 * text again, and PlayAnimator re-enables the animator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor.UIAnimation;

public class GestureInfo : MonoBehaviour 
{
    [SerializeField] protected Image icon;

    [SerializeField] protected TextMeshProUGUI valueText;
    [SerializeField] protected UITweenPopupAnimation transitionAnimation;
    [SerializeField] protected Animator animator;

    [SerializeField] protected RectTransform bar;

    [SerializeField] protected GameObject tail;

    public void Reset(GestureShape shape)
    {
        this.animator.enabled = false;
        this.valueText.enabled = false;
        this.bar.sizeDelta = new Vector2(0, 0);

        PatternData pattern;

        // The text uses the shared GestureDPSModifier, not a per-pattern value; a shape missing
        // from the map leaves the previous icon and text.
        if (DataCenter.PatternDataMapDic.TryGetValue(shape, out pattern))
        {
            this.SetInfo(GestureDetector.Sprites.GetSpriteByName(pattern.UIImage), "+" + SystemExtensions.ToPercentage(DataCenter.Instance.GestureDPSModifier) + " DPS");
        }
    }

    public void Reset(string icon, float value)
    {
        this.animator.enabled = false;
        this.valueText.enabled = false;
        this.bar.sizeDelta = new Vector2(0, 0);

        this.SetInfo(GestureDetector.Sprites.GetSpriteByName(icon), "+" + SystemExtensions.ToPercentage(value) + " DPS");
    }

    public void SetInfo(Sprite icon, string sValue)
    {
        this.icon.sprite = icon;
        this.valueText.text = sValue;
    }

    public void OnBarOpened()
    {
        this.valueText.enabled = true;
    }

    public void PlayAnimator()
    {
        this.animator.enabled = true;
    }

    public void FadeIn()
    {
        this.transitionAnimation.FadeIn();
    }

    public void FadeOut()
    {
        this.transitionAnimation.FadeOut();
    }

    public void SetEffectActive(bool isActive)
    {
        // Tail and icon are mutually exclusive: an active effect hides the icon.
        this.tail.SetActive(isActive);
        this.icon.enabled = !isActive;
    }
}
