/*
 * Shows progress as an Image fill amount, which Unity clamps to 0–1, together with a label
 * supplied by the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
    [SerializeField]
    protected Image imageProgress;

    [SerializeField]
    protected TMPro.TextMeshProUGUI textProgress;

    public virtual void UpdateProgress(float progress, string display)
    {
        imageProgress.fillAmount = progress;
        textProgress.text = display;
    }
}
