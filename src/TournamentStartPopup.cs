using CalviNor;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using FuelSDKIntegration.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tournament the player can join ("eventData"), with the time left until it ends. Join closes
/// the popup and enters the tournament; too late, the closed notice shows instead, and without the
/// service the no-internet one. The nickname and prestige popups lead back here.
/// </summary>
public class TournamentStartPopup : SimplePopup
{
    [SerializeField]
    protected Text tournamentTime;

    protected IgniteEvent localEventData;
    protected string timeText = string.Empty;

    protected override void InitPopup()
    {
        base.InitPopup();

        localEventData = parameters["eventData"] as IgniteEvent;
    }

    protected virtual void Update()
    {
        if (localEventData != null && tournamentTime != null)
        {
            string newTimeText = TimeUtility.RemainingTimeString(localEventData.EndTime, TimeUtility.TimeStringType.HoursMinutesSeconds);
            if (timeText != newTimeText)
            {
                timeText = newTimeText;
                tournamentTime.text = timeText;
            }
        }
    }

    public void Join()
    {
        Close();
        if (localEventData.Ended)
        {
            FuelSDKUIManager.Instance.ShowClosedNotificationPopup(localEventData);
        }
        else if (!FuelSDK.JoinEvent(localEventData.Id))
        {
            FuelSDKUIManager.Instance.ShowJoinNoInternetPopup(localEventData);
        }
    }

    public void ChangeName()
    {
        Close();
        FuelSDKUIManager.Instance.ShowChangeNamePopup(localEventData);
    }

    public void ShowPrestige()
    {
        Close();
        FuelSDKUIManager.Instance.ShowPrestigePopup(localEventData);
    }
}
