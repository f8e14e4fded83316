/*
 * Passes each Fuel service callback unchanged to the FuelPoweredDataManager singleton, except
 * consumed virtual goods. When goods under a tag are consumed, it walks that tag's acknowledged
 * goods and adds each reward to its matching cached counter in GameSave. It then sets the
 * tournament-reward flag and only then tells the manager about the consumption. Rewards build up
 * across calls rather than replacing earlier ones.
 */
using System.Collections.Generic;
using FuelSDKIntegration.Core;
using FuelSDKIntegration.Structures;
using UnityEngine;

/// <summary>
/// Receives the Fuel service's answers and hands them to FuelPoweredDataManager; collected prizes
/// are put aside in GameSave for ActionController.CollectTournamentReward.
/// </summary>
public class HemanSDKListener : FuelSDKListener
{
    public override void OnEventsReceived(List<IgniteEvent> events)
    {
        FuelPoweredDataManager.Instance.ReceiveEvents(events);
    }

    public override void OnEventJoined(string eventId, bool success)
    {
        FuelPoweredDataManager.Instance.EventJoined(eventId, success);
    }

    public override void OnLeaderBoardReceived(IgniteEvent eventData)
    {
        FuelPoweredDataManager.Instance.ReceiveLeaderBoard(eventData);
    }

    public override void OnVirtualGoodsReceived(string tag, List<VirtualGoodData> virtualGoods)
    {
        FuelPoweredDataManager.Instance.ReceiveVirtualGoods(tag, virtualGoods);
    }

    public override void OnVirtualGoodsConsumed(string tag)
    {
        // Each acknowledged good under the tag is cast to a bundle, and all its rewards are
        // summed: two bundles of 5 gems each add 10 to CachedGemReward.
        foreach (VirtualGoodData virtualGood in FuelPoweredDataManager.Instance.GetAcknowledgeVirtualGoodDataList(tag))
        {
            foreach (VellafenIgniteVirtualGood reward in ((VellafenIgniteVirtualGoodBundle)virtualGood.GameVirtualGood).Rewards)
            {
                CacheReward(reward.Id, reward.Value);
            }
        }
        GameSave.IsReceivedTournamentReward = true;
        FuelPoweredDataManager.Instance.VirtualGoodsConsumed(tag);
    }

    public override void OnVirtualGoodsError(string tag, string description)
    {
        FuelPoweredDataManager.Instance.VirtualGoodsError(tag, description);
    }

    public override void OnUserUpdated(bool success)
    {
        FuelPoweredDataManager.Instance.UserUpdated(success);
    }

    /// <summary>
    /// The id must match a case label exactly, in lower case; any other id is only logged, and its
    /// value is lost.
    /// </summary>
    private static void CacheReward(string goodId, int value)
    {
        switch (goodId)
        {
            case "gem":
                GameSave.CachedGemReward += value;
                break;
            case "key":
                GameSave.CachedKeyReward += value;
                break;
            case "weaponpoint":
                GameSave.CachedWeaponPointReward += value;
                break;
            case "tournamentpoint":
                GameSave.CachedTournamentPointReward += value;
                break;
            case "timetravelpotion":
                GameSave.CachedTimeTravelPotionReward += value;
                break;
            default:
                Debug.Log("Unknown tournament prize: " + goodId);
                break;
        }
    }
}
