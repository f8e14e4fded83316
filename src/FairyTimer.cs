using UnityEngine;
using UnityEngine.UI;
using TMPro;

using CalviNor.UIAnimation;

/// <summary>
/// Shows a fairy timer panel: SetTimer fills icon, value and time texts, OnCounting refreshes only
/// the time text from the remaining seconds, and OnTimeIsUp fades the panel out through the
/// cross-fade animation.
/// </summary>
public class FairyTimer : MonoBehaviour {

	[SerializeField] protected Image icon;

    [SerializeField] protected TextMeshProUGUI valueText;
    [SerializeField] protected TextMeshProUGUI timeText;

    [SerializeField] protected UITweenFadeCrossAnimation transitionAnimation;

    public void OnCounting(float remainTime, float totalTime)
    {
        this.timeText.text = SystemExtensions.ToTimeFormat(remainTime);
    }

    /// <summary>
    /// The timer id is ignored, so any expiring timer wired here fades this panel.
    /// </summary>
    public void OnTimeIsUp(int timerId)
    {
        FadeOut();
    }

    public void SetTimer(Sprite icon, string sValue, string sTime)
    {
        this.icon.sprite = icon;

        this.valueText.text = sValue;
        this.timeText.text = sTime;
    }

    public void FadeIn()
    {
        transitionAnimation.FadeIn();
    }

    public void FadeOut()
    {
        transitionAnimation.FadeOut();
    }
}
