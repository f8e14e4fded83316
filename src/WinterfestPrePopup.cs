/*
 * Counts down to the saved Winterfest calendar start date. When the countdown finishes, OpenEvent
 * chooses and shows the calendar popup through the main UI controller and then closes this popup.
 */
using CalviNor;
using System;
using UnityEngine;

public class WinterfestPrePopup : SimplePopup
{
    [SerializeField]
    private CountDownTMPro timerText;

    private DateTime targetDate;

    protected override void InitPopup()
    {
        base.InitPopup();

        // ParseDateTime writes targetDate through its out argument, so its return value is not
        // needed. A string that fails to parse leaves targetDate at DateTime.MinValue.
        ParseDateTime(GameSave.WinterfestCalendarStartDate);

        timerText.FormatType = "countdownSimple";
        timerText.SetCountDown(targetDate, OpenEvent, "0d 00:00:00");
        timerText.Play();
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Back closes the popup the same way as Close.
    /// </summary>
    public override void BackAction()
    {
        base.Close();
    }

    private DateTime ParseDateTime(string dateTime)
    {
        if (DateTime.TryParse(dateTime, out targetDate))
        {
            return targetDate;
        }
        return targetDate;
    }

    private void OpenEvent()
    {
        SceneInstance<MainUIController>.Instance.ChooseCalendarPopup();
        SceneInstance<MainUIController>.Instance.ShowCalendarPopup();

        Close();
    }
}
