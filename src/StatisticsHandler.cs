/*
 * Keeps all-time gameplay counters in memory, fed by game events, and copies them to and from
 * GameSave. OnEnable subscribes the private handlers to ActionController and InGameTimer events.
 * Each handler bumps a counter, and some also log analytics events through PluginWrapper or update
 * the daily calendar unlock state. Load fills the fields from GameSave, and Save writes them back
 * and adds the play time elapsed since the previous Save. UpdateAchievementLevels turns the counts
 * into saved achievement levels. Play time comes from Time.timeSinceLevelLoad, with two markers
 * recording how much of it has already been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalviNor;
using UnityEngine;

public class StatisticsHandler : GameSaveObject
{
    /// <summary>
    /// Set in Awake to the most recently awakened handler, so other code can reach it without
    /// holding a reference.
    /// </summary>
    public static StatisticsHandler Instance;

    private double totalHeroLevelData;
    private float criticalChanceData;
    private float damageMultiplierData;
    private float criticalMultiplierData;
    private float goldMultiplierData;
    private double totalGoldData;
    private double totalHitData;
    private double totalMonsterDefeatedData;
    private double totalBossDefeatedData;
    private double totalCriticalsData;
    private double totalWeakpointsData;
    private double chestsboxesData;
    private int highestLevelData;
    private double totalPrestigesData;
    private double keysObtainedData;
    private double OrkoHelpData;

    /// <summary>
    /// Holds the Time.timeSinceLevelLoad value read by the latest CalculatePlayedTime call.
    /// </summary>
    private double sessionPlayTime;
    private double playedTimeBeforeLoad;
    /// <summary>
    /// The part of timeSinceLevelLoad already added to GameSave.TimePlayedInSeconds, so each Save
    /// adds only the new time.
    /// </summary>
    private double alreadyAddedTimePlayed;

    /// <summary>
    /// Same kind of marker for GameSave.PrestigeTime; ResetCurrentStats moves it to the moment of
    /// prestige.
    /// </summary>
    private double alreadyAddedPrestigeTime;

    private bool calendarIsActive;

    private ShopItemData holdingData;

    public bool CalendarIsActive
    {
        get {
            return calendarIsActive;
        }

        set {
            calendarIsActive = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        Instance = this;
    }

    /// <summary>
    /// Every subscription here has a matching removal in OnDisable, so a new event handler must be
    /// added to both lists.
    /// </summary>
    protected void OnEnable()
    {
        ActionController.OnHeroUpgraded += OnHeroUpgraded;
        ActionController.OnHeroPurchased += OnHeroPurchased;
        ActionController.OnStageCompleted += OnStageCompleted;
        ActionController.OnGamePrestiged += OnGamePrestiged;
        ActionController.OnMonsterBeKilledMethodEnemy += OnMonsterBeKilledMethodEnemy;
        ActionController.OnTap += OnTap;
        ActionController.OnAttacked += OnAttacked;
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased += OnRelicsIncreased;
        ActionController.OnFairyPresentCollected += OnFairyPresentCollected;
        InGameTimer.OnNewDay += OnNewDay;
    }

    protected void OnDisable()
    {
        ActionController.OnHeroUpgraded -= OnHeroUpgraded;
        ActionController.OnHeroPurchased -= OnHeroPurchased;
        ActionController.OnStageCompleted -= OnStageCompleted;
        ActionController.OnGamePrestiged -= OnGamePrestiged;
        ActionController.OnMonsterBeKilledMethodEnemy -= OnMonsterBeKilledMethodEnemy;
        ActionController.OnTap -= OnTap;
        ActionController.OnAttacked -= OnAttacked;
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
        ActionController.OnRelicsIncreased -= OnRelicsIncreased;
        ActionController.OnFairyPresentCollected -= OnFairyPresentCollected;
        InGameTimer.OnNewDay -= OnNewDay;
    }

    /// <summary>
    /// A purchase counts as one hero level in the running total.
    /// </summary>
    private void OnHeroPurchased(int id)
    {
        totalHeroLevelData++;
    }

    /// <summary>
    /// Hero id 0 never adds to totalHeroLevelData. Before the first prestige, its level-ups are
    /// logged as an analytics event, with the level passed through FlurryParamRounding with a step
    /// of 10.
    /// </summary>
    private void OnHeroUpgraded(int id, int amount)
    {
        if (id != 0) {
            totalHeroLevelData += amount;
        }

        if (id == 0 && GameSave.PrestigeTimes == 0) {
            Dictionary<string, string> paramsData = PluginWrapper.Instance.CommonFlurryLogParams();
            paramsData.Add("He-man Level: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.GetHeroLevel(0), 10));
            PluginWrapper.Instance.LogFlurryEvent("heman_level_up", paramsData);
        }
    }

    private void OnStageCompleted(int level)
    {
        if (GameSave.PrestigeTimes == 0 && level == 5) {
            PluginWrapper.Instance.LogFlurryEvent("FirstVictory", null);
        }

        // The record uses the stage's CurrentRound, while the milestone checks below use the level
        // argument. Nothing below is logged unless a new highest round is reached.
        if (DataCenter.Instance.CurrentStage.CurrentRound > highestLevelData) {
            highestLevelData = DataCenter.Instance.CurrentStage.CurrentRound;

            // Below level 200, every tenth level is logged; from 200 on, only every hundredth. For
            // example, 150 and 300 log, but 250 does not.
            if (level < 200) {
                if (level % 10 == 0) {
                    Dictionary<string, string> paramsData = new Dictionary<string, string>();
                    paramsData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(highestLevelData, 10));
                    PluginWrapper.Instance.LogFlurryEvent("MaxStage", paramsData);
                }
            } else {
                if (level % 100 == 0) {
                    Dictionary<string, string> paramsData = new Dictionary<string, string>();
                    paramsData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(highestLevelData, 100));
                    PluginWrapper.Instance.LogFlurryEvent("MaxStage", paramsData);
                }
            }

            // The subdollar offer is shown only when the record becomes exactly 11 and the
            // multiplier is still 1.
            if (highestLevelData == 11
                && !GameSave.HaveShownSubdollar2
                && GameSave.StoreDPSPermanentMultiplierSubdollar == 1f) {
                GameSave.ShowSubdollar = true;
                SubdollarController.Instance.ShowSubdollar();
                Debug.Log("Show Subdollar Stats");
            }
        }

        // Every completed stage counts toward today's total, even when no record is set.
        GameSave.StagesPassedToday += 1;
        if (!calendarIsActive) {
            // Statuses are set to 2 only from 0, one page per call: at 200 stages page B unlocks,
            // and at 500 page C does. Because of the else-if, page C is checked first.
            if (GameSave.StagesPassedToday >= 500 && GameSave.CalendarPageCUnlockStatus == 0) {
                GameSave.CalendarPageCUnlockStatus = 2;
            } else if (GameSave.StagesPassedToday >= 200
                       && GameSave.CalendarPageBUnlockStatus == 0) {
                GameSave.CalendarPageBUnlockStatus = 2;
            }
        }
    }

    public ShopItemData HoldingData
    {
        get {
            return holdingData;
        }

        set {
            holdingData = value;
        }
    }

    /// <summary>
    /// Only the hero level total and prestige time restart here; every other counter stays
    /// all-time.
    /// </summary>
    private void OnGamePrestiged(long amount)
    {
        ResetCurrentStats();
    }

    /// <summary>
    /// CalculatePlayedTime moves its marker forward, so each Save adds only the time since the last
    /// Save or prestige. Prestige time accumulates only after the first prestige.
    /// </summary>
    public override void Save()
    {
        GameSave.TotalHeroLevel = totalHeroLevelData;
        if (GameSave.PrestigeTimes > 0) {
            GameSave.PrestigeTime += CalculatePlayedTime(true);
        }

        GameSave.HighestRound = highestLevelData;
        GameSave.TimePlayedInSeconds += CalculatePlayedTime(false);
        GameSave.CollectedGold = totalGoldData;
        // The casts to int and long drop any fractional part of the double counters.
        GameSave.TapAllTimes = (int)totalHitData;
        GameSave.KilledMonster = (int)totalMonsterDefeatedData;
        GameSave.KilledBoss = (int)totalBossDefeatedData;
        GameSave.CriticalHit = (int)totalCriticalsData;
        GameSave.WeakPointHit = (int)totalWeakpointsData;
        GameSave.KilledChestMonster = (int)chestsboxesData;
        GameSave.CollectedRelics = (long)keysObtainedData;
        GameSave.GetFairy = (int)OrkoHelpData;
    }

    /// <summary>
    /// Only the counters are read back. The play time markers start at zero, so the first Save adds
    /// all time since the level loaded.
    /// </summary>
    public override void Load()
    {
        totalHeroLevelData = GameSave.TotalHeroLevel;
        highestLevelData = GameSave.HighestRound;
        totalGoldData = GameSave.CollectedGold;
        totalHitData = GameSave.TapAllTimes;
        totalMonsterDefeatedData = GameSave.KilledMonster;
        totalBossDefeatedData = GameSave.KilledBoss;
        totalCriticalsData = GameSave.CriticalHit;
        totalWeakpointsData = GameSave.WeakPointHit;
        chestsboxesData = GameSave.KilledChestMonster;
        keysObtainedData = GameSave.CollectedRelics;
        OrkoHelpData = GameSave.GetFairy;
    }

    private void ResetCurrentStats()
    {
        totalHeroLevelData = 0;
        GameSave.PrestigeTime = 0;
        // Moves the marker to now, so the next Save counts prestige time from this moment.
        alreadyAddedPrestigeTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Saves each achievement's level: how many of its Condition values the all-time count it
    /// follows has reached. The counts stand in the order of the achievement ids.
    /// </summary>
    public void UpdateAchievementLevels()
    {
        // Each achievement's Id picks its count from this array, so ids must lie in 0 to 10. For
        // example, with Condition {10, 100, 1000} and a count of 150, the level is 2.
        double[] counts = {
            totalBossDefeatedData, totalHitData, highestLevelData, totalGoldData, totalMonsterDefeatedData,
            GameSave.PrestigeTimes, keysObtainedData, chestsboxesData, totalCriticalsData, OrkoHelpData, totalWeakpointsData
        };
        foreach (AchievementData data in DataCenter.AchievementsList.Values) {
            GameSave.SetAchievementLevel(data.Id, data.Condition.Count(condition => counts[data.Id] >= condition));
        }
    }

    public string CalculatePlayedTimeString(int timeInSeconds)
    {
        return timeInSeconds.ToPlayTimeFormat();
    }

    /// <summary>
    /// Returns the time since the chosen marker and advances that marker to now. With
    /// timeSinceLevelLoad at 300 and the marker at 120, the result is 180 and the marker becomes
    /// 300.
    /// </summary>
    private double CalculatePlayedTime(bool isPrestigeTime)
    {
        sessionPlayTime = Time.timeSinceLevelLoad;

        if (isPrestigeTime) {
            var tempTime = sessionPlayTime - alreadyAddedPrestigeTime;
            alreadyAddedPrestigeTime += tempTime;
            return tempTime;
        } else {
            var tempTime = sessionPlayTime - alreadyAddedTimePlayed;
            alreadyAddedTimePlayed += tempTime;
            return tempTime;
        }
    }

    private void OnTap()
    {
        totalHitData++;
    }

    private void OnAttacked(AttackType type)
    {
        // A weak point hit can also be critical, so each counts on its own.
        if ((type & AttackType.Critical) != 0) {
            totalCriticalsData++;
        }
        if ((type & AttackType.WeakPoint) != 0) {
            totalWeakpointsData++;
        }
    }

    private void OnMainCurrencyIncreased(double amount)
    {
        // Spending comes through the same event with a negative amount; the gold gained is
        // rounded up as DataCenter.GainMainCurrency adds it.
        if (amount > 0) {
            totalGoldData += Math.Ceiling(amount);
        }
    }

    /// <summary>
    /// Amounts of zero or less leave the total unchanged.
    /// </summary>
    private void OnRelicsIncreased(long amount)
    {
        if (amount > 0) {
            keysObtainedData += amount;
        }
    }

    private void OnFairyPresentCollected()
    {
        OrkoHelpData++;
    }

    /// <summary>
    /// Every kill counts as a monster. Bosses and chest monsters also count in their own totals,
    /// and GameSave keeps a kill count for each enemy id.
    /// </summary>
    private void OnMonsterBeKilledMethodEnemy(Enemy e)
    {
        totalMonsterDefeatedData++;
        if (e.Type == EnemyType.Boss) {
            totalBossDefeatedData++;
        } else if (e.Type == EnemyType.ChestMonster) {
            chestsboxesData++;
        }
        var currentMonsterKillCount = GameSave.GetDefeatedMonsterCountId(e.Id);
        GameSave.SetDefeatedMonsterCountId(e.Id, currentMonsterKillCount + 1);
    }

    public void ResetDefeatedMonsterCount()
    {
        // Clears the counts for ids 0 through EnemyDataDic.Count - 1.
        for (int i = 0; i < DataCenter.EnemyDataDic.Count; i++) {
            GameSave.SetDefeatedMonsterCountId(i, 0);
        }
    }

    /// <summary>
    /// Logs a daily snapshot, each value passed through FlurryParamRounding with its own step. It
    /// then resets the daily stage count and both calendar statuses, so the 200 and 500 thresholds
    /// can unlock pages again on the new day.
    /// </summary>
    private void OnNewDay(DateTime date)
    {
        Dictionary<string, string> paramsData = new Dictionary<string, string>();
        paramsData.Add("Success_IAP: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.IAPPurchaseSuccess, 5));
        paramsData.Add("Purchased_Gems: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PurchasedPremiumCurrency, 1000));
        paramsData.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        paramsData.Add("Total_Prestige: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
        paramsData.Add("Total_Tournaments_Joined: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.TotalTournamentsJoined, 5));
        paramsData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        PluginWrapper.Instance.LogFlurryEvent("Daily_Log_Event", paramsData);

        GameSave.StagesPassedToday = 0;
        GameSave.CalendarPageBUnlockStatus = 0;
        GameSave.CalendarPageCUnlockStatus = 0;
    }
}
