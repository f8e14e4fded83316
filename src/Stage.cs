/*
 * Tracks the current round and derives from it the stage number, the stage definition from
 * DataCenter, monster and boss hit points, gold rewards and enemy progress within a wave.
 * UpdateInfo caches the round-dependent base values, while DataCenter multipliers are applied
 * fresh on each getter read. NextRound advances the round, writes the finished round to GameSave
 * and swaps the stage data at stage boundaries or on a random skip. Preload fills a prefab cache
 * for the current stage's monsters and bosses.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class Stage
{
    private ObscuredInt currentRound;
    private StageData data;
    private float bossHpModifier;
    private float bossGoldModifier;

    public Stage()
    {
        
        // Resumes at the round after the last saved one, never beyond MaxStage. UpdateInfo and
        // RefreshStage both read currentRound, and Preload reads the data that RefreshStage sets,
        // so this order is required.
        currentRound = Mathf.Min (GameSave.TotalRound + 1, GameSetting.MaxStage); 
		CurrentIndexOfEnemy = GameSave.EnemyIndex;

        UpdateInfo();
        RefreshStage();
        Preload();
    }

    public int EnemyCount{get;set;}
    public StageData Data
    {
        get
        {
            return data;
        }
    }

    public GestureShape EffectSymbol
    {
        get
        {
            return data.ShapePattern;
        }
    }

    private void RefreshStage()
    {
        // CurrentStage is 1-based and wraps over the list: with 5 entries, stage 7 uses index 6 %
        // 5 = 1.
        data =  DataCenter.StageList[(CurrentStage-1)%DataCenter.StageList.Count];
    }

	public Dictionary<string,GameObject> EnemyPool {get; private set;}
    public bool NextRound()
    {
        // Records the round just finished before advancing.
        GameSave.TotalRound = currentRound;

        currentRound = Mathf.Min(currentRound+1,GameSetting.MaxStage);
        CurrentIndexOfEnemy = 0;

        UpdateInfo();

        bool result = false;
        // True when the new round is the first of a stage: with RoundInStage 5, round 6 gives 5 %
        // 5 = 0.
        if ( (CurrentRound - 1) % GameSetting.RoundInStage == 0)
        {
            RefreshStage();
            result = true;
        }

        // The skip chance depends on the round's last digit. On a hit the data is refreshed and
        // the method recurses, which saves and advances again. The recursive call sits left of the
        // ||, so it always runs.
        float skipChance = DataCenter.Instance.SkipStageModifier(currentRound % 10);
        if(UnityEngine.Random.Range (0.0f,1.0f) < skipChance)
        {
            Debug.Log ("skip stage "+currentRound);
            RefreshStage();
            result = NextRound() || result;
        }
        
        return result;
    }

    public int BackgroundIndex
    {
        get
        {
            return data.BackgroundIndex;
        }
    }

    public int CurrentRound
    {
        get{return currentRound;}
    }
    public int CurrentStage
    {
        // With RoundInStage 5, rounds 1 to 5 are stage 1, and round 7 is 6 / 5 + 1 = 2.
        get{return (currentRound-1) / GameSetting.RoundInStage + 1;}
    }

    public int BossId
    {
        get
        {
            // Each round in a stage has its own boss: with RoundInStage 5, round 7 uses
            // BossIds[1].
            return data.BossIds[(CurrentRound-1) % GameSetting.RoundInStage];
        }
    }

    public int CurrentIndexOfEnemy { get ; set; }
    public bool IsBoss
    {
        get
        {
            // The boss comes once the index passes EnemyCount; BossReady below makes the same test
            // without the IsOnProgress flag.
            return CurrentIndexOfEnemy > EnemyCount && GameSave.IsOnProgress;
        }
    }

    public bool BossReady
    {
        get
        {
            return  CurrentIndexOfEnemy > EnemyCount;
        }
    }

    public int EnemyId
    {
        get
        {
            // Random.Range with ints excludes the maximum, so any pool entry may be picked, and
            // each read can return a different id.
            return data.MonsterPool[Random.Range(0, data.MonsterPool.Count)];
        }
    }

    public float StageProgress
    {
        get
        {
            // Clamped to 1 once the index passes EnemyCount into the boss phase.
            return Mathf.Min(1, CurrentIndexOfEnemy / (float)EnemyCount);
        }
    }

    public string Description
    {
        get 
        {
            // Clamps the shown count, giving "10 / 10" with EnemyCount 10 while the boss is up.
            return Mathf.Min(CurrentIndexOfEnemy,EnemyCount) + " / " + EnemyCount;
        }
    }

    public double MonsterHp{ get; private set;}
    public double BossHp
	{
		get
		{
			// Combines the cached MonsterHp and boss modifier with the artifact life modifier read
			// on each call: 100 × 10 × (1 + 0.2) = 1200.
			return MonsterHp * bossHpModifier * (1+DataCenter.Instance.ArtifactEffect.BossLifeModifier);
		}
	}
    public double BaseMonsterGold { get; private set; }
    public double MonsterGold
	{
		get
		{
			return BaseMonsterGold * DataCenter.Instance.MonsterGoldMultiplier;
		}
	}
    public double BaseChestGold { get; private set; }
	public double ChestGold
	{
		get
		{
			return BaseChestGold * DataCenter.Instance.TreasureGoldMultiplier;
		}
	}

    public double BaseBossGold
    {
        get
        {
            return BaseMonsterGold * bossGoldModifier;
        }
    }

    public double BossGold
	{
		get
		{
			return BaseBossGold * DataCenter.Instance.BossGoldMultiplier;
		}
	}

	public double TotalStageMonsterGold
    {
        get
        {
			return  GameSetting.GetTotalStageMonsterGold(MonsterGold, ChestGold, BossGold,
                                                         DataCenter.Instance.TreasureChance,
                                                         DataCenter.Instance.ArtifactEffect.BonusGoldChanceModifier);
        }
    }

	/// <summary>
	/// Repeats the UpdateInfo and gold-getter chain for any round without changing this stage's
	/// state.
	/// </summary>
	public double TotalStageMonsterGoldAtRound(int round)
	{
		float treasureChance = DataCenter.Instance.TreasureChance;
		float bonusChance = DataCenter.Instance.ArtifactEffect.BonusGoldChanceModifier;
		double hp = GameSetting.GetMonsterHp(round);
		double baseMonsterGold = GameSetting.GetMonsterGold(round, hp);
		double monsterGold = baseMonsterGold * DataCenter.Instance.MonsterGoldMultiplier;
		double chestGold = GameSetting.GetChestGold(baseMonsterGold) * DataCenter.Instance.TreasureGoldMultiplier;
		double bossGold = baseMonsterGold  * GameSetting.GetBossGoldModifier(round) *  DataCenter.Instance.BossGoldMultiplier;
		
		return  GameSetting.GetTotalStageMonsterGold(monsterGold, chestGold, bossGold, treasureChance, bonusChance);
	}



    public void UpdateInfo()
    {
        // MonsterHp is computed first because monster gold is derived from it, and chest gold is
        // derived from monster gold.
        MonsterHp = GameSetting.GetMonsterHp((int)currentRound);
        BaseMonsterGold = GameSetting.GetMonsterGold((int)currentRound, MonsterHp);
        BaseChestGold = GameSetting.GetChestGold(BaseMonsterGold);
        bossHpModifier = GameSetting.GetBossHpModifier((int)currentRound);
        bossGoldModifier = GameSetting.GetBossGoldModifier((int)currentRound);

        // EnemyCount is reloaded here, so it follows DataCenter at each round change.
        EnemyCount = DataCenter.Instance.EnemyCountInWave;
    }

    public void Preload()
    {
        // A new cache replaces any earlier one. It is keyed by prefab name, so enemies that share
        // a prefab are loaded once, and a missing or non-GameObject resource is stored as null.
        EnemyPool = new Dictionary<string, GameObject>();
        foreach(int  enemyId in data.MonsterPool)
        {
            EnemyData enemyData = DataCenter.EnemyDataDic[enemyId];
            string enemyPrefabName = enemyData.PrefabName;
            if(!EnemyPool.ContainsKey (enemyPrefabName))
            {
                EnemyPool.Add(enemyPrefabName, Resources.Load("Prefab/Enemies/"+ enemyPrefabName) as GameObject);
            }
        }
        foreach(int enemyId in data.BossIds)
        {
            EnemyData enemyData = DataCenter.EnemyDataDic[enemyId];
            string enemyPrefabName = enemyData.PrefabName;
            if(!EnemyPool.ContainsKey (enemyPrefabName))
            {
                EnemyPool.Add(enemyPrefabName, Resources.Load("Prefab/Enemies/"+ enemyPrefabName) as GameObject);
            }
        }
    }
}
