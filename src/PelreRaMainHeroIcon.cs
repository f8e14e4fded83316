/*
 * Drives a hero icon's countdown and scan indicators. ShowCountdown targets the coming local
 * midnight, and ShowScanNow targets the midnight that began today. Both pass that target and the
 * localized scan-now text to the CountDownUIText and then play it. Awake stores the live icon in
 * the static Instance so other code can reach it and its button.
 */
using CalviNor;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pelrera hero icon; counts down to local midnight for the next scan.
/// </summary>
public class PelreRaMainHeroIcon : MonoBehaviour
{
    public static PelreRaMainHeroIcon Instance;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Image scanBackground;

    [SerializeField]
    private Text scanNowText;

    [SerializeField]
    private Button masterButton;

    [SerializeField]
    private CountDownUIText uitext;

    private DateTime countdownEnd;

    private void Awake()
    {
        Instance = this;
    }

    public Button MasterButton
    {
        get
        {
            return masterButton;
        }
    }

    public void ShowCountdown()
    {
        // Uses tomorrow's local 00:00, so at 22:15 on the 3rd the target is 00:00 on the 4th,
        // 1h45m away.
        countdownEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(1);
        uitext.SetCountDown(countdownEnd, null, Localization.Get("txt_pelrera_scan_now"));
        uitext.Play();
    }

    public void ShowScanNow()
    {
        // AddDays(0) keeps today's 00:00, which is never later than now, unlike the next midnight
        // used by ShowCountdown.
        countdownEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).AddDays(0);
        uitext.SetCountDown(countdownEnd, null, Localization.Get("txt_pelrera_scan_now"));
        uitext.Play();
    }


    public void EnableScanNow()
    {
        scanBackground.enabled = true;
        scanNowText.enabled = true;
    }

    public void DisableLockImage()
    {
        lockImage.enabled = false;
    }
}
