/*
 * Central game-wide constants, tuning values and balance formulas, many of which switch on
 * GameSave's current journey. The formulas for monster HP and gold, boss modifiers, artifact
 * prices, prestige bonuses and revive cost return doubles or round up through PGMath.CeilToLong.
 * Configuration text is loaded from Resources on each property read, and CurrentJourneyConfigName
 * swaps the path for journeys that have their own data file. Array-valued properties build a new
 * array on every read, so a caller can change the result without affecting later reads.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public static class GameSetting {
	/// <summary>
	/// Each unit string is a TextMeshPro sprite tag plus a trailing space, placed before an amount;
	/// the index refers to the sprite asset returned by GetSpriteAsset.
	/// </summary>
	public const string CoinUnit = "<sprite=0> ";
	public const string GemUnit = "<sprite=1> ";
	public const string KeyUnit = "<sprite=2> ";
	public const string VideoIcon = "<sprite=3> ";
	public const string CircleVideoIcon = "<sprite=4> ";
	public const string TPUnit = "<sprite=5> ";
	public const string ArrowIcon = "<sprite=6> ";
	public const string PotionIcon = "<sprite=7> ";

	public const int MaxHeroCount = 20;
	public const int localNotificationTime1 = 21600;
	public const int localNotificationTime2 = 43200;
	public const float GesturePremiumDPSModifier = 0.5f;
	public const float GestureAdvanceDPSModifier = 0.2f;
	public const int PelreRaGemReward = 5;
	public const float PelreRaMasterDamageModifierReward = 1.0f;
	public const float PelreRaHemanTapDamageModifierReward = 0.5f;
	public const float WeaponCollectionModifier = 5f;
	public const int WeaponDrawLimit = 10;
	public const int RateCounter = 500;

	public const float baseUniqueSkillChance = 0.01f;
	public const float uniqueSkillDamageModifier = 1000f;

	public const int PlayFabFriendLimitation = 100;
	public const int FriendReward = 10;

	public const int FriendMainRewardRequirement = 2;
	public const int FriendMainRewardSetId = 21;

	public const int FriendSpecialRewardRequirement = 3;
	public const int FriendSpecialRewardSetId = 20;

	#region COPPA
	/// <summary>
	/// Not initialized here, so it is null until assigned.
	/// </summary>
	public static Dictionary<string, bool> COPPACountryList;
	#endregion

	/// <summary>
	/// Unlike the const values above, these are writable statics and can be changed at run time.
	/// </summary>
	public static int FreeUpgradeResetInterval = 21600;
	public static int FreeUpgradeDuration = 1800;
	public static float FreeUpgradeChance = 0.005f;
	public static int FreeUpgradeMinTime = 10800;
	public static int FreeUpgradeMaxTime = 21600;
	public static bool didReceiveGeoIp = false;

	/// <summary>
	/// Both colors have alpha 0.
	/// </summary>
	public static readonly Color32 NormalDamageColor = new Color32(255, 255, 255, 0);
	public static readonly Color32 CriticalDamageColor = new Color32(224, 49, 49, 0);

	/// <summary>
	/// Coin and BlueCoin share the coin sprite; any other currency gets an empty string, so its
	/// amount shows without an icon.
	/// </summary>
	public static string GetUnit(Currency type) {
		switch (type) {
			case Currency.Coin:
			case Currency.BlueCoin:
				return CoinUnit;
			case Currency.Gem:
				return GemUnit;
			case Currency.Key:
				return KeyUnit;
			case Currency.TournamentPoint:
				return TPUnit;
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Each journey has its own sprite asset, so the same sprite indices in the unit strings
	/// resolve to that journey's icons; the asset is loaded from Resources on every call.
	/// </summary>
	public static TMP_SpriteAsset GetSpriteAsset() {
		string path = null;
		if (!GameSave.IsSecondJourney)
		{
			path = "TextMeshSprites/icon_curreny";
		}
		else
		{
			path = "TextMeshSprites/icon_2nd_curreny";
		}
		return Resources.Load<TMP_SpriteAsset>(path);
	}

	//Random Seed
	public static int ArtifactRandomSeedMax { get { return 9653451; } }
	//Auto-Tap
	public static int AutoTapMax { get { return 15; } }
	//Slash Attack
	public static float SlashAttackMinInterval { get { return 0.0667f; } }
	//Offline Claim
	public static int OfflineClaimTimeRequest { get { return 300; } }
	//Stage
	public static int RoundInStage { get { return 5; } }
	public static int EnemyCountInWave {
		get {
			return 10;
		}
	}

#region Critical
	public static float BaseCriticalDamageChance { get { return 0.01f; } }
	public static float BaseCriticalDamageModifier { get { return 10f; } }
	/// <summary>
	/// The cap is 1.00 in the first journey and 0.50 in any other journey.
	/// </summary>
	public static float MaxCriticalDamageChance { get { return GameSave.IsFirstJourney ? 1.00f : 0.50f; } }
#endregion Critical

#region Chest
	public static float BaseChestMonsterChance { get { return GameSave.IsFirstJourney ? 0.02f : 0.01f; } }
#endregion Chest
#region Boss
	public static float BaseBossTime { get { return GameSave.IsFirstJourney ? 30.0f : 10.0f; } }
#endregion Boss

	public static float EvolveMultiplier { get { return 25000000.0f; } }

	/// <summary>
	/// Unlike most journey switches here, the first journey has the lower value, 0.02 against 0.1.
	/// </summary>
	public static float BaseHeroDeathChance { get { return GameSave.IsFirstJourney ? 0.02f : 0.1f; } }
	//Hero Evolve
	public static int HeroEvolveRequiredLevel { get { return 1000; } }
	//Skill Tree
	public static int ActiveSkillCount { get { return 11; } }
	public static int PassiveSkillCount { get { return 8; } }
	/// <summary>
	/// Both this array and EvolveLevelFrame have five entries.
	/// </summary>
	public static int[] EvolveLevel { get { return new int[] { 0, 1, 3, 5, 7 }; } }
	public static string[] EvolveLevelFrame { get { return new string[] { "menu_data_frame", "menu_data_frame_bronze", "menu_data_frame_silver", "menu_data_frame_gold", "menu_data_frame_rainbow" }; } }
	//Relics
	public static int DropRelicsAfterStage { get { return 10; } }
	public static int DropRelicsEvery_X_Stage { get { return 10; } } //Drop every X stage
	public static int DropRelicsCount { get { return 3; } } //Drop count
	//Monster
	public static float[] BossMonsterHpModifier { get { return new float[] { 3f, 6f, 10f, 15f, 20f }; } }
	//Gold
	public static float GoldBonusModifier { get { return 10f; } }
	public static float BaseBonusGoldChance { get { return 0.01f; } }

	/// <summary>
	/// Thresholds must stay in ascending order, because GetSkillUnlockedCount stops at the first
	/// one above the level.
	/// </summary>
	public static int[] PassiveUnlockLevel { get { return new int[] { 10, 25, 50, 100, 200, 400, 800 }; } }

	/// <summary>
	/// Returns the index of the first threshold above level, or the full length once all are
	/// reached. Level 60 passes 10, 25 and 50 and stops at 100, giving 3; level 800 or more gives
	/// 7, and a level below 10 gives 0.
	/// </summary>
	public static int GetSkillUnlockedCount(int level)
    {
		for (int i = 0; i < PassiveUnlockLevel.Length; i++)
        {
			if (PassiveUnlockLevel[i] > level)
            {
				return i;
			}
		}
		return PassiveUnlockLevel.Length;
	}

	//Monster
	public static int ChestMonsterId { get { return 22; } }

	public static int MinimumMonster { get { return 1; } }

	//Shadow Clone Frequency
	public static float ShadowCloneFrequency { get { return 0.2f; } }
	// ====================================== Revive ===============================
	public static float ReviveDiscount { get { return 0.7f; } }
	// ====================================== Fairy ===============================
	public static float FairyFrequency { get { return 75f; } }
	public static float FairyTimeout { get { return 10f; } }

	// ====================================== Prestige ===============================
	public static int PrestigeRequirementLevel { get { return 400; } }
	public static int PrestigeRequirementMinHeroId { get { return 10; } }

	// ================================= Weak point =================================
	public static float BaseWeakPointDamageModifier { get { return GameSave.IsFirstJourney ? 50.0f : 100.0f; } }
	public static float BaseWeakPointProbability { get { return GameSave.IsFirstJourney ? 0.25f : 0.50f; } }
	public static float BaseWeakPointRadius { get { return 1.5f; } }
	public static float BaseWeakPointSpeed { get { return 1.0f; } }
	public static float BaseWeakPointDuration { get { return 7.5f; } }
	public static float BaseWeakPointSize { get { return 1.0f; } }
	public static float MaxWeakPointCount { get { return 1.0f; } }

	// ====================================== Achievement ===============================
	public static int AchievementMaxLevel { get { return 5; } }
	public static int[] AchievementRewardList { get { return new int[] { 1, 5, 10, 25, 50 }; } }

	public static int MaxStage { get { return 3500; } }

	public static float SpecialCoinChance { get { return 0.005f; } }

	/// <summary>
	/// HP grows by a factor of 1.57 per round through round 156 and by 1.2 per round after that;
	/// round 0 gives 5 and round 1 gives ceil(5 × 1.57) = 8.
	/// </summary>
	public static double GetMonsterHp(int round)
    {
		//Code after round 156 is to prevent value overflow
		return System.Math.Ceiling(5.0 * System.Math.Pow(1.57, System.Math.Min(round,156)) * System.Math.Pow(1.2, System.Math.Max(round - 156, 0)));
	}

	/// <summary>
	/// Cycles through the five BossMonsterHpModifier entries, with round 1 using the first; every
	/// 100th round is multiplied by 10 in the second journey and by 2.5 otherwise. Round 7 uses
	/// index 1, giving 6, and round 100 uses index 4, giving 20 × 2.5 = 50, or 200 in the second
	/// journey.
	/// </summary>
	public static float GetBossHpModifier(int round)
    {
		return BossMonsterHpModifier[(round - 1) % BossMonsterHpModifier.Length] * ((round % 100 == 0) ? ((GameSave.IsSecondJourney)? 10 : 2.5f) : 1f);
	}

	/// <summary>
	/// Gold is a fraction of monster HP: 0.015 in the first journey and 0.01 otherwise, plus 0.005
	/// for each round below 10, and past round 2600 it shrinks by 0.8912509381 per round.
	/// First-journey round 1 uses 0.015 + 0.045 = 0.06 of HP.
	/// </summary>
	public static double GetMonsterGold(int round, double monsterHp)
    {
		if (GameSave.IsFirstJourney)
			return System.Math.Ceiling(monsterHp * (0.015 + 0.005 * System.Math.Max(10 - round, 0)) * System.Math.Pow(0.8912509381, System.Math.Max(0, round - 2600)));
		return System.Math.Ceiling(monsterHp * (0.01 + 0.005 * System.Math.Max(10 - round, 0)) * System.Math.Pow(0.8912509381, System.Math.Max(0, round - 2600)));
	}

	/// <summary>
	/// Uses the same five-step cycle as boss HP but halved and without the 100th-round multiplier,
	/// so round 5 gives 20 × 0.5 = 10.
	/// </summary>
	public static float GetBossGoldModifier(int round)
    {
		return BossMonsterHpModifier[(round - 1) % BossMonsterHpModifier.Length] * 0.5f;
	}

	public static double GetChestGold(double monsterGold)
	{
		return monsterGold * 10;
	}

	/// <summary>
	/// Expected gold for one stage: EnemyCountInWave enemies split between chests and normal
	/// monsters by treasureChance, plus one boss, all scaled by the expected bonus multiplier
	/// chance × GoldBonusModifier + (1 − chance). A bonus chance of 0.1 gives a multiplier of 0.1 ×
	/// 10 + 0.9 = 1.9.
	/// </summary>
	public static double GetTotalStageMonsterGold(double monsterGold, double chestGold, double bossGold, float treasureChance, float totalArtifactBonusGoldChance)
	{
		return (GameSetting.EnemyCountInWave * treasureChance * chestGold
									+ GameSetting.EnemyCountInWave * (1 - treasureChance) * monsterGold
										+ bossGold) * (totalArtifactBonusGoldChance * GameSetting.GoldBonusModifier + (1 - totalArtifactBonusGoldChance));
	}

	/// <summary>
	/// Grows as (count + 2) × 1.25^(count + 1), rounded up: count 0 gives ceil(2.5) = 3 and count 1
	/// gives ceil(4.6875) = 5.
	/// </summary>
	public static long GetNextArtifactPrice(int count)
    {
		return PGMath.CeilToLong((count + 2) * System.Math.Pow(1.25, count + 1));
    }

	/// <summary>
	/// Power curve per level, costCoX × (level + 1)^costCoY, rounded up.
	/// </summary>
	public static long GetArtifactUpgradePrice(int level, float costCoX, float costCoY)
    {
		return PGMath.CeilToLong( costCoX * System.Math.Pow(level + 1, costCoY));
	}

	/// <summary>
	/// 1.5^count, capped at 75 before rounding up: count 0 gives 1, count 3 gives ceil(3.375) = 4,
	/// and from count 11 onward the result stays 75.
	/// </summary>
	public static long GetArtifactSellPrice(int count)
    {
		return PGMath.CeilToLong(System.Math.Min(75, System.Math.Pow(1.5, count)));
	}

	/// <summary>
	/// Adds up what an artifact cost: its purchase price at count − 1 plus every upgrade from level
	/// 1 to level − 1. Level 3 sums the purchase price and the upgrades at levels 1 and 2, and
	/// level 0 or below returns 0.
	/// </summary>
	public static long GetArtifactReturnValue(int level, int count, float costX, float costY)
    {
		if (level >= 1)
        {
			long coin = GetNextArtifactPrice(count - 1);
			for (int i = 1; i < level; i++)
			{
				coin += GetArtifactUpgradePrice(i, costX, costY);
			}
			return coin;
		}
		return 0;
    }

	/// <summary>
	/// One bonus unit for each started 100 total levels, so 250 gives ceil(2.5) = 3.
	/// </summary>
	public static long GetPrestigeHeroLevelBonus(int totalLevel)
    {
		return PGMath.CeilToLong(totalLevel / 100.0f);
	}

	/// <summary>
	/// Rounds the stage count up to whole blocks of 15, raises that to the power 1.7 and rounds up
	/// again: round 30 gives 2^1.7 ≈ 3.25, so 4, and round 31 gives 3^1.7 ≈ 6.47, so 7.
	/// </summary>
	public static long GetPrestigeStageCompletionBonus(int round)
    {
		return PGMath.CeilToLong(System.Math.Pow(System.Math.Ceiling(round / 15.0f), 1.7f));
	}

	/// <summary>
	/// Grows linearly with the hero id, so id 3 gives 5400.
	/// </summary>
	public static int GetReviveTime(int heroId)
    {
		return heroId * 1800;
    }

	/// <summary>
	/// One cost unit for each started 180 of remaining time: 900 gives 5 and 1000 gives ceil(5.56)
	/// = 6.
	/// </summary>
	public static long GetReviveCost(float remainTime)
    {
		return PGMath.CeilToLong(remainTime / 180f);
    }

	public static int SecondJourneyHemanLevelRequirement { get { return 1000; } }

	/// <summary>
	/// Only the second journey has overrides, and only for these seven paths; any other journey or
	/// path falls back to the default in CurrentJourneyConfigName.
	/// </summary>
	public static Dictionary<GameSave.Journey, Dictionary<string, string>> journeyConfigDict = new Dictionary<GameSave.Journey, Dictionary<string, string>>
		{
			{ GameSave.Journey.SecondJourney, new Dictionary<string, string>
				{
					{ "GameSetting/ArtifactsConfiguration", "GameSetting/ArtifactsConfiguration2" },
					{ "GameSetting/ActiveSkillConfiguration", "GameSetting/ActiveSkillConfiguration2" },
					{ "GameSetting/StageConfiguration", "GameSetting/StageConfiguration2" },
					{ "GameSetting/EnemyConfiguration", "GameSetting/EnemyConfiguration2" },
					{ "GameSetting/HeroConfiguration", "GameSetting/HeroConfiguration2" },
					{ "GameSetting/StoreConfiguration", "GameSetting/StoreConfiguration2" },		
					{ "GameSetting/SpeechMatchConfiguration", "GameSetting/SpeechMatchConfiguration2" }
				}
			}
		};

	/// <summary>
	/// Two-step lookup, first the current journey's table and then the override for this path; a
	/// miss at either step returns defaultName unchanged. In the second journey
	/// "GameSetting/HeroConfiguration" becomes "GameSetting/HeroConfiguration2", while
	/// "GameSetting/TaskConfiguration" stays as it is.
	/// </summary>
	public static string CurrentJourneyConfigName(string defaultName)
	{
		Dictionary<string, string> journeyConfig;
		if (!journeyConfigDict.TryGetValue(GameSave.CurrentJourney, out journeyConfig))
			return defaultName;

		string configName;
		if (!journeyConfig.TryGetValue(defaultName, out configName))
			return defaultName;

		return configName;
	}

	/// <summary>
	/// Each configuration property below maps its path through CurrentJourneyConfigName, loads the
	/// TextAsset from Resources on every read and returns its text without caching it.
	/// </summary>
	public static string SpeechMatchConfiguration
	{
		get
		{
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/SpeechMatchConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string CustomizationContentConfiguration
    {
		get
        {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/CustomizationContentConfiguration")) as TextAsset;
			return _resourceData.text;
        }
    }
	public static string CustomizationMenuConfiguration
	{
		get
		{
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/CustomizationMenuConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string CustomizationConfiguration
	{
		get
		{
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/CustomizationConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string StoreConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName ("GameSetting/StoreConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string StageConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/StageConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string AchievementsConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/AchievementsConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string HeroConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/HeroConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string EnemyConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/EnemyConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string OfflineBonusConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/OfflineBonusConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string ArtifactsConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/ArtifactsConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string ArtifactsRarityConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/ArtifactsRarityConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PrestigeConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/PrestigeConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string ActiveSkillConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/ActiveSkillConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PassiveSkillConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/PassiveSkillConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PassiveSkillTypeConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/PassiveSkillTypeConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string FairyEffectConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/FairyEffectConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string TaskConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/TaskConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string TaskStepConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName ("GameSetting/TaskStepConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string DailyRewardConfiguration{
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName ("GameSetting/DailyRewardConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string DrawingPatternConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/DrawingPatternConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PatternConfiguration { 
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/PatternConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PelreRaConfiguration {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/PelreRaConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string WeaponConfiguration{
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName ("GameSetting/WeaponConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}
	public static string PrizeConfiguration{
		get {
			TextAsset _resourceData = Resources.Load (CurrentJourneyConfigName("GameSetting/WinterfestPrizesConfiguration")) as TextAsset;
			return _resourceData.text;
		}
	}

	public static string Cargo {
		get {
			TextAsset _resourceData = Resources.Load(CurrentJourneyConfigName("GameSetting/JsonFile")) as TextAsset;
			return _resourceData.text;
		}
	}

	/// <summary>
	/// True whenever Unity reports carrier or local-network reachability; this alone does not
	/// confirm that any server answers.
	/// </summary>
	public static bool IsNetwork
	{
		get
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
}
