/*
 * Base for tournament popups that wait for a leaderboard download. While enabled it listens for
 * the data manager's leaderboard event and passes each update to UpdateData, which subclasses
 * override. When shown, it turns the spinner on and starts a leaderboard request for the current
 * event's Id. A coroutine started on enable turns the spinner off after twenty seconds even if no
 * update has arrived.
 */
using System.Collections;
using FuelSDKIntegration.Structures;
using CalviNor;
using UnityEngine;

public class TournamentBasePopup : SimplePopup
{
    //------------------------------------------------------------------------
    // EDITOR VARIABLES
    //------------------------------------------------------------------------

    [SerializeField]
    protected GameObject spinner;

    /// <summary>
    /// Subclasses set this in InitPopup; PopupDidShow reads its Id, so it has to be set before the
    /// popup is shown.
    /// </summary>
    protected IgniteEvent localEventData;

    //------------------------------------------------------------------------
    // MONOBEHAVIOUR METHODS
    //------------------------------------------------------------------------

    protected override void OnEnable() 
	{
        base.OnEnable();
		StartCoroutine(SpinnerOff());

        // This subscription is paired with the unsubscription in OnDisable, so a hidden popup gets
        // no updates and handlers do not pile up across repeated enables.
        FuelPoweredDataManager.UpdateLeaderBoardToProcess += UpdateData;
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        FuelPoweredDataManager.UpdateLeaderBoardToProcess -= UpdateData;
    }

    //--------------------------------------------------------------------
    // INIT METHODS
    //--------------------------------------------------------------------

    public override void PopupDidShow()
    {
        base.PopupDidShow();

        spinner.SetActive(true);
        // The retry count is reset before each new leaderboard request starts.
        FuelPoweredDataManager.Instance.SetLeaderboardRetryCount();
        StartCoroutine(FuelPoweredDataManager.Instance.WaitAndGetLeaderboard(0, localEventData.Id));
    }

    /// <summary>
    /// By default incoming data is ignored; subclasses override this to redraw.
    /// </summary>
    public virtual void UpdateData(IgniteEvent eventData)
    {

    }

    //--------------------------------------------------------------------
    // GUI METHODS
    //--------------------------------------------------------------------

    private IEnumerator SpinnerOff()
    {
        // Subclasses that hide the spinner in UpdateData turn it off sooner than this timer.
        yield return new WaitForSeconds(20.0f);
        spinner.SetActive(false);
    }
}
