// Written for this project from its callers; stands in for the PlayFab service: the account is kept on this machine, in playfab.json beside the save.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CalviNor;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's PlayFab account for friend codes: the player's own code (the PlayFab id), the
/// friends added by their code and those friends' game data. No PlayFab server answers on this
/// machine, so the account is kept in playfab.json under Application.persistentDataPath.
/// </summary>
public class PlayFabManager : Singleton<PlayFabManager>
{
    public static event Action<object> OnFriendListUpdated;

    private class Account
    {
        public string PlayFabId;
        public List<string> Friends = new List<string>();
        public GameData UserData;
    }

    private static PlayFabManager signedIn;
    private Account account;

    public static bool IsLoggedIn { get { return signedIn; } }

    /// <summary>
    /// True once the friends' game data has come in after signing in.
    /// </summary>
    public bool IsReady { get; private set; }

    public Dictionary<string, GameData> FriendGameData { get; private set; } = new Dictionary<string, GameData>();

    public string SelfFriendCode { get { return IsLoggedIn ? account.PlayFabId : string.Empty; } }

    private static string AccountPath { get { return Path.Combine(Application.persistentDataPath, "playfab.json"); } }

    /// <summary>
    /// Signs in this machine's player, making the account with a new id the first time.
    /// </summary>
    public void AuthenticateWithPlayFab()
    {
        if (File.Exists(AccountPath))
        {
            account = JsonConvert.DeserializeObject<Account>(File.ReadAllText(AccountPath));
        }
        else
        {
            account = new Account();
            account.PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
            Save();
        }
        IsReady = false;
        signedIn = this;
    }

    public void GetFriendsGameData()
    {
        if (!IsLoggedIn)
        {
            return;
        }
        FriendGameData = account.Friends.ToDictionary(id => id, id => new GameData(id));
        IsReady = true;
        GameSave.CollectedFriendNumber = FriendGameData.Count;
        PlayFabHelper.SetDataTimeout(true);
        if (OnFriendListUpdated != null) OnFriendListUpdated(FriendGameData);
    }

    /// <summary>
    /// Adds the player whose friend code was given to this player's friends; a code that is not a
    /// friend code, the player's own or one already added is refused, as is one past the limit.
    /// </summary>
    public void AddFriend(string friendCode)
    {
        string code = (friendCode ?? string.Empty).Trim().ToUpperInvariant();
        string error = null;
        if (!IsLoggedIn)
            error = "not signed in";
        else if (!Regex.IsMatch(code, "^[0-9A-F]{16}$"))
            error = "not a friend code";
        else if (code == account.PlayFabId || account.Friends.Contains(code))
            error = "already a friend";
        else if (account.Friends.Count >= GameSetting.PlayFabFriendLimitation)
            error = "too many friends";

        if (error != null)
        {
            Debug.Log("AddFriend " + friendCode + ": " + error);
            return;
        }
        account.Friends.Add(code);
        Save();
        GameSave.SetSendOrReceiveFriendCode(code, true);
        GetFriendsGameData();
    }

    /// <summary>
    /// Publishes this player's game data to the account.
    /// </summary>
    public void UpdateUserData()
    {
        if (IsLoggedIn)
        {
            account.UserData = new GameData(account.PlayFabId);
            Save();
        }
    }

    private void Save()
    {
        File.WriteAllText(AccountPath, JsonConvert.SerializeObject(account));
    }
}
