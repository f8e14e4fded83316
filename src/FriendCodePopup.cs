/*
 * Shows the player's own friend code after asking PlayFabHelper to update data, and passes entered
 * codes to the friend waiting list and invites to SocialMenu.
 */
using UnityEngine;
using CalviNor;
using TMPro;

public class FriendCodePopup : SimplePopup {
    [SerializeField]
    private TextMeshProUGUI friendCode;

    protected override void InitPopup()
    {
        Singleton<PlayFabHelper>.Instance.UpdatePlayFabData();
        friendCode.text = Singleton<PlayFabManager>.Instance.SelfFriendCode;
    }

    public void AddFriend(string code)
    {
        PlayFabHelper.AddFriendWaitingList(code);
    }

    public void InviteFBFriend()
    {
        SocialMenu.Instance.InviteFriends();
    }
}
