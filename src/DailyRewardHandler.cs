/*
 * Decides when the daily reward can be claimed, using server time from InGameTimer. Each
 * server-time update checks whether a day has passed since the saved last claim. If it has, it
 * marks the reward ready, resets the reward index after a gap of more than two days and raises
 * OnDailyRewardAvaliable. ClaimDailyReward applies the reward at the saved index, stores the
 * cached server time as the claim time, advances the index cyclically and raises
 * OnDailyRewardClaim.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CalviNor;

public class DailyRewardHandler : SceneInstance<DailyRewardHandler> {
    /// <summary>
    /// One day in seconds.
    /// </summary>
    private const int DailyRewardCollectInterval = 86400;

    public event CalviNor.MethodVoid OnDailyRewardAvaliable;
    public event CalviNor.MethodVoid OnDailyRewardClaim;
	
    private bool isDailyRewardReady = false;
    public bool IsDailyRewardReady { get { return this.isDailyRewardReady; } }

    /// <summary>
    /// -1 until the first server update; a claim can only succeed after one, since readiness is
    /// only set there.
    /// </summary>
    private int cachedServerTimer = -1;
	
    protected virtual void Awake() {
        instance = this;
    }

    protected virtual void OnEnable() {
        InGameTimer.OnServerTimeUpdated += OnServerTimeUpdated;
    }

    protected virtual void OnDisable() {
        InGameTimer.OnServerTimeUpdated -= OnServerTimeUpdated;
    }

    public virtual void OnServerTimeUpdated(int currentTime) {
        cachedServerTimer = currentTime;

        int timeBetween = currentTime - GameSave.LastDailyRewardCollectTime;
        // Ready at exactly 86400 s: a last claim at 1000 and a current time of 87400 qualify.
        if(currentTime - GameSave.LastDailyRewardCollectTime >= DailyRewardCollectInterval) {
            isDailyRewardReady = true;
            
            // 相差兩天
            if(timeBetween > DailyRewardCollectInterval * 2) {
                // More than 172800 s since the last claim restarts the sequence at the first
                // reward.
                GameSave.DailyRewardIndex = 0;
            }
            
            if(OnDailyRewardAvaliable != null) {
                OnDailyRewardAvaliable();
            }
        }
    }

    /// <summary>
    /// 獲取日替獎勵量
    /// </summary>
    public virtual float GetDailyRewardQuantity(int index) {
        // Index 4 is scaled by the prestige bonus; every other index returns the table value
        // unchanged.
        var originValue = DataCenter.DailyRewardDataDic[index].Value;
        switch(index) {
            case 4:       // 公主盒好感度
                return DataCenter.Instance.GetPrestigeBonus(false) * originValue;
            default:        // 原值
                return originValue;
        }
    }

    public virtual int GetDailyRewardCount() {
        return DataCenter.DailyRewardDataDic.Count;
    }

    public int GetCurrentDailyRewardIndex() {
        return GameSave.DailyRewardIndex;
    }

    public virtual bool ClaimDailyReward() {
        if(isDailyRewardReady) {
            int index = GameSave.DailyRewardIndex;
            ExecuteDailyRewardEffect(index);
            GameSave.LastDailyRewardCollectTime = cachedServerTimer;
            // Wraps around the table: with seven rewards, claiming index 6 makes the next index 0.
            GameSave.DailyRewardIndex = (index + 1) % GetDailyRewardCount();
            isDailyRewardReady = false;
			
            if(OnDailyRewardClaim != null) {
                OnDailyRewardClaim();
            }

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("rewardIndex: ", index.ToString());
            PluginWrapper.Instance.LogFlurryEvent("DailyReward", parameters);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// 施放日替效果
    /// </summary>
    /// <param name="index">Index.</param>
    protected virtual void ExecuteDailyRewardEffect(int index) {
        var data = DataCenter.DailyRewardDataDic[index];
        var value = GetDailyRewardQuantity(index);
        // The effect type sets what the amount means: rain counts are cast to long, StageMonster
        // lowers a modifier and TotalDPS adds to a multiplier.
        switch(data.DailyRewardEffect) {
            case DailyRewardEffectType.Gem:
                ActiveEffectController.Instance.GemRain((long)value);
                break;
            case DailyRewardEffectType.Relic:
                ActiveEffectController.Instance.KeyRain((long)value);
                break;
            case DailyRewardEffectType.StageMonster:
                GameSave.StoreMonsterCountModifier -= (int)value;
                DataCenter.Instance.UpdateData(GameProperty.StageMonster);
                break;
            case DailyRewardEffectType.TotalDPS:
                // Capped at 10: a multiplier of 9.5 plus a value of 1 becomes 10.
                GameSave.FairyDPSMultiplier = Mathf.Min(GameSave.FairyDPSMultiplier + value, 10.0F);
                DataCenter.Instance.UpdateData(GameProperty.TotalDPS);
                break;
            default:
                break;
        }
    }
}
