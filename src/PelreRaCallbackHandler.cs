/*
 * Listens to the scanner SDK manager's detection and activation events while enabled, and grants
 * scan rewards using a per-hero availability bitmask kept in GameSave. On detection it clears
 * isActivationEnded and shows a loading popup whose condition is that flag. Activation end sets
 * the flag, then after the next post-render it parses the result JSON and raises OnScanComplete
 * for the first result's reward id. PelreRaEffect is the grant step: it checks the hero's bit,
 * gives a damage modifier or gems, clears the bit and logs an analytics event.
 */
using CalviNor;
using PelreRa.Sdk;
using SimpleJSON;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Bridges scanner SDK code events to the game. It shows a loading popup until activation ends,
/// then parses the result JSON and raises OnScanComplete with the matching PelreRaData.
/// </summary>
public class PelreRaCallbackHandler : SceneInstance<PelreRaCallbackHandler>
{

    /// <summary>
    /// Shared by the detection and activation-end handlers: false from detection until activation
    /// ends, and polled by the loading popup's condition.
    /// </summary>
    private bool isActivationEnded;

    public delegate void ScanCompleted(PelreRaData data);
	
    public static event ScanCompleted OnScanComplete;

    // Use this for initialization
    void Awake()
    {
        // Registered in Awake so that other scripts can reach this handler through SceneInstance
        // before any scan event arrives.
        SceneInstance<PelreRaCallbackHandler>.instance = this;
    }
    void OnEnable()
    {
        //// hook to listen for code activation events
        PCOSdkManager.Instance.OnCodeDetected += this.OnCodeDetected;
        PCOSdkManager.Instance.OnCodeActivationStarted += this.OnCodeActivationStarted;
        PCOSdkManager.Instance.OnCodeActivationEnded += this.OnCodeActivationEnded;
    }
    void OnDisable()
    {
        // Removing exactly the handlers added in OnEnable stops the SDK manager from calling a
        // disabled handler and avoids double subscription on re-enable.
        PCOSdkManager.Instance.OnCodeDetected -= this.OnCodeDetected;
        PCOSdkManager.Instance.OnCodeActivationStarted -= this.OnCodeActivationStarted;
        PCOSdkManager.Instance.OnCodeActivationEnded -= this.OnCodeActivationEnded;
    }

    public bool GetRewardAvalibility(int id)
    {
        // Bit id of the saved value is hero id's flag; for example, a saved 5 (binary 101) makes
        // heroes 0 and 2 available and hero 1 not.
        return ((GameSave.PelreRaRewardAvailabilities >> id) & 1) == 1;
    }

    public void SetRewardAvalibility(int id, bool value)
    {
        if (value)
        {
            // Sets only this hero's bit; for example, 1 with id 2 becomes 5.
            GameSave.PelreRaRewardAvailabilities |= 1 << id;
        }
        else
        {
            // Clears only this hero's bit; for example, 7 with id 1 becomes 5.
            GameSave.PelreRaRewardAvailabilities &= ~(1 << id);
        }
    }

    public void UpdatePelreRaRewardAvailabilities()
    {
        if (GameSave.ResetPelreRaReward)
        {
            // In two's complement, -1 has every bit set, so every hero becomes available again;
            // the reset flag is then cleared so this runs once per request.
            GameSave.PelreRaRewardAvailabilities = -1;
            GameSave.ResetPelreRaReward = false;
        }
    }

    public void PelreRaEffect(int Id)
    {
        if (DataCenter.PelreRaDataDic.ContainsKey(Id))
        {
            PelreRaData data = DataCenter.PelreRaDataDic[Id];
            int heroId = data.HeroId;
            bool availability = GetRewardAvalibility(heroId);
            // When the bit is already clear, the scan has no effect and nothing is logged.
            if (availability)
            {
                Debug.Log(string.Format("PelreRa Reward {0} to Hero {1} ({2})", data.Id, data.HeroId, data.SKU));
                // A zero modifier means this hero has not had its toy reward yet: the first grant
                // counts a toy, sets hero 0's tap modifier or another hero's master modifier, and
                // refreshes damage. Later grants give gems instead.
                if (GameSave.GetPelreRaDamageModifier(heroId) == 0f)
                {
                    GameSave.PelreRaToysCount++;
                    GameSave.SetPelreRaDamageModifier(heroId, heroId == 0 ? GameSetting.PelreRaHemanTapDamageModifierReward : GameSetting.PelreRaMasterDamageModifierReward);
                    DataCenter.Instance.UpdateData(GameProperty.AllDamage);
                    SceneInstance<ActionController>.Instance.ForceUpdate();
                    // The modifier is saved regardless, but the visual effect plays only for hero
                    // 0 or for a known hero that is available.
                    if (heroId == 0 || (DataCenter.Instance.HeroDic.ContainsKey(heroId) && DataCenter.Instance.HeroDic[heroId].IsAvaliable))
                    {
                        if (heroId == 0)
                        {
                            DataCenter.Instance.Heman.AddPelreRaEffect();
                        }
                        else
                        {
                            DataCenter.Instance.HeroDic[heroId].AddPelreRaEffect();
                        }
                        SceneInstance<MainUIController>.Instance.UpgradeEffect(heroId);
                    }
                }
                else
                {
                    ActiveEffectController.Instance.GemRain(GameSetting.PelreRaGemReward);
                }

                // Clearing the bit makes further scans for this hero do nothing until availability
                // is reset.
                SetRewardAvalibility(data.HeroId, false);

                // These keys keep their trailing colon and space exactly as written.
                Dictionary<string, string> eventProperty = PluginWrapper.Instance.CommonFlurryLogParams();
                eventProperty.Add("pelrera_toys_count: ", GameSave.PelreRaToysCount.ToString());
                eventProperty.Add("hero_id: ", heroId.ToString());
                eventProperty.Add("is_success: ", "true");
                PluginWrapper.Instance.LogFlurryEvent("pelrera_scan_result", eventProperty);
            }
        }
        else
        {
            Debug.Log("Reward not exist: " + Id);
        }
    }

    public void OnCodeDetected(object sender, PCOCodeAdapterEventArgs args)
    {
        string eventInfo = "onCodeDetected: " + args.Code.code + ", error:" + args.ErrorCode;
        print(eventInfo);

        // Reset before showing the popup so that it waits for this activation and not an earlier
        // one.
        isActivationEnded = false;

        // The popup is opened from CameraOnPostRenderCallback instead of directly inside the SDK
        // callback.
        CameraOnPostRenderCallback.RunOnPostRender(() =>
        {
            PopupManager.instance.ShowAdvanceLoadingPopup(new ConditionResult(() =>
            {
                return this.isActivationEnded;
            }), 30.0f);
        });
    }

    public void OnCodeActivationStarted(object sender, PCOCodeAdapterEventArgs args)
    {
        string eventInfo = "onCodeActivatingStarting: " + args.Code.code + ", error:" + args.ErrorCode;
        print(eventInfo);
    }

    public void OnCodeActivationEnded(object sender, PCOCodeAdapterEventArgs args)
    {
        // Set before the deferred parse so that the popup condition is met even if parsing fails.
        this.isActivationEnded = true;

        string eventInfo = "onCodeActivatingEnded: " + args.Code.code + ", error:" + args.ErrorCode +
            ", result: " + args.Code.activationResult;
        print(eventInfo);

        CameraOnPostRenderCallback.RunOnPostRender(() =>
        {
            string json = args.Code.activationResult;
            try
            {
                JSONNode jsonNode = JSON.Parse(json);

                Debug.Log("result: " + jsonNode["result"]);
                string result = ((string)jsonNode["result"]);
                // Any result other than "succeeded" raises no event and logs no analytics.
                if (result.Equals("succeeded"))
                {
                    Debug.Log("Scan Succeeded");
                    JSONArray resultsArray = jsonNode["content"]["results_array"].AsArray;
                    // Only element 0 is read and the loop breaks after one pass, so at most one
                    // reward is reported per scan; an empty array reports none.
                    for (int i = 0; i < resultsArray.Count; i++)
                    {
                        JSONNode results = resultsArray[0];
                        if (results["reward_id"] != null)
                        {
                            int rewardId = -1;
                            // A reward_id that is not numeric is skipped without an event.
                            if (int.TryParse((string)results["reward_id"], out rewardId))
                            {
                                PelreRaData data = DataCenter.PelreRaDataDic[rewardId];
                                // Checked for null because the event has no subscribers until some
                                // script adds one.
                                if (OnScanComplete != null)
                                {
                                    OnScanComplete(data);
                                }
                            }
                        }
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from parsing or lookup ends up here and is logged with the raw
                // JSON, and analytics gets is_success false with the message.
                Debug.Log("Error when get reward: " + e.Message + " JSON: " + json);

                Dictionary<string, string> eventProperty = PluginWrapper.Instance.CommonFlurryLogParams();
                eventProperty.Add("pelrera_toys_count: ", GameSave.PelreRaToysCount.ToString());
                eventProperty.Add("is_success: ", "false");
                eventProperty.Add("failed_reason: ", e.Message);
                PluginWrapper.Instance.LogFlurryEvent("pelrera_scan_result", eventProperty);
            }
        });
    }
}
