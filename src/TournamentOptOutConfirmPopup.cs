/*
 * Confirms an opt-out. OptOut tells the data manager to opt out of the event, calls
 * StartOptOutControl(false), shows the done popup and closes. Cancel and the back key call
 * StartOptOutControl(true) and close.
 */
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using CalviNor;

public class TournamentOptOutConfirmPopup : SimplePopup
{
    private IgniteEvent localEventData = new IgniteEvent();

    protected override void InitPopup()
    {
        base.InitPopup();

        // The eventData key is read without a check, so callers must always supply it.
        localEventData = parameters["eventData"] as IgniteEvent;
    }

    public override void BackAction()
    {
        CancelButton();
    }

    public void OptOut()
    {
        // Without an event nothing happens and the popup stays open.
        if (localEventData != null)
        {
            FuelPoweredDataManager.Instance.OptOutEvent(localEventData);
            FuelPoweredDataManager.Instance.StartOptOutControl(false);
            // The done popup is requested before this popup closes.
            FuelSDKUIManager.Instance.ShowOptOutDonePopup();
            Close();
        }
    }

    public void CancelButton()
    {
        FuelPoweredDataManager.Instance.StartOptOutControl(true);
        Close();
    }
}
