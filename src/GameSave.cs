/*
 * Maps each saved value to a PlayerPrefs key: it is read on every access and written at once by
 * its setter, and this code flushes PlayerPrefs to disk only in Save and Prestige. Journey members
 * pass their base name through JourneyKey, which reads CurrentJourney on every call, so
 * SwitchToJourney redirects them from the next access without moving any data. Values take four
 * stored forms: ints and floats directly, bools as 0 or 1, longs and doubles as invariant text,
 * and per-id values as JSON tables that GetTable caches beside their source text. Prestige deletes
 * the current journey's progress keys, so those getters fall back to their defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

/// <summary>
/// The player's save, kept in PlayerPrefs under the member's own name, so the next start resumes.
/// Every read comes from PlayerPrefs. Each journey keeps its own stage, gold, relics, heroes,
/// skills, artifacts and weapons: the second journey's keys carry the "SecondJourney_" prefix.
/// Values kept by id are one JSON object per key, id to value, parsed again only when its text changes.
/// </summary>
public static class GameSave
{
    /// <summary>
    /// Kept by name under "CurrentJourney". JourneyKey prefixes only for SecondJourney, so None and
    /// Normal use the same unprefixed keys and scene as FirstJourney.
    /// </summary>
    public enum Journey
    {
        None,
        Normal,
        FirstJourney,
        SecondJourney
    }

    /// <summary>
    /// Prepended by JourneyKey: while the second journey is current, "TotalRound" is stored as
    /// "SecondJourney_TotalRound".
    /// </summary>
    private const string SecondJourneyPrefix = "SecondJourney_";

    /// <summary>
    /// Save calls each object here in list order, before the single flush.
    /// </summary>
    public static List<GameSaveInterface> SaveObjectList = new List<GameSaveInterface>();

    /// <summary>
    /// Every registered object writes its state, then PlayerPrefs goes to disk.
    /// </summary>
    public static void Save()
    {
        // The loop runs over a copy, so an object's Save may add or remove list entries without
        // the enumeration throwing.
        foreach (GameSaveInterface saveObject in SaveObjectList.ToArray())
        {
            saveObject.Save();
        }
        // One flush after every object has written covers all their changes together.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The current journey starts again from stage 1 with no gold, hero levels or skills. Artifacts,
    /// relics, records, currencies, purchases, statistics and settings stay, and so do the prestige
    /// bonus in CachedRelics and IsTimeTravelling, which the journey scene clears once it grants them.
    /// </summary>
    public static void Prestige()
    {
        // Each name goes through JourneyKey, so only the current journey's copy is deleted and the
        // other journey keeps its progress. A deleted table key also drops the cached table:
        // GetTable then sees text that no longer matches and starts an empty table, so every hero
        // reads level 0 again except hero 0 at 1.
        foreach (string key in PrestigeResetKeys)
        {
            PlayerPrefs.DeleteKey(JourneyKey(key));
        }
        // Flushed here rather than left to the next Save, so the reset reaches disk straight away.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Base names without the prefix. A journey value that should restart on prestige must be
    /// listed here, or it survives, as HighestRound, the seeds and DefeatedMonsterCount do.
    /// </summary>
    private static readonly string[] PrestigeResetKeys =
    {
        "MainCurrency", "TotalRound", "EnemyIndex", "IsOnProgress", "BossPaused", "OfflineBonus",
        "TotalHeroLevel", "HeroLevel", "HeroEvolveCount", "HeroDeadTime", "PassiveSkill",
        "ActiveSkillLevel", "ActiveSkillCoolDownTime", "LastActiveEffect"
    };

    #region Journey
    public static Journey CurrentJourney
    {
        get
        {
            Journey journey;
            // Text that does not parse, including a key never written, reads as FirstJourney. The
            // one-argument Enum.TryParse is case-sensitive, so only the exact member names written
            // by SwitchToJourney match.
            return Enum.TryParse(PlayerPrefs.GetString("CurrentJourney"), out journey) ? journey : Journey.FirstJourney;
        }
    }

    public static bool IsFirstJourney { get { return CurrentJourney == Journey.FirstJourney; } }

    public static bool IsSecondJourney { get { return CurrentJourney == Journey.SecondJourney; } }

    /// <summary>
    /// Only SecondJourney loads "GameScene 2"; FirstJourney, None and Normal all load "GameScene".
    /// </summary>
    public static string CurrentJourneySceneName { get { return IsSecondJourney ? "GameScene 2" : "GameScene"; } }

    public static void SwitchToJourney(Journey journey)
    {
        // Writes the selector without flushing it. Every journey property reads the new journey's
        // keys from its next access, so a value read before the switch and set after it lands in
        // the other journey.
        PlayerPrefs.SetString("CurrentJourney", journey.ToString());
    }

    public static void ToggleJourney()
    {
        // From FirstJourney, None or Normal this moves to SecondJourney; from SecondJourney it
        // moves back to FirstJourney.
        SwitchToJourney(IsSecondJourney ? Journey.FirstJourney : Journey.SecondJourney);
    }

    private static string JourneyKey(string key)
    {
        // Parses CurrentJourney on each call, so every journey getter and setter costs one extra
        // PlayerPrefs string read.
        return IsSecondJourney ? SecondJourneyPrefix + key : key;
    }
    #endregion

    #region Journey progress
    /// <summary>
    /// Kept as round-trip text through SetDouble, so gold beyond the int and float ranges reads
    /// back exactly.
    /// </summary>
    public static double MainCurrency { get { return GetDouble(JourneyKey("MainCurrency")); } set { SetDouble(JourneyKey("MainCurrency"), value); } }
    /// <summary>
    /// Stored as text; text that does not parse as a long reads as 0.
    /// </summary>
    public static long Relics { get { return GetLong(JourneyKey("Relics")); } set { SetLong(JourneyKey("Relics"), value); } }
    /// <summary>
    /// Also posted as the tournament score by FuelPoweredDataManager; prestige deletes it, so it
    /// reads 0 until written.
    /// </summary>
    public static int TotalRound { get { return PlayerPrefs.GetInt(JourneyKey("TotalRound")); } set { PlayerPrefs.SetInt(JourneyKey("TotalRound"), value); } }
    public static int EnemyIndex { get { return PlayerPrefs.GetInt(JourneyKey("EnemyIndex")); } set { PlayerPrefs.SetInt(JourneyKey("EnemyIndex"), value); } }
    /// <summary>
    /// Reads true when the key is absent, so a new or prestiged journey starts in progress.
    /// </summary>
    public static bool IsOnProgress { get { return GetBool(JourneyKey("IsOnProgress"), true); } set { SetBool(JourneyKey("IsOnProgress"), value); } }
    public static bool BossPaused { get { return GetBool(JourneyKey("BossPaused"), false); } set { SetBool(JourneyKey("BossPaused"), value); } }
    public static double OfflineBonus { get { return GetDouble(JourneyKey("OfflineBonus")); } set { SetDouble(JourneyKey("OfflineBonus"), value); } }
    /// <summary>
    /// Absent from PrestigeResetKeys, so these records survive a prestige but stay per journey.
    /// </summary>
    public static int HighestRound { get { return PlayerPrefs.GetInt(JourneyKey("HighestRound")); } set { PlayerPrefs.SetInt(JourneyKey("HighestRound"), value); } }
    public static int HighestHero { get { return PlayerPrefs.GetInt(JourneyKey("HighestHero")); } set { PlayerPrefs.SetInt(JourneyKey("HighestHero"), value); } }
    public static double TotalHeroLevel { get { return GetDouble(JourneyKey("TotalHeroLevel")); } set { SetDouble(JourneyKey("TotalHeroLevel"), value); } }
    /// <summary>
    /// Reads -1 when never written, and again after a prestige deletes it.
    /// </summary>
    public static int LastActiveEffect { get { return PlayerPrefs.GetInt(JourneyKey("LastActiveEffect"), -1); } set { PlayerPrefs.SetInt(JourneyKey("LastActiveEffect"), value); } }
    /// <summary>
    /// The seeds are per journey and kept across prestige.
    /// </summary>
    public static int ArtifactRandomSeed { get { return PlayerPrefs.GetInt(JourneyKey("ArtifactRandomSeed")); } set { PlayerPrefs.SetInt(JourneyKey("ArtifactRandomSeed"), value); } }
    public static int WeaponRandomSeed { get { return PlayerPrefs.GetInt(JourneyKey("WeaponRandomSeed")); } set { PlayerPrefs.SetInt(JourneyKey("WeaponRandomSeed"), value); } }
    public static int WeaponCollectionLevel { get { return PlayerPrefs.GetInt(JourneyKey("WeaponCollectionLevel")); } set { PlayerPrefs.SetInt(JourneyKey("WeaponCollectionLevel"), value); } }

    /// <summary>
    /// The main hero (id 0) starts at level 1, since level 0 deals no tap damage; the others at 0.
    /// </summary>
    public static int GetHeroLevel(int id) { return GetById(JourneyKey("HeroLevel"), id.ToString(), id == 0 ? 1 : 0); }
    /// <summary>
    /// All heroes share one JSON object per journey: after setting hero 0 to 1 and hero 3 to 7,
    /// "HeroLevel" holds {"0":1,"3":7}.
    /// </summary>
    public static void SetHeroLevel(int id, int level) { SetById(JourneyKey("HeroLevel"), id.ToString(), level); }
    public static int GetHeroEvolveCount(int id) { return GetById(JourneyKey("HeroEvolveCount"), id.ToString(), 0); }
    public static void SetHeroEvolveCount(int id, int count) { SetById(JourneyKey("HeroEvolveCount"), id.ToString(), count); }
    /// <summary>
    /// Floats per hero id; prestige deletes the whole table, so every hero reads 0 again.
    /// </summary>
    public static float GetHeroDeadTime(int id) { return GetById(JourneyKey("HeroDeadTime"), id.ToString(), 0f); }
    public static void SetHeroDeadTime(int id, float remainTime) { SetById(JourneyKey("HeroDeadTime"), id.ToString(), remainTime); }

    /// <summary>
    /// One bit per skill index of the hero's skill list.
    /// </summary>
    public static void UnlockPassiveSkill(int heroId, int index)
    {
        // Reads the mask, ORs in the new bit and writes it back: a mask of 5 (bits 0 and 2) with
        // index 1 becomes 7. Index belongs in 0 to 31, since C# uses only the low five bits of an
        // int shift count.
        SetById(JourneyKey("PassiveSkill"), heroId.ToString(), GetById(JourneyKey("PassiveSkill"), heroId.ToString(), 0) | (1 << index));
    }

    public static bool VerifyPassiveSkill(int heroId, int index)
    {
        // Shifts the wanted bit down and masks it: with mask 7, index 2 gives 7 >> 2 = 1, so true;
        // index 3 gives 0, so false.
        return ((GetById(JourneyKey("PassiveSkill"), heroId.ToString(), 0) >> index) & 1) == 1;
    }

    /// <summary>
    /// Both skill tables are in PrestigeResetKeys; the artifact and weapon tables below are not.
    /// </summary>
    public static int GetActiveSkillLevel(int id) { return GetById(JourneyKey("ActiveSkillLevel"), id.ToString(), 0); }
    public static void SetActiveSkillLevel(int id, int level) { SetById(JourneyKey("ActiveSkillLevel"), id.ToString(), level); }
    public static int GetActiveSkillCoolDownTime(int id) { return GetById(JourneyKey("ActiveSkillCoolDownTime"), id.ToString(), 0); }
    public static void SetActiveSkillCoolDownTime(int id, int time) { SetById(JourneyKey("ActiveSkillCoolDownTime"), id.ToString(), time); }
    public static int GetArtifactLevel(int id) { return GetById(JourneyKey("ArtifactLevel"), id.ToString(), 0); }
    public static void SetArtifactLevel(int id, int level) { SetById(JourneyKey("ArtifactLevel"), id.ToString(), level); }
    public static int GetArtifactOrder(int id) { return GetById(JourneyKey("ArtifactOrder"), id.ToString(), 0); }
    public static void SetArtifactOrder(int id, int order) { SetById(JourneyKey("ArtifactOrder"), id.ToString(), order); }
    public static int GetWeaponLevel(int id) { return GetById(JourneyKey("WeaponLevel"), id.ToString(), 0); }
    /// <summary>
    /// A float table and an int table never share a key; GetTable would parse the text again
    /// whenever the cached table's type differs.
    /// </summary>
    public static float GetWeaponModifier(int id) { return GetById(JourneyKey("WeaponModifier"), id.ToString(), 0f); }
    public static void SetWeaponLevel(int id, int level) { SetById(JourneyKey("WeaponLevel"), id.ToString(), level); }
    public static void SetWeaponModifier(int id, float modifier) { SetById(JourneyKey("WeaponModifier"), id.ToString(), modifier); }
    /// <summary>
    /// Per journey and not reset by prestige.
    /// </summary>
    public static int GetDefeatedMonsterCountId(int id) { return GetById(JourneyKey("DefeatedMonsterCount"), id.ToString(), 0); }
    public static void SetDefeatedMonsterCountId(int id, int count) { SetById(JourneyKey("DefeatedMonsterCount"), id.ToString(), count); }
    #endregion

    #region Currencies and rewards
    /// <summary>
    /// Account-wide from here on: these keys skip JourneyKey, so both journeys share them and
    /// Prestige leaves them.
    /// </summary>
    public static long PremiumCurrency { get { return GetLong("PremiumCurrency"); } set { SetLong("PremiumCurrency", value); } }
    public static long TournamentPoint { get { return GetLong("TournamentPoint"); } set { SetLong("TournamentPoint", value); } }
    public static int WeaponPoints { get { return PlayerPrefs.GetInt("WeaponPoints"); } set { PlayerPrefs.SetInt("WeaponPoints", value); } }
    public static int TimeTravelPotion { get { return PlayerPrefs.GetInt("TimeTravelPotion"); } set { PlayerPrefs.SetInt("TimeTravelPotion", value); } }
    public static long MainHeroCustomization { get { return GetLong("MainHeroCustomization"); } set { SetLong("MainHeroCustomization", value); } }
    public static long MainHeroCustomizationExtend { get { return GetLong("MainHeroCustomizationExtend"); } set { SetLong("MainHeroCustomizationExtend", value); } }
    public static long CachedRelics { get { return GetLong("CachedRelics"); } set { SetLong("CachedRelics", value); } }
    public static long RainCachedRelics { get { return GetLong("RainCachedRelics"); } set { SetLong("RainCachedRelics", value); } }
    public static long RainCachedPremiumCurrency { get { return GetLong("RainCachedPremiumCurrency"); } set { SetLong("RainCachedPremiumCurrency", value); } }
    /// <summary>
    /// Plain ints that read 0 when never written.
    /// </summary>
    public static int CachedGemReward { get { return PlayerPrefs.GetInt("CachedGemReward"); } set { PlayerPrefs.SetInt("CachedGemReward", value); } }
    public static int CachedKeyReward { get { return PlayerPrefs.GetInt("CachedKeyReward"); } set { PlayerPrefs.SetInt("CachedKeyReward", value); } }
    public static int CachedWeaponPointReward { get { return PlayerPrefs.GetInt("CachedWeaponPointReward"); } set { PlayerPrefs.SetInt("CachedWeaponPointReward", value); } }
    public static int CachedTimeTravelPotionReward { get { return PlayerPrefs.GetInt("CachedTimeTravelPotionReward"); } set { PlayerPrefs.SetInt("CachedTimeTravelPotionReward", value); } }
    public static int CachedTournamentPointReward { get { return PlayerPrefs.GetInt("CachedTournamentPointReward"); } set { PlayerPrefs.SetInt("CachedTournamentPointReward", value); } }
    public static bool IsReceivedTournamentReward { get { return GetBool("IsReceivedTournamentReward", false); } set { SetBool("IsReceivedTournamentReward", value); } }
    public static string CachedRemoteCredits { get { return PlayerPrefs.GetString("CachedRemoteCredits"); } set { PlayerPrefs.SetString("CachedRemoteCredits", value); } }
    public static int DailyRewardIndex { get { return PlayerPrefs.GetInt("DailyRewardIndex"); } set { PlayerPrefs.SetInt("DailyRewardIndex", value); } }
    public static int LastDailyRewardCollectTime { get { return PlayerPrefs.GetInt("LastDailyRewardCollectTime"); } set { PlayerPrefs.SetInt("LastDailyRewardCollectTime", value); } }
    /// <summary>
    /// Reads -1 when never written.
    /// </summary>
    public static int FreeUpgradeTime { get { return PlayerPrefs.GetInt("FreeUpgradeTime", -1); } set { PlayerPrefs.SetInt("FreeUpgradeTime", value); } }
    #endregion

    #region Purchases and multipliers
    /// <summary>
    /// Multipliers read 1 when never written, so a product with them is unchanged until a purchase
    /// writes a value.
    /// </summary>
    public static float FairyDPSMultiplier { get { return PlayerPrefs.GetFloat("FairyDPSMultiplier", 1f); } set { PlayerPrefs.SetFloat("FairyDPSMultiplier", value); } }
    public static float StoreDPSMultiplier { get { return PlayerPrefs.GetFloat("StoreDPSMultiplier", 1f); } set { PlayerPrefs.SetFloat("StoreDPSMultiplier", value); } }
    public static float StoreDPSPermanentMultiplier { get { return PlayerPrefs.GetFloat("StoreDPSPermanentMultiplier", 1f); } set { PlayerPrefs.SetFloat("StoreDPSPermanentMultiplier", value); } }
    public static float StoreDPSPermanentMultiplierSubdollar { get { return PlayerPrefs.GetFloat("StoreDPSPermanentMultiplierSubdollar", 1f); } set { PlayerPrefs.SetFloat("StoreDPSPermanentMultiplierSubdollar", value); } }
    public static float StoreGoldPermanentMultiplier { get { return PlayerPrefs.GetFloat("StoreGoldPermanentMultiplier", 1f); } set { PlayerPrefs.SetFloat("StoreGoldPermanentMultiplier", value); } }
    public static float StoreRelicsPermanentMultiplier { get { return PlayerPrefs.GetFloat("StoreRelicsPermanentMultiplier", 1f); } set { PlayerPrefs.SetFloat("StoreRelicsPermanentMultiplier", value); } }
    /// <summary>
    /// Reads 0 when never written.
    /// </summary>
    public static int StoreMonsterCountModifier { get { return PlayerPrefs.GetInt("StoreMonsterCountModifier"); } set { PlayerPrefs.SetInt("StoreMonsterCountModifier", value); } }
    public static bool IsGuardianShield { get { return GetBool("IsGuardianShield", false); } set { SetBool("IsGuardianShield", value); } }
    public static int GuardianShieldTime { get { return PlayerPrefs.GetInt("GuardianShieldTime"); } set { PlayerPrefs.SetInt("GuardianShieldTime", value); } }
    public static int PurchasedPremiumCurrency { get { return PlayerPrefs.GetInt("PurchasedPremiumCurrency"); } set { PlayerPrefs.SetInt("PurchasedPremiumCurrency", value); } }
    public static int IAPPurchaseSuccess { get { return PlayerPrefs.GetInt("IAPPurchaseSuccess"); } set { PlayerPrefs.SetInt("IAPPurchaseSuccess", value); } }
    public static bool PurchasedBundleCNY2018 { get { return GetBool("PurchasedBundleCNY2018", false); } set { SetBool("PurchasedBundleCNY2018", value); } }
    /// <summary>A change raises "SubDollarChange": the shop's rows follow the offer.</summary>
    public static bool ShowSubdollar
    {
        get { return GetBool("ShowSubdollar", false); }
        set
        {
            // Compared before the write; comparing after it would always see equal values. Setting
            // the same value writes the key but raises no event.
            bool changed = value != ShowSubdollar;
            SetBool("ShowSubdollar", value);
            // The new value travels with the event.
            if (changed) EventManager.TriggerEvent("SubDollarChange", value);
        }
    }
    public static bool HaveShownSubdollar2 { get { return GetBool("HaveShownSubdollar2", false); } set { SetBool("HaveShownSubdollar2", value); } }
    public static string SubdollarEndDate { get { return PlayerPrefs.GetString("SubdollarEndDate"); } set { PlayerPrefs.SetString("SubdollarEndDate", value); } }
    /// <summary>
    /// Purchase counts per id in one JSON table.
    /// </summary>
    public static int GetPurchaseRecord(int id) { return GetById("PurchaseRecord", id.ToString(), 0); }
    public static void SetPurchaseRecord(int id, int count) { SetById("PurchaseRecord", id.ToString(), count); }
    /// <summary>
    /// Bool tables keep JSON true and false per id.
    /// </summary>
    public static bool GetSheRaStarterBundlePurchased(int id) { return GetById("SheRaStarterBundlePurchased", id.ToString(), false); }
    public static void SetSheRaStarterBundlePurchased(int id, bool purchased) { SetById("SheRaStarterBundlePurchased", id.ToString(), purchased); }
    /// <summary>
    /// A null type returns the default without touching the table.
    /// </summary>
    public static string GetSelectedCustomization(string type) { return GetById("SelectedCustomization", type, string.Empty); }
    public static void SetSelectedCustomization(string type, string mark) { SetById("SelectedCustomization", type, mark); }
    public static float GetPelreRaDamageModifier(int heroId) { return GetById("PelreRaDamageModifier", heroId.ToString(), 0f); }
    public static void SetPelreRaDamageModifier(int heroId, float modifier) { SetById("PelreRaDamageModifier", heroId.ToString(), modifier); }

    /// <summary>
    /// One bit per hero id; a set bit means that hero's toy reward can still be claimed today.
    /// </summary>
    public static int PelreRaRewardAvailabilities { get { return PlayerPrefs.GetInt("PelreRaRewardAvailabilities", -1); } set { PlayerPrefs.SetInt("PelreRaRewardAvailabilities", value); } }
    /// <summary>
    /// PelreRaRewardAvailabilities reads -1 when never written; -1 has every bit set, so every
    /// hero's toy reward reads as claimable until the mask is first written.
    /// </summary>
    public static bool ResetPelreRaReward { get { return GetBool("ResetPelreRaReward", false); } set { SetBool("ResetPelreRaReward", value); } }
    public static int PelreRaToysCount { get { return PlayerPrefs.GetInt("PelreRaToysCount"); } set { PlayerPrefs.SetInt("PelreRaToysCount", value); } }
    #endregion

    #region Statistics
    /// <summary>
    /// Statistics are account-wide, so they keep counting across journeys and prestiges.
    /// </summary>
    public static int PrestigeTimes { get { return PlayerPrefs.GetInt("PrestigeTimes"); } set { PlayerPrefs.SetInt("PrestigeTimes", value); } }
    /// <summary>
    /// Kept as round-trip text like the other doubles.
    /// </summary>
    public static double PrestigeTime { get { return GetDouble("PrestigeTime"); } set { SetDouble("PrestigeTime", value); } }
    public static double TimePlayedInSeconds { get { return GetDouble("TimePlayedInSeconds"); } set { SetDouble("TimePlayedInSeconds", value); } }
    public static double CollectedGold { get { return GetDouble("CollectedGold"); } set { SetDouble("CollectedGold", value); } }
    public static long CollectedRelics { get { return GetLong("CollectedRelics"); } set { SetLong("CollectedRelics", value); } }
    public static int TapAllTimes { get { return PlayerPrefs.GetInt("TapAllTimes"); } set { PlayerPrefs.SetInt("TapAllTimes", value); } }
    public static int KilledMonster { get { return PlayerPrefs.GetInt("KilledMonster"); } set { PlayerPrefs.SetInt("KilledMonster", value); } }
    public static int KilledBoss { get { return PlayerPrefs.GetInt("KilledBoss"); } set { PlayerPrefs.SetInt("KilledBoss", value); } }
    public static int KilledChestMonster { get { return PlayerPrefs.GetInt("KilledChestMonster"); } set { PlayerPrefs.SetInt("KilledChestMonster", value); } }
    public static int CriticalHit { get { return PlayerPrefs.GetInt("CriticalHit"); } set { PlayerPrefs.SetInt("CriticalHit", value); } }
    public static int WeakPointHit { get { return PlayerPrefs.GetInt("WeakPointHit"); } set { PlayerPrefs.SetInt("WeakPointHit", value); } }
    public static int GetFairy { get { return PlayerPrefs.GetInt("GetFairy"); } set { PlayerPrefs.SetInt("GetFairy", value); } }
    public static float TotalArtifactDamageModifier { get { return PlayerPrefs.GetFloat("TotalArtifactDamageModifier"); } set { PlayerPrefs.SetFloat("TotalArtifactDamageModifier", value); } }
    public static int TotalTournamentsJoined { get { return PlayerPrefs.GetInt("TotalTournamentsJoined"); } set { PlayerPrefs.SetInt("TotalTournamentsJoined", value); } }
    public static int StagesPassedToday { get { return PlayerPrefs.GetInt("StagesPassedToday"); } set { PlayerPrefs.SetInt("StagesPassedToday", value); } }
    public static int CalendarPageBUnlockStatus { get { return PlayerPrefs.GetInt("CalendarPageBUnlockStatus"); } set { PlayerPrefs.SetInt("CalendarPageBUnlockStatus", value); } }
    public static int CalendarPageCUnlockStatus { get { return PlayerPrefs.GetInt("CalendarPageCUnlockStatus"); } set { PlayerPrefs.SetInt("CalendarPageCUnlockStatus", value); } }
    public static int SpecialArtifactCount { get { return PlayerPrefs.GetInt("SpecialArtifactCount"); } set { PlayerPrefs.SetInt("SpecialArtifactCount", value); } }
    public static int RainbowArtifactPurchasedCount { get { return PlayerPrefs.GetInt("RainbowArtifactPurchasedCount"); } set { PlayerPrefs.SetInt("RainbowArtifactPurchasedCount", value); } }
    public static int SkeletorAppearCount { get { return PlayerPrefs.GetInt("SkeletorAppearCount"); } set { PlayerPrefs.SetInt("SkeletorAppearCount", value); } }
    public static int SkeletorDefeatCount { get { return PlayerPrefs.GetInt("SkeletorDefeatCount"); } set { PlayerPrefs.SetInt("SkeletorDefeatCount", value); } }
    public static int HordakAppearCount { get { return PlayerPrefs.GetInt("HordakAppearCount"); } set { PlayerPrefs.SetInt("HordakAppearCount", value); } }
    public static int HordakDefeatCount { get { return PlayerPrefs.GetInt("HordakDefeatCount"); } set { PlayerPrefs.SetInt("HordakDefeatCount", value); } }
    public static int ObscuredCheatCount { get { return PlayerPrefs.GetInt("ObscuredCheatCount"); } set { PlayerPrefs.SetInt("ObscuredCheatCount", value); } }
    public static int InjectionCount { get { return PlayerPrefs.GetInt("InjectionCount"); } set { PlayerPrefs.SetInt("InjectionCount", value); } }
    public static int SpeedHackCount { get { return PlayerPrefs.GetInt("SpeedHackCount"); } set { PlayerPrefs.SetInt("SpeedHackCount", value); } }
    /// <summary>
    /// Achievement level and reward level sit in separate tables, both keyed by achievement id.
    /// </summary>
    public static int GetAchievementLevel(int id) { return GetById("AchievementLevel", id.ToString(), 0); }
    public static void SetAchievementLevel(int id, int level) { SetById("AchievementLevel", id.ToString(), level); }
    public static int GetAchievementRewardLevel(int id) { return GetById("AchievementRewardLevel", id.ToString(), 0); }
    public static void SetAchievementRewardLevel(int id, int level) { SetById("AchievementRewardLevel", id.ToString(), level); }
    #endregion

    #region Game state and settings
    /// <summary>
    /// Reads true until it is first written false.
    /// </summary>
    public static bool IsNewGame { get { return GetBool("IsNewGame", true); } set { SetBool("IsNewGame", value); } }
    public static bool IsTimeTravelling { get { return GetBool("IsTimeTravelling", false); } set { SetBool("IsTimeTravelling", value); } }
    public static bool FirstTimeSwitchJourney { get { return GetBool("FirstTimeSwitchJourney", true); } set { SetBool("FirstTimeSwitchJourney", value); } }
    public static bool FirstTimePurchaseArtifact { get { return GetBool("FirstTimePurchaseArtifact", true); } set { SetBool("FirstTimePurchaseArtifact", value); } }
    public static bool IsTutorial { get { return GetBool("IsTutorial", false); } set { SetBool("IsTutorial", value); } }
    /// <summary>
    /// GeneralTutorial reads -1 when never written; TaskTutorial reads 0.
    /// </summary>
    public static int GeneralTutorial { get { return PlayerPrefs.GetInt("GeneralTutorial", -1); } set { PlayerPrefs.SetInt("GeneralTutorial", value); } }
    public static int TaskTutorial { get { return PlayerPrefs.GetInt("TaskTutorial"); } set { PlayerPrefs.SetInt("TaskTutorial", value); } }
    public static bool IsShownHintsFail { get { return GetBool("IsShownHintsFail", false); } set { SetBool("IsShownHintsFail", value); } }
    public static bool IsShownHintsOffline { get { return GetBool("IsShownHintsOffline", false); } set { SetBool("IsShownHintsOffline", value); } }
    /// <summary>
    /// Sound and voice read on by default; NotificationOn and AutoSaveEnabled read off.
    /// </summary>
    public static bool MusicOn { get { return GetBool("MusicOn", true); } set { SetBool("MusicOn", value); } }
    public static bool SfxOn { get { return GetBool("SfxOn", true); } set { SetBool("SfxOn", value); } }
    public static bool VoiceOverOn { get { return GetBool("VoiceOverOn", true); } set { SetBool("VoiceOverOn", value); } }
    public static bool NotificationOn { get { return GetBool("NotificationOn", false); } set { SetBool("NotificationOn", value); } }
    public static bool AutoSaveEnabled { get { return GetBool("AutoSaveEnabled", false); } set { SetBool("AutoSaveEnabled", value); } }
    public static string GameLanguage { get { return PlayerPrefs.GetString("GameLanguage"); } set { PlayerPrefs.SetString("GameLanguage", value); } }
    public static int NewsVersion { get { return PlayerPrefs.GetInt("NewsVersion"); } set { PlayerPrefs.SetInt("NewsVersion", value); } }
    public static string GeoIpLocationCountryCode { get { return PlayerPrefs.GetString("GeoIpLocationCountryCode"); } set { PlayerPrefs.SetString("GeoIpLocationCountryCode", value); } }
    public static bool IsValidBirthday { get { return GetBool("IsValidBirthday", false); } set { SetBool("IsValidBirthday", value); } }

    /// <summary>
    /// Kept as MM/dd/yyyy; a value that does not read as a date is kept as it came.
    /// </summary>
    public static string PlayerBirthday
    {
        get { return PlayerPrefs.GetString("PlayerBirthday"); }
        set
        {
            DateTime birthday;
            // The input is parsed in the device's culture, so text where day and month could swap
            // is read by that culture. In a custom format, "/" stands for the culture's date
            // separator; InvariantCulture is what keeps it a slash.
            PlayerPrefs.SetString("PlayerBirthday", DateTime.TryParse(value, out birthday) ? birthday.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : value);
        }
    }

    public static int OfflineTime { get { return PlayerPrefs.GetInt("OfflineTime"); } set { PlayerPrefs.SetInt("OfflineTime", value); } }
    public static int LastSystemGameTime { get { return PlayerPrefs.GetInt("LastSystemGameTime"); } set { PlayerPrefs.SetInt("LastSystemGameTime", value); } }
    /// <summary>
    /// Reads -1 when never written.
    /// </summary>
    public static int LastEffectiveServerGameTime { get { return PlayerPrefs.GetInt("LastEffectiveServerGameTime", -1); } set { PlayerPrefs.SetInt("LastEffectiveServerGameTime", value); } }
    public static string EasterEventEndDate { get { return PlayerPrefs.GetString("EasterEventEndDate"); } set { PlayerPrefs.SetString("EasterEventEndDate", value); } }
    public static string WinterfestCalendarStartDate { get { return PlayerPrefs.GetString("WinterfestCalendarStartDate"); } set { PlayerPrefs.SetString("WinterfestCalendarStartDate", value); } }
    public static string WinterfestCalendarEndDate { get { return PlayerPrefs.GetString("WinterfestCalendarEndDate"); } set { PlayerPrefs.SetString("WinterfestCalendarEndDate", value); } }
    /// <summary>
    /// Per cascade id: FuelPoweredDataManager sets it true on opting out and false on a successful
    /// join. A null id reads false.
    /// </summary>
    public static bool GetOptOut(string cascadeId) { return GetById("OptOut", cascadeId, false); }
    public static void SetOptOut(string cascadeId, bool optOut) { SetById("OptOut", cascadeId, optOut); }
    public static bool GetCascadeRewarded(string cascadeId) { return GetById("CascadeRewarded", cascadeId, false); }
    #endregion

    #region Friends
    /// <summary>
    /// Friend values are account-wide like the currencies.
    /// </summary>
    public static int CollectedFriendNumber { get { return PlayerPrefs.GetInt("CollectedFriendNumber"); } set { PlayerPrefs.SetInt("CollectedFriendNumber", value); } }
    public static bool FriendMainRewardUnlocked { get { return GetBool("FriendMainRewardUnlocked", false); } set { SetBool("FriendMainRewardUnlocked", value); } }
    public static bool FriendSpecialRewardUnlocked { get { return GetBool("FriendSpecialRewardUnlocked", false); } set { SetBool("FriendSpecialRewardUnlocked", value); } }

    /// <summary>
    /// JSON list of PlayFab ids still to add as friends.
    /// </summary>
    public static string FriendWaitingList { get { return PlayerPrefs.GetString("FriendWaitingList"); } set { PlayerPrefs.SetString("FriendWaitingList", value); } }

    /// <summary>
    /// JSON object of PlayFab id to whether that friend's code reward can still be collected.
    /// </summary>
    public static string CollectedFriendCodeRewardList { get { return PlayerPrefs.GetString("CollectedFriendCodeRewardList"); } set { PlayerPrefs.SetString("CollectedFriendCodeRewardList", value); } }
    /// <summary>
    /// Per PlayFab id; a null id reads false.
    /// </summary>
    public static bool GetSendOrReceiveFriendCode(string playFabId) { return GetById("SendOrReceiveFriendCode", playFabId, false); }
    public static void SetSendOrReceiveFriendCode(string playFabId, bool received) { SetById("SendOrReceiveFriendCode", playFabId, received); }
    #endregion

    #region PlayerPrefs forms
    private static bool GetBool(string key, bool defaultValue)
    {
        // The default goes in as 1 or 0, so an absent key returns defaultValue, and any nonzero
        // stored int counts as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    private static long GetLong(string key)
    {
        long value;
        // An absent key or text that is not an integer reads 0. InvariantCulture keeps the result
        // from depending on the device locale; NumberStyles.Integer allows a sign and surrounding
        // white space but no thousands separators.
        return long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    private static void SetLong(string key, long value)
    {
        // Written in invariant form so GetLong parses it back on any device locale.
        PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
    }

    // Round-trip text keeps every bit of the double, however large the value grows.
    private static double GetDouble(string key)
    {
        double value;
        // NumberStyles.Float accepts the exponent form "R" writes for large or small values, such
        // as 1E+300; text that does not parse reads 0.
        return double.TryParse(PlayerPrefs.GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    private static void SetDouble(string key, double value)
    {
        // InvariantCulture fixes the decimal point as '.', matching the parse in GetDouble.
        PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    // Each key's last table, with the text it was read from or written as.
    private static readonly Dictionary<string, KeyValuePair<string, object>> tables = new Dictionary<string, KeyValuePair<string, object>>();

    private static Dictionary<string, T> GetTable<T>(string key)
    {
        // Read on every call; only this text comparison decides whether the cached table is still
        // valid.
        string json = PlayerPrefs.GetString(key);
        KeyValuePair<string, object> last;
        Dictionary<string, T> table;
        // The cache is reused only when the stored text equals the cached text and the cached
        // table has the requested type. Any other writer of the key, or DeleteKey, therefore
        // forces a fresh parse.
        if (tables.TryGetValue(key, out last) && last.Key == json && (table = last.Value as Dictionary<string, T>) != null)
        {
            // The cached instance itself is returned, so SetById can change it in place.
            return table;
        }
        // A missing key starts an empty table; text that is not a JSON object makes
        // DeserializeObject throw, and the exception reaches the caller.
        table = string.IsNullOrEmpty(json) ? new Dictionary<string, T>() : JsonConvert.DeserializeObject<Dictionary<string, T>>(json);
        // Caches the parsed table under its source text. Tables are cached by the full key, so
        // each journey's copy has its own entry.
        tables[key] = new KeyValuePair<string, object>(json, table);
        return table;
    }

    private static T GetById<T>(string key, string id, T defaultValue)
    {
        T value;
        // A null id returns the default before any table is read.
        return id != null && GetTable<T>(key).TryGetValue(id, out value) ? value : defaultValue;
    }

    private static void SetById<T>(string key, string id, T value)
    {
        Dictionary<string, T> table = GetTable<T>(key);
        // Changes the cached table in place. A null id makes the Dictionary indexer throw
        // ArgumentNullException.
        table[id] = value;
        // The whole table is serialized on each write, so the cost grows with the number of ids
        // under the key.
        string json = JsonConvert.SerializeObject(table);
        PlayerPrefs.SetString(key, json);
        // Caches the new text with the table, so the next GetTable matches it and skips parsing.
        // The change reaches disk only at the next flush.
        tables[key] = new KeyValuePair<string, object>(json, table);
    }
    #endregion
}
