/*
 * Offers two choices. Continue calls StartOptOutControl(true) and closes. Opt out closes and opens
 * the opt-out popup for the event. The description text and the event both come from parameters.
 */
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class TournamentNoInternetPopup : SimplePopup
{

    [SerializeField]
    private Text description = null;

    private IgniteEvent localEventData = new IgniteEvent();

    protected override void InitPopup()
    {
        base.InitPopup();

        // Both keys are read without a check, so callers must always supply them; the description
        // is turned into text with ToString.
        localEventData = parameters["eventData"] as IgniteEvent;
        description.text = parameters["description"].ToString();
    }
    //--------------------------------------------------------------------
    // KEYBOARD METHODS
    //--------------------------------------------------------------------

    public override void BackAction()
    {
        // The back key acts as Continue.
        ContinueButton();
    }
    public void OptOut()
    {
        // Without an event, opting out does nothing and the popup stays open.
        if (localEventData != null)
        {
            Close();
            FuelSDKUIManager.Instance.ShowOptOutPopup(localEventData);
        }
    }

    public void ContinueButton()
    {
        FuelPoweredDataManager.Instance.StartOptOutControl(true);
        Close();
    }
}
