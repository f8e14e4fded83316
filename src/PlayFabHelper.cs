/*
 * Caches friend-related data from GameSave and PlayFabManager, and drives friend requests and
 * refreshes from the in-game timer. Each lazy cache is built on first read, and changes to it are
 * written back to GameSave as JSON. OnGameDidStarted drops two of these caches and marks the
 * reward list stale, so the next reads reload them. The frequent tick sends queued friend ids. The
 * low-frequency tick retries login or the friend-data fetch, and every 12 ticks it sets
 * AllowUpdateFriendData, which UpdatePlayFabData uses up for one fetch.
 */
using CalviNor;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds only a PlayFab id; the parameterless constructor leaves it null.
/// </summary>
public class GameData {
    public GameData () {}

    public GameData (string playFabId) {
        PlayFabId = playFabId;
    }

    public string PlayFabId
    {
        get;
        set;
    }
}

public class PlayFabHelper : Singleton<PlayFabHelper> {

	private static bool rewardListTimeout = false;

    private static GameData defaultHeMan = new GameData("HeMan");

	private static List<GameData> mPlayFabRewardList;
	public static List<GameData> PlayFabRewardList
	{
		get {
			// Rebuilt as a copy of FriendGameData's values when missing or marked stale, then
			// reused until SetDataTimeout(true); later changes to FriendGameData are not seen
			// until then.
			if (mPlayFabRewardList == null || rewardListTimeout) {
				mPlayFabRewardList = new List<GameData> (PlayFabManager.Instance.FriendGameData.Values);
				rewardListTimeout = false;
			}
			return mPlayFabRewardList;
		}
	}

    public static Dictionary<string, bool> mFriendCodeRewardCollectedList;
    public static Dictionary<string, bool> FriendCodeRewardCollectedList
    {
        get
        {
            // An empty or missing saved string gives an empty dictionary; otherwise the saved JSON
            // is deserialized once and kept.
            if (mFriendCodeRewardCollectedList == null)
            {
                if (string.IsNullOrEmpty(GameSave.CollectedFriendCodeRewardList))
                {
                    mFriendCodeRewardCollectedList = new Dictionary<string, bool>();
                }
                else
                {
                    mFriendCodeRewardCollectedList = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, bool>>(GameSave.CollectedFriendCodeRewardList);
                }
            }
            return mFriendCodeRewardCollectedList;
        }
    }

    public static bool GetFriendCodeRewardAvailability(string id)
    {
        // An id that was never recorded counts as available; otherwise the stored flag is
        // returned.
        if (!FriendCodeRewardCollectedList.ContainsKey(id))
            return true;
        return FriendCodeRewardCollectedList[id];
    }

    public static void SetFriendCodeRewardAvailability(string id, bool availability)
    {
        FriendCodeRewardCollectedList[id] = availability;
        // The whole dictionary is serialized again on every set.
        GameSave.CollectedFriendCodeRewardList = Newtonsoft.Json.JsonConvert.SerializeObject(FriendCodeRewardCollectedList);
    }

    private static List<string> mFriendWaitingList;
    public static List<string> FriendWaitingList
    {
        get
        {
            if (mFriendWaitingList == null)
            {
                if (!string.IsNullOrEmpty(GameSave.FriendWaitingList))
                {
                    // Unreadable saved JSON falls back to an empty list instead of throwing.
                    try
                    {
                        mFriendWaitingList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(GameSave.FriendWaitingList);
                    }
                    catch
                    {
                        mFriendWaitingList = new List<string>();
                    }
                }
                else
                {
                    mFriendWaitingList = new List<string>();
                }
            }
            return mFriendWaitingList;
        }
    }

    public static void AddFriendWaitingList(string friendId)
    {
        FriendWaitingList.Add(friendId);
        // mFriendWaitingList is non-null here because the getter call above has just built it;
        // duplicate ids are kept.
        GameSave.FriendWaitingList = Newtonsoft.Json.JsonConvert.SerializeObject(mFriendWaitingList);
    }

    public static void RemoveFriendWaitingList(string friendId)
    {
        FriendWaitingList.Remove(friendId);
        // Removes only the first matching id; an absent id leaves the list unchanged but it is
        // still saved again.
        GameSave.FriendWaitingList = Newtonsoft.Json.JsonConvert.SerializeObject(mFriendWaitingList);
    }

    public static void ClearFriendWaitingList()
    {
        mFriendWaitingList = new List<string>();
        // An empty saved string makes the getter build an empty list if the cache is later
        // dropped.
        GameSave.FriendWaitingList = string.Empty;
    }

    public bool AllowUpdateFriendData = false;

    /// <summary>
    /// Counts low-frequency ticks toward the 12-tick refresh allowance.
    /// </summary>
    private int timeCount = 0;

    void OnEnable()
    {
        InGameTimer.TimeUpdateEvent += TimeUpdateEvent;
        InGameTimer.TimeLowUpdateEvent += LowFrequencyTimeUpdateEvent;
    }

    void OnDisable()
    {
        InGameTimer.TimeUpdateEvent -= TimeUpdateEvent;
        InGameTimer.TimeLowUpdateEvent -= LowFrequencyTimeUpdateEvent;        
    }

	public void OnGameDidStarted (object result) {
		SetDataTimeout (true);
        mFriendCodeRewardCollectedList = null;
        mFriendWaitingList = null;
    }

    void TimeUpdateEvent()
    {
        // Queued ids are sent only once logged in and ready, and not during the tutorial;
        // otherwise they stay saved for a later tick.
        if (PlayFabManager.IsLoggedIn && PlayFabManager.Instance.IsReady && FriendWaitingList.Count > 0 && !GameSave.IsTutorial)
        {
            // Iterates over a copy because RemoveFriendWaitingList changes the list, and changing
            // a List inside its own foreach throws. Each id is removed right after AddFriend is
            // called, whatever that call's outcome.
            foreach (string id in new List<string>(FriendWaitingList))
            {
                PlayFabManager.Instance.AddFriend(id);
                RemoveFriendWaitingList(id);
            }            
        }
    }

    void LowFrequencyTimeUpdateEvent()
    {
        // For example, the 12th call sets the allowance and resets the count, so it is granted
        // once every 12 low-frequency ticks.
        timeCount++;
        if (timeCount >= 12)
        {
            AllowUpdateFriendData = true;
            timeCount = 0;
        }

        // When not logged in, authentication is retried; when logged in but not ready, friend data
        // is fetched on every low tick until ready, and any pending allowance is dropped.
        if (!PlayFabManager.IsLoggedIn)
        {
            PlayFabManager.Instance.AuthenticateWithPlayFab();
        }
        else if (!PlayFabManager.Instance.IsReady)
        {
            PlayFabManager.Instance.GetFriendsGameData();
			AllowUpdateFriendData = false;
        }
    }

	public void UpdateUserData () {
		PlayFabManager.Instance.UpdateUserData ();
	}

	public void UpdatePlayFabData() {
		// The allowance is used up here, so calls before the next 12-tick grant do nothing.
		if (AllowUpdateFriendData) {
            PlayFabManager.Instance.GetFriendsGameData();
			AllowUpdateFriendData = false;
		}
    }

    public static void SetDataTimeout (bool isTimeout) {
		rewardListTimeout = isTimeout;
	}
}
