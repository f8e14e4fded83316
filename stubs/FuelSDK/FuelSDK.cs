// Stand-in for the Fuel SDK's entry points (FuelSDK, FuelSDKCommon): requests go to the tournament server on this machine (FuelLocalServer), and fail without the network; answers reach the listener on a later frame.
using System;
using System.Collections.Generic;
using FuelSDKIntegration.Core;
using UnityEngine;

public static class FuelSDK
{
    static FuelSDKListener listener;

    public static void SetListener(FuelSDKListener sdkListener) { listener = sdkListener; }

    /// <summary>Whether a request can reach the server: a listener set and the network on.</summary>
    static bool Online { get { return listener != null && Application.internetReachability != NetworkReachability.NotReachable; } }

    /// <summary>The player's social sign-in; its "name" becomes the tournament nickname until one is chosen.</summary>
    public static void SdkSocialLoginCompleted(Dictionary<string, string> loginData)
    {
        string name;
        if (loginData.TryGetValue("name", out name)) FuelLocalServer.SocialName(name);
    }

    /// <summary>Sets the "nickname"; answered by OnUserUpdated.</summary>
    public static void RequestUpdateUserInfo(Dictionary<string, object> userInfo)
    {
        if (!Online) return;
        object nickname;
        userInfo.TryGetValue("nickname", out nickname);
        bool accepted = FuelLocalServer.Rename(nickname as string);
        Answer(l => l.OnUserUpdated(accepted));
    }

    public static bool SyncVirtualGoods(string tag)
    {
        var goods = FuelLocalServer.PendingGoods();
        return Answer(l => l.OnVirtualGoodsReceived(tag, goods));
    }

    public static bool AcknowledgeVirtualGoods(string tag, List<object> acknowledgementTokens)
    {
        if (!Online) return false;
        if (FuelLocalServer.Acknowledge(acknowledgementTokens)) return Answer(l => l.OnVirtualGoodsConsumed(tag));
        return Answer(l => l.OnVirtualGoodsError(tag, "invalid acknowledgement token"));
    }

    public static bool GetEvents()
    {
        var events = FuelLocalServer.Events();
        return Answer(l => l.OnEventsReceived(events));
    }

    public static bool JoinEvent(string eventId)
    {
        if (!Online) return false;
        bool joined = FuelLocalServer.Join(eventId);
        return Answer(l => l.OnEventJoined(eventId, joined));
    }

    public static bool GetLeaderBoard(string eventId)
    {
        var eventData = FuelLocalServer.LeaderBoard(eventId);
        return eventData != null && Answer(l => l.OnLeaderBoardReceived(eventData));
    }

    /// <summary>The player's score in a running event the player joined; the best score counts.</summary>
    public static bool PostScore(string eventId, long score) { return Online && FuelLocalServer.PostScore(eventId, score); }

    static bool Answer(Action<FuelSDKListener> reply)
    {
        if (!Online) return false;
        FuelLocalServer.Later(() => { if (listener != null) reply(listener); });
        return true;
    }
}

public static class FuelSDKCommon
{
    public enum LogLevel { LOG_ERROR }

    public static void Log(LogLevel level, string message) { Debug.Log("[FuelSDK] " + level + ": " + message); }
}
