/*
 * Countdown variant of the start popup. Each frame, while it has an event and a time label and has
 * not already closed, it does one of two things. It shows the time remaining until the event
 * starts, or, once the event is no longer coming soon, it closes and asks the UI manager to show
 * the popup for the same event Id.
 */
using UnityEngine;
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.Utils;
using CalviNor;
using TMPro;
using UnityEngine.UI;
using FuelSDKIntegration.UIManager;

public class TournamentComingSoonPopup : TournamentStartPopup
{

    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private bool isClose = false;

    //--------------------------------------------------------------------
    // MONOBEHAVIOUR METHODS
    //--------------------------------------------------------------------

    protected override void Update()
    {
        if (localEventData != null && tournamentTime != null && !isClose)
        {
            if (!localEventData.ComingSoon)
            {
                Close();
                // isClose stops later frames from closing the popup and requesting the event popup
                // again.
                isClose = true;
                FuelSDKUIManager.Instance.ShowEventPopup(localEventData.Id);
            }
            else
            {
                string newTimeText = TimeUtility.RemainingTimeString(localEventData.StartTime, TimeUtility.TimeStringType.HoursMinutesSeconds);

                // The label is only rewritten when the string changes, not every frame.
                if (timeText != newTimeText)
                {
                    timeText = newTimeText;
                    tournamentTime.text = timeText;
                }
            }
        }
    }
}
