/*
 * Copies current player statistics from GameSave, DataCenter and StatisticsHandler into a set of
 * UI Text fields. Other code reaches the component through the static Instance, set in Awake, and
 * calls setStatistics whenever the panel should show fresh numbers; nothing here refreshes on its
 * own. Every Text field must be assigned in the inspector, since setStatistics writes to each one
 * without a null check.
 */
using System;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsUpdate : MonoBehaviour
{
    /// <summary>
    /// Holds the last StatisticsUpdate to run Awake, and stays null until one has awakened.
    /// </summary>
    public static StatisticsUpdate Instance;
    [SerializeField]
    private Text totalHeroLevel;

    [SerializeField]
    private Text criticalChance;

    [SerializeField]
    private Text damageMultiplier;

    [SerializeField]
    private Text criticalMultiplier;

    [SerializeField]
    private Text goldMultiplier;

    [SerializeField]
    private Text timeSinceLastPrestige;

    [SerializeField]
    private Text totalGold;

    [SerializeField]
    private Text totalHit;

    [SerializeField]
    private Text totalMonsterDefeated;

    [SerializeField]
    private Text totalBossDefeated;

    [SerializeField]
    private Text totalCriticals;

    [SerializeField]
    private Text totalWeakpoints;

    [SerializeField]
    private Text chestsboxes;

    [SerializeField]
    private Text highestLevel;

    [SerializeField]
    private Text totalPrestiges;

    [SerializeField]
    private Text timePlayed; 
    [SerializeField]
    private Text keysObtained;

    [SerializeField]
    private Text OrkoHelp;

    private void Awake()
    { 
        Instance = this;
    }

    public void setStatistics()
    {
        totalHeroLevel.text = GameSave.TotalHeroLevel.ToString();
        // The saved time is cast to whole seconds before formatting, which drops any fraction; the
        // same helper formats total played time below.
        timeSinceLastPrestige.text = StatisticsHandler.Instance.CalculatePlayedTimeString((int)GameSave.PrestigeTime);
        criticalChance.text = DataCenter.Instance.CriticalChance.ToPercentage();
        criticalMultiplier.text = DataCenter.Instance.CriticalDamageModifier.ToPercentage();
        damageMultiplier.text = DataCenter.Instance.AllDamageMultiplier.ToPercentage();
        goldMultiplier.text = DataCenter.Instance.GoldDropMultiplier.ToPercentage();
        // Math.Round with no mode rounds halves to even, so 2.5 gold shows as 2 and 3.5 as 4
        // before display formatting.
        totalGold.text = Math.Round(GameSave.CollectedGold).ToDecimalDisplay();
        totalHit.text = GameSave.TapAllTimes.ToString();
        totalMonsterDefeated.text = GameSave.KilledMonster.ToString();
        totalBossDefeated.text = GameSave.KilledBoss.ToString();
        totalCriticals.text = GameSave.CriticalHit.ToString();
        chestsboxes.text = GameSave.KilledChestMonster.ToString();
        highestLevel.text = GameSave.HighestRound.ToString();
        totalPrestiges.text = GameSave.PrestigeTimes.ToString();
        totalWeakpoints.text = GameSave.WeakPointHit.ToString();
        timePlayed.text = StatisticsHandler.Instance.CalculatePlayedTimeString((int)GameSave.TimePlayedInSeconds);
        keysObtained.text = GameSave.CollectedRelics.ToString();
        OrkoHelp.text = GameSave.GetFairy.ToString();
    }
}
