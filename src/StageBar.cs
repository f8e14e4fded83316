/*
 * Shows stage progress: sets the localized "txt_world" text with the given value and fills the bar
 * image to the progress fraction.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class StageBar : MonoBehaviour
{
    [SerializeField]
    private Image bar;
    [SerializeField]
    private Localize description;

    public void UpdateContent(string hp, float progress)
    {
        description.Set("txt_world", hp);
        bar.fillAmount = progress;
    }
}
