/*
 * Shows a finished rank and its prize from one good passed in parameters, without loading a
 * leaderboard. InitPopup resets the reward display and stores the good. PopupDidShow writes the
 * rank from the good's metadata and fills the reward. The collect button closes the popup and
 * hands the good to the UI manager with no event attached.
 */
using System.Collections.Generic;
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using CalviNor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TournamentCollectNoDataPopup : SimplePopup
{

    [SerializeField]
    private TextMeshProUGUI positionText = null;

    [SerializeField]
    protected RewardBundleBehaviour reward;

    private VirtualGoodData localVirtualGood;

    protected override void InitPopup()
    {
        base.InitPopup();

        // The reward is reset on every init so icons from an earlier showing are removed.
        reward.Reset();
        if(parameters.ContainsKey("virtualGoodData"))
        {
            localVirtualGood = parameters["virtualGoodData"] as VirtualGoodData;
        }
    }
    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

    public override void PopupDidShow()
    {
        base.PopupDidShow();

        if (localVirtualGood != null)
        {
            // The rank line is written only when the metadata has a rank entry.
            if (localVirtualGood.Metadata.ContainsKey("rank") && positionText != null)
            {
                positionText.text =  string.Format("You finished as Rank {0}!",localVirtualGood.Metadata["rank"]);
            }

            if (reward != null)
            {
                reward.Setup(localVirtualGood);
            }
        }
    }
        //--------------------------------------------------------------------
    // ACTION METHODS
    //--------------------------------------------------------------------

    public override void BackAction()
    {
    }

    public void CollectRewardsButton()
    {
        // Close runs first; the good is then wrapped in a one-item list and passed on with a null
        // event.
        Close();
        if (localVirtualGood != null)
        {
            List<VirtualGoodData> vgList = new List<VirtualGoodData>();
            vgList.Add(localVirtualGood);
            FuelSDKIntegration.UIManager.FuelSDKUIManager.Instance.ProcessVGResult(null, vgList);
        }
    }
}
