/*
 * Sets a UI image's fill amount to a progress value between 0 and 1.
 */
using CalviNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FriendRewardProgress : MonoBehaviour
{
    [SerializeField]
    private Image bar;

    public void UpdateContent(float progress)
    {
        bar.fillAmount = progress;
    }
}
