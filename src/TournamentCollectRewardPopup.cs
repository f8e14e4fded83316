/*
 * Final-results popup that shows the player's rank, best stage, the leaderboard and the ranking
 * prize, and hands the prizes to the UI manager on collect. The event comes from parameters in
 * InitPopup. UpdateUI draws it on show and again whenever the base class delivers a fresh event
 * through UpdateData, which also hides the spinner. UpdateUI resets the list and the reward first,
 * so each redraw starts empty.
 */
using System.Collections.Generic;
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using CalviNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentCollectRewardPopup : TournamentBasePopup
{

    [SerializeField]
    private TextMeshProUGUI positionText = null;

    [SerializeField]
    private TextMeshProUGUI scoreText = null;

    [SerializeField]
    private LeaderList leaderList = null;

    [SerializeField]
    public Text leaderListHeaderStageText;

    [SerializeField]
    protected RewardBundleBehaviour reward;
    
    [SerializeField]
    protected Text tournamentName;

    protected override void InitPopup()
    {
        base.InitPopup();

        // Both widgets are reset before the event is read, so rows and icons from an earlier
        // showing are cleared before UpdateUI runs.
        leaderList.Reset();
        reward.Reset();
		if(parameters.ContainsKey("eventData"))
		{
			localEventData = parameters["eventData"] as IgniteEvent;
		}
    }
    
    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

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
        // Redrawing here replaces what was drawn on show with the refreshed event data.
        UpdateUI();
    }

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    private void UpdateUI()
    {
        leaderList.Reset();
        reward.Reset();

        if (localEventData != null)
        {
            if (leaderListHeaderStageText != null){
                // The header is replaced only when the metadata text is non-empty; otherwise it
                // keeps its current text.
                string text = localEventData.Metadata.LeaderListHeaderStageText;
                if (!string.IsNullOrEmpty(text)){
                    leaderListHeaderStageText.text = text;
                }
            }

            // If the activity is not a leaderboard, only the header is drawn.
            IgniteLeaderBoard leaderBoard = localEventData.activity as IgniteLeaderBoard;
            if (leaderBoard != null)
            {
                positionText.text = string.Format(CalviNor.Localization.Get("txt_tourn_have_finished"),leaderBoard.CurrentRank());
                scoreText.text = string.Format(CalviNor.Localization.Get("txt_tourn_max_stage"),leaderBoard.CurrentScore());

                if (tournamentName != null)
                {
                    tournamentName.text = localEventData.Metadata.Name;
                }

                if (leaderList != null)
                {
                    leaderList.Setup(leaderBoard);
                }

                if (reward != null)
                {
                    // A null ranking prize leaves the reward bundle hidden after the reset above.
                    VirtualGoodLeaderBoardData currentVirtualGood = leaderBoard.RankingPrize();
                    if (currentVirtualGood != null)
                    {
                        reward.Setup(currentVirtualGood.VirtualGood);
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------------
    // ACTION METHODS
    //--------------------------------------------------------------------

    public void CollectRewardsButton()
    {
        // The popup closes before the prize list is built and sent.
        Close();

        if (localEventData != null)
        {
            IgniteLeaderBoard leaderBoard = localEventData.activity as IgniteLeaderBoard;
            if (leaderBoard != null)
            {
                List<VirtualGoodData> virtualGoodDataList = new List<VirtualGoodData>();

                // Add ranking prize
                VirtualGoodLeaderBoardData rankingVirtualGood = leaderBoard.RankingPrize();
                // The list holds the ranking prize and then the participation prize, each only
                // when non-null; it is passed on even when empty.
                if(rankingVirtualGood != null)
                {
                    virtualGoodDataList.Add(rankingVirtualGood.VirtualGood);
                }

                // Add participation prize
                VirtualGoodData participationVirtualGood = leaderBoard.ParticipationPrize();
                if(participationVirtualGood != null)
                {
                    virtualGoodDataList.Add(participationVirtualGood);
                }

                // The event goes along with the prizes.
                FuelSDKUIManager.Instance.ProcessVGResult(localEventData, virtualGoodDataList);
            }
        }
    }
}
