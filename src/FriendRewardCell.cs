/*
 * Shows one entry of the friend-code reward list: a row index picks an entry from
 * PlayFabHelper.PlayFabRewardList, and the cell shows its PlayFab id, the fixed reward amount and
 * the entry's state. Three visuals are derived from two flags. If the reward is no longer
 * available, the collected icon shows. Otherwise the out button shows when the saved send/receive
 * flag is false, and the in button when it is true, so exactly one of the three is on. The same
 * refresh runs in SetRowNumber and again on each "FriendCodeRewardCollected" event while the cell
 * is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Tacticsoft;
using CalviNor;

public class FriendRewardCell : GameTableViewCell
{
    [SerializeField]
    private Button friendInButton;
    [SerializeField]
    private Button friendOutButton;
    [SerializeField]
    private Text friendID;
    [SerializeField]
    private Text descText;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject collectedIcon;
    [SerializeField]
    private TextMeshProUGUI reward;
    /// <summary>
    /// Entry for the current row. It is assigned in SetRowNumber and read again by the event
    /// handler, so the event refresh depends on SetRowNumber having run first.
    /// </summary>
    protected GameData data;

    /// <summary>
    /// Both hooks are empty because SetRowNumber does the refresh itself; base.SetRowNumber calls
    /// them before data is assigned.
    /// </summary>
    public override void UpdateInformations()
    {
    }

    public override void UpdateProgressiveInformations()
    {
    }

    void OnEnable()
    {
        // Subscribing only while enabled keeps hidden cells from reacting to the event.
        EventManager.StartListening("FriendCodeRewardCollected", OnFriendCodeRewardCollected);
    }

    void OnDisable()
    {
        EventManager.StopListening("FriendCodeRewardCollected", OnFriendCodeRewardCollected);
    }

    /// <summary>
    /// Recomputes the three visuals for the stored entry. Example: availability true and flag true
    /// gives collected off, out off, in on.
    /// </summary>
    protected void OnFriendCodeRewardCollected(object result)
    {
        Debug.Log("CollectionIcon: " + (!PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId)));
        collectedIcon.SetActive(!PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId));
        Debug.Log("OutButton: " + (PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && !GameSave.GetSendOrReceiveFriendCode(data.PlayFabId)));
        friendOutButton.gameObject.SetActive(PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && !GameSave.GetSendOrReceiveFriendCode(data.PlayFabId));
        Debug.Log("InButton: " + (PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && GameSave.GetSendOrReceiveFriendCode(data.PlayFabId)));
        friendInButton.gameObject.SetActive(PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && GameSave.GetSendOrReceiveFriendCode(data.PlayFabId));

        // The description follows the icon's state, so it reads "added" exactly when the reward is
        // no longer available.
        if (collectedIcon.activeSelf)
        {
            descText.text = CalviNor.Localization.Get("txt_is_added");
        }
        else
        {
            descText.text = CalviNor.Localization.Get("txt_waiting_to_be_added");
        }

    }

    public override void SetRowNumber(int rowNumber)
    {
        // Stores RowNumber and runs the empty update hooks before this cell's own refresh.
        base.SetRowNumber(rowNumber);

        reward.text = "+" + GameSetting.FriendReward;

        // rowNumber must be a valid index into PlayFabRewardList.
        data = PlayFabHelper.PlayFabRewardList[rowNumber];
        friendID.text = data.PlayFabId;
        Debug.Log("CollectionIcon: " + (!PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId)));
        collectedIcon.SetActive(!PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId));
        Debug.Log("OutButton: " + (PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && !GameSave.GetSendOrReceiveFriendCode(data.PlayFabId)));
        friendOutButton.gameObject.SetActive(PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && !GameSave.GetSendOrReceiveFriendCode(data.PlayFabId));
        Debug.Log("InButton: " + (PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && GameSave.GetSendOrReceiveFriendCode(data.PlayFabId)));
        friendInButton.gameObject.SetActive(PlayFabHelper.GetFriendCodeRewardAvailability(data.PlayFabId) && GameSave.GetSendOrReceiveFriendCode(data.PlayFabId));

        if (collectedIcon.activeSelf)
        {
            descText.text = CalviNor.Localization.Get("txt_is_added");
        }
        else
        {
            descText.text = CalviNor.Localization.Get("txt_waiting_to_be_added");
        }
    }
}
