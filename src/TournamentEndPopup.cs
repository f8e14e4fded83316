/*
 * Shows the event name and leaderboard for an ended tournament. InitPopup resets the list and
 * reads the event. UpdateUI draws on show and again when UpdateData brings refreshed data, which
 * also hides the spinner.
 */
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using CalviNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentEndPopup : TournamentBasePopup
{

    [SerializeField]
    private LeaderList leaderList = null;

    [SerializeField]
    protected Text tournamentName;

    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

    protected override void InitPopup()
    {
        base.InitPopup();

        leaderList.Reset();

		// The eventData key is read without a check, so callers must always supply it.
		localEventData = parameters["eventData"] as IgniteEvent;
    }

    public override void PopupDidShow()
    {
        base.PopupDidShow();

        UpdateUI();
    }

    // delegates
    public override void UpdateData(IgniteEvent eventData)
    {
        spinner.SetActive(false);
        localEventData = eventData;
        UpdateUI();
    }

    private void UpdateUI()
    {
        // The list is reset on each redraw so a shorter board leaves no rows from the earlier
        // data.
        leaderList.Reset();

        if (localEventData != null)
        {
            if (tournamentName != null)
            {
                tournamentName.text = localEventData.Metadata.Name;
            }

            IgniteLeaderBoard leaderBoard = localEventData.activity as IgniteLeaderBoard;
            if (leaderBoard != null)
            {
                if (leaderList != null)
                {
                    leaderList.Setup(leaderBoard);
                }
            }
        }
    }
}
