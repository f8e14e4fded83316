/*
 * Shows a name, a health text and a fill bar, all set together by UpdateContent; nameKey goes to
 * the localizer, and progress is the fill amount.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;

public class BarHandler : MonoBehaviour {
    [SerializeField] protected Image bar;
    [SerializeField] protected TextMeshProUGUI description;
    [SerializeField] protected Localize monsterName;

    public virtual void UpdateContent(string nameKey, string hp, float progress) {
        monsterName.Key = nameKey;
        description.text = hp;
        bar.fillAmount = progress;
    }
}
