/*
 * Popup for a running tournament. It shows the name, a countdown to the end, a description, the
 * last update time, the leaderboard, and the current and next prizes. InitPopup resets the widgets
 * and reads the event. UpdateUI draws on show and again when UpdateData brings refreshed data.
 * Update refreshes the countdown each frame and, once the event has ended, closes and asks the UI
 * manager to show the event popup for the same Id. The full-prize-list button swaps this popup for
 * the prizes popup.
 */
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using FuelSDKIntegration.Utils;
using CalviNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentInfoPopup : TournamentBasePopup
{

    [SerializeField]
    protected Text tournamentName;

    [SerializeField]
    private Text tournamentTime = null;

    [SerializeField]
    private Text tournamentDescription = null;

    [SerializeField]
    private LeaderList leaderList = null;

    [SerializeField]
    public Text leaderListHeaderStageText;

	/// <summary>
	/// UpdateUI writes to this label without a null check, so it has to be assigned.
	/// </summary>
	[SerializeField]
    private Text lastUpdateText;

    [SerializeField]
    protected RewardBundleBehaviour currentReward;

    [SerializeField]
    protected RewardBundleBehaviour nextReward;

    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private bool isClose = false;
    /// <summary>
    /// Last countdown string written; it starts empty so the first frame always writes the label.
    /// </summary>
    private string timeText = string.Empty;

    //--------------------------------------------------------------------
    // MONOBEHAVIOUR METHODS
    //--------------------------------------------------------------------

    void Update()
    {
        if (localEventData != null && !isClose)
        {
            // Once the event has ended, the popup closes and hands over to the event popup for the
            // same Id.
            if (localEventData.Ended)
            {
                Close();
                isClose = true;
                FuelSDKUIManager.Instance.ShowEventPopup(localEventData.Id);
            }
            else
            {
                // Counts down to the event's end time in hours, minutes and seconds; the label is
                // rewritten only when the string changes.
                string newTimeText = TimeUtility.RemainingTimeString(localEventData.EndTime, TimeUtility.TimeStringType.HoursMinutesSeconds);

                if (timeText != newTimeText)
                {
                    timeText = newTimeText;
                    tournamentTime.text = timeText;
                }
            }
        }
    }

    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

    protected override void InitPopup()
    {
        base.InitPopup();

        // The widgets are reset before the event is read, so content from an earlier showing is
        // cleared.
        leaderList.Reset();
        currentReward.Reset();
        nextReward.Reset();

		if(parameters.ContainsKey("eventData"))
		{
			localEventData = parameters["eventData"] as IgniteEvent;
		}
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

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    private void UpdateUI()
    {
        // All three widgets are reset on each redraw, so a prize that is now missing leaves its
        // bundle hidden instead of showing the old one.
        leaderList.Reset();
        currentReward.Reset();
        nextReward.Reset();

        if (localEventData != null)
        {
            if (tournamentName != null)
            {
                tournamentName.text = localEventData.Metadata.Name;
            }
	        if (leaderListHeaderStageText != null){
                string text = localEventData.Metadata.LeaderListHeaderStageText;
                if (!string.IsNullOrEmpty(text)){
                    leaderListHeaderStageText.text = text;
                }
            }

            IgniteLeaderBoard leaderBoard = localEventData.activity as IgniteLeaderBoard;
            if (leaderBoard != null)
            {
                if (tournamentDescription != null)
                {
                    // The description comes from the leaderboard's metadata name, not from the
                    // event's.
                    tournamentDescription.text = leaderBoard.Metadata.Name;
                }

				// The time elapsed since the board's LastUpdate, in short form, is inserted into
				// the localized template.
				lastUpdateText.text = string.Format(CalviNor.Localization.Get("txt_tourn_updated"), TimeUtility.ElapsedTimeString(leaderBoard.LastUpdate, TimeUtility.TimeStringType.Short));

                if (leaderList != null)
                {
                    leaderList.Setup(leaderBoard);
                }

                if (currentReward != null)
                {
                    // CurrentPrize and NextPrize may return null, which leaves that bundle hidden
                    // after the reset.
                    VirtualGoodLeaderBoardData currentVirtualGood = leaderBoard.CurrentPrize();
                    if (currentVirtualGood != null)
                    {
                        currentReward.Setup(currentVirtualGood.VirtualGood);
                    }
                }

                if (nextReward != null)
                {
                    VirtualGoodLeaderBoardData nextVirtualGood = leaderBoard.NextPrize();
                    if (nextVirtualGood != null)
                    {
                        nextReward.Setup(nextVirtualGood.VirtualGood);
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------------
    // ACTION METHODS
    //--------------------------------------------------------------------

    public void FullPrizeListButton()
    {
        // Without an event the button does nothing and the popup stays open.
        if (localEventData != null)
        {
            Close();
            FuelSDKUIManager.Instance.ShowPrizesPopup(localEventData);
        }
    }
}
