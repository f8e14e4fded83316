/*
 * Message popup that, when closed through the back key or any other route, asks the UI manager to
 * show the event popup for its stored event.
 */
using FuelSDKIntegration;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class TournamentJoinNoInternetPopup : SimplePopup
{
    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private IgniteEvent localEventData = new IgniteEvent();

    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

    protected override void InitPopup()
    {
        base.InitPopup();

        // Without the key, the default event created at the field keeps its place, so Close still
        // has an object to read the Id from.
        if (parameters.ContainsKey("eventData"))
        {
            localEventData = parameters["eventData"] as IgniteEvent;
        }
    }

    //--------------------------------------------------------------------
    // KEYBOARD METHODS
    //--------------------------------------------------------------------

    public override void BackAction()
    {
        // The back key goes through Close, so it also reopens the event popup.
        Close();
    }

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    public override void Close()
    {
        base.Close();
        // The base close runs first, then the event popup is requested.
        FuelSDKUIManager.Instance.ShowEventPopup(localEventData.Id);
    }
}
