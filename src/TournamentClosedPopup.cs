/*
 * Start-popup variant whose Close also asks the data manager to refresh its events before the
 * popup closes.
 */
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using UnityEngine;

public class TournamentClosedPopup : TournamentStartPopup
{

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    public override void Close()
    {
        Debug.Log("------------------ should not be called TournamentClosedPopup:");

        // The refresh is requested before base.Close runs.
        FuelPoweredDataManager.Instance.UpdatedEvents(); 
        base.Close();
    }
}
