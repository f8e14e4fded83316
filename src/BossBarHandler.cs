/*
 * Adds a time-limit bar and text, set through UpdateTime independently of the name and health set
 * in UpdateContent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;

public class BossBarHandler : BarHandler {
    [SerializeField] protected Image timeBar;
    [SerializeField] protected TextMeshProUGUI timeText;

    public virtual void UpdateTime(string time, float progress) {
        timeText.text = time;
        timeBar.fillAmount = progress;
    }
}
