using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalviNor;
using FuelSDKIntegration.Structures;
using FuelSDKIntegration.UIManager;
using UnityEngine;

/// <summary>
/// The tournaments as the Fuel service last told them: the events, their leaderboards, the player's
/// nickname and the prizes being collected. Requests go out through FuelSDK; HemanSDKListener brings
/// the answers here and the static events pass them on to the tournament screens. While the player
/// is in a running tournament, the stage reached is posted as the player's score.
/// </summary>
public class FuelPoweredDataManager : Singleton<FuelPoweredDataManager>
{
    /// <summary>
    /// FuelSDKUIManager's sync of prizes that have no event data; they are collected at once.
    /// </summary>
    public const string SyncTag = "sync";
    public const string NonEventTag = "non-event-virtual-goods";
    private const string EventsTag = "events";
    private const int LeaderboardRetries = 3;
    private const int LeaderboardRetryDelay = 5;

    public static event Action<Dictionary<string, IgniteEvent>> UpdatedEventsToProcess;
    public static event Action<IgniteEvent> UpdateLeaderBoardToProcess;
    public static event Action<bool> UpdatedUserDataToProcess;
    public static event Action<string> VGConsumeToProcess;
    public static event Action<string, string> VGErrorToProcess;

    private readonly Dictionary<string, IgniteEvent> eventsDic = new Dictionary<string, IgniteEvent>();
    private readonly Dictionary<string, List<VirtualGoodData>> acknowledgeLists = new Dictionary<string, List<VirtualGoodData>>();
    private bool serviceAvailable;
    private bool optOutControl = true;
    private int leaderboardRetryCount;
    private string scoreEventId;
    private int postedScore;

    public Dictionary<string, IgniteEvent> EventsDic { get { return eventsDic; } }

    public string UserName { get; set; } = string.Empty;

    void Awake()
    {
        UpdatedEvents();
    }

    /// <summary>
    /// In a running tournament the player joined: the game's online state follows the service, and
    /// a higher stage reached is posted as the score.
    /// </summary>
    void Update()
    {
        IgniteEvent current = GetCurrentEvent();
        if (current == null || !current.Joined || !current.Active)
        {
            return;
        }
        if (ActionController.TournamentOnline != serviceAvailable)
        {
            ActionController.SetOnline(serviceAvailable);
        }
        if (current.Id != scoreEventId)
        {
            scoreEventId = current.Id;
            postedScore = 0;
        }
        if (GameSave.TotalRound > postedScore && FuelSDK.PostScore(current.Id, GameSave.TotalRound))
        {
            postedScore = GameSave.TotalRound;
        }
    }

    public bool IsFuelPoweredServiceAvailable()
    {
        return serviceAvailable;
    }

    public void UpdatedEvents()
    {
        if (!FuelSDK.GetEvents())
        {
            SetServiceAvailable(false);
        }
    }

    /// <summary>
    /// The event to show: the first one with prizes still to collect, else the running or next one.
    /// </summary>
    public IgniteEvent GetCurrentEvent()
    {
        return eventsDic.Values.OrderBy(e => e.StartTime).FirstOrDefault(e => !e.Ended || (e.Joined && !e.VisualData.VirtualGoodCollected));
    }

    /// <summary>
    /// After opting out of a cascade, its current event ends the player's part in it: the tab counts
    /// down from that end to the next event.
    /// </summary>
    public bool GetCascadeEndTime(string cascadeId, out DateTime endTime)
    {
        IgniteEvent current = GetCurrentEvent();
        endTime = current == null ? DateTime.MinValue : current.EndTime;
        return current != null && GameSave.GetOptOut(cascadeId);
    }

    public void OptOutEvent(IgniteEvent eventData)
    {
        GameSave.SetOptOut(eventData.Metadata.CascadeId, true);
        ActionController.SetGameMode(GameModeType.Normal);
        UpdatedEvents();
    }

    /// <summary>
    /// While on, losing the service in a running tournament offers to opt out of it.
    /// </summary>
    public void StartOptOutControl(bool enable)
    {
        optOutControl = enable;
    }

    /// <summary>
    /// The joined event has ended: the game leaves tournament mode.
    /// </summary>
    public void setEventJoinedAsFinish()
    {
        ActionController.SetGameMode(GameModeType.Normal);
        UpdatedEvents();
    }

    public void SetLeaderboardRetryCount()
    {
        leaderboardRetryCount = LeaderboardRetries;
    }

    public IEnumerator WaitAndGetLeaderboard(int delay, string eventId)
    {
        yield return new WaitForSeconds(delay);
        if (!FuelSDK.GetLeaderBoard(eventId) && leaderboardRetryCount > 0)
        {
            leaderboardRetryCount--;
            yield return WaitAndGetLeaderboard(LeaderboardRetryDelay, eventId);
        }
    }

    public void SyncVirtualGoods()
    {
        FuelSDK.SyncVirtualGoods(EventsTag);
    }

    /// <summary>
    /// Keeps the prizes being acknowledged under the tag; false when there are none.
    /// </summary>
    public bool AddAcknowledgeVirtualGoodDataList(string tag, List<VirtualGoodData> virtualGoods)
    {
        if (virtualGoods == null || virtualGoods.Count == 0)
        {
            return false;
        }
        acknowledgeLists[tag] = virtualGoods;
        return true;
    }

    public List<VirtualGoodData> GetAcknowledgeVirtualGoodDataList(string tag)
    {
        List<VirtualGoodData> virtualGoods;
        return acknowledgeLists.TryGetValue(tag, out virtualGoods) ? virtualGoods : new List<VirtualGoodData>();
    }

    #region Answers (HemanSDKListener)
    internal void ReceiveEvents(List<IgniteEvent> events)
    {
        eventsDic.Clear();
        foreach (IgniteEvent igniteEvent in events)
        {
            eventsDic[igniteEvent.Id] = igniteEvent;
        }
        SetServiceAvailable(true);
        if (UpdatedEventsToProcess != null) UpdatedEventsToProcess(eventsDic);
    }

    internal void EventJoined(string eventId, bool success)
    {
        IgniteEvent igniteEvent;
        eventsDic.TryGetValue(eventId, out igniteEvent);
        if (success)
        {
            GameSave.TotalTournamentsJoined++;
            if (igniteEvent != null) GameSave.SetOptOut(igniteEvent.Metadata.CascadeId, false);
        }
        else if (igniteEvent != null && FuelSDKUIManager.Instance != null)
        {
            FuelSDKUIManager.Instance.ShowClosedNotificationPopup(igniteEvent);
        }
        UpdatedEvents();
    }

    internal void ReceiveLeaderBoard(IgniteEvent eventData)
    {
        eventsDic[eventData.Id] = eventData;
        IgniteLeaderBoard leaderBoard = eventData.activity as IgniteLeaderBoard;
        IgniteLeaderData self = leaderBoard == null ? null : leaderBoard.Leaders.FirstOrDefault(l => l.IsCurrentUser);
        if (string.IsNullOrEmpty(UserName) && self != null)
        {
            UserName = self.Name;
        }
        if (UpdateLeaderBoardToProcess != null) UpdateLeaderBoardToProcess(eventData);
    }

    /// <summary>
    /// Every ended event the player joined has its prizes worked out once the service answers.
    /// </summary>
    internal void ReceiveVirtualGoods(string tag, List<VirtualGoodData> virtualGoods)
    {
        foreach (IgniteEvent igniteEvent in eventsDic.Values.Where(e => e.Ended && e.Joined))
        {
            igniteEvent.VisualData.VirtualGoodProcessed = true;
        }
        if (tag == SyncTag && AddAcknowledgeVirtualGoodDataList(NonEventTag, virtualGoods))
        {
            FuelSDK.AcknowledgeVirtualGoods(NonEventTag, virtualGoods.Select(v => (object)v.AcknowledgementToken).ToList());
        }
        if (UpdatedEventsToProcess != null) UpdatedEventsToProcess(eventsDic);
    }

    internal void VirtualGoodsConsumed(string tag)
    {
        IgniteEvent igniteEvent;
        if (eventsDic.TryGetValue(tag, out igniteEvent))
        {
            igniteEvent.VisualData.VirtualGoodCollected = true;
        }
        if (VGConsumeToProcess != null) VGConsumeToProcess(tag);
    }

    internal void VirtualGoodsError(string tag, string description)
    {
        Debug.Log("Tournament prizes " + tag + ": " + description);
        if (VGErrorToProcess != null) VGErrorToProcess(tag, description);
    }

    internal void UserUpdated(bool success)
    {
        if (UpdatedUserDataToProcess != null) UpdatedUserDataToProcess(success);
    }
    #endregion

    private void SetServiceAvailable(bool available)
    {
        serviceAvailable = available;

        IgniteEvent current = GetCurrentEvent();
        if (!available && optOutControl && current != null && current.Joined && current.Active && !GameSave.GetOptOut(current.Metadata.CascadeId) && FuelSDKUIManager.Instance != null)
        {
            optOutControl = false;
            FuelSDKUIManager.Instance.ShowTournamentNoInternet(current);
        }
    }
}
