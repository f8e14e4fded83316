/*
 * Keeps the player's live game state in one scene-wide object: currencies, the heroes and the main
 * hero with their computed damage, combined bonuses from artifacts, passive skills and
 * customization, and the current stage and enemy. It also forwards static table lookups to a
 * DataConfigurations held per journey. Awake calls InitDataCenter, which restores saved purchases,
 * builds the heroes, computes every cached modifier and damage value in dependency order, creates
 * the stage and then raises AllDataReady. Purchases and upgrades write levels to GameSave and then
 * call UpdateData with a GameProperty, which recomputes only the cached values that depend on it.
 * Attack methods read those cached values and pass damage to the one shared Enemy, while Save and
 * Load copy currencies and customization bits to and from GameSave.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CalviNor;
using System.Security;
using Simoleon.Util;


/// <summary>
/// Runtime singleton whose cached fields are only as current as the last UpdateData call that
/// touched them; readers get stored values, not values computed on demand.
/// </summary>
public class DataCenter : GameSaveObject {
    protected static DataCenter instance;
    /// <summary>
    /// Returns the instance set in Awake; before that it searches the scene with FindObjectOfType,
    /// and it can still return null if no DataCenter exists yet.
    /// </summary>
    public static DataCenter Instance {
        get {
            if (instance == null)
            {
                instance = (DataCenter)FindObjectOfType(typeof(DataCenter));
            }
            return instance;
        }
    }

    /// <summary>
    /// Static, so it outlives the instance: it is raised at the end of InitDataCenter and lowered
    /// in OnDestroy, and other code can check it before reading stage or damage data.
    /// </summary>
    public static bool AllDataReady = false;

    /// <summary>
    /// base.Awake runs first, then instance is assigned before InitDataCenter, so calls made during
    /// initialization that go through Instance, such as RestoreCustomizationEffect, get this object
    /// rather than a scene search.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        instance = this;
        InitDataCenter();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Clears the static ready flag so nothing reads stale data after this object is gone.
        AllDataReady = false;
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the static timer event from calling a
    /// disabled or destroyed instance; each tick moves the damage gathered since the last tick into
    /// UserDPSCounter.
    /// </summary>
    private void OnEnable()
    {
        InGameTimer.ReactionTimeUpdate += UpdateUserDPS;
    }

    private void OnDisable()
    {
        InGameTimer.ReactionTimeUpdate -= UpdateUserDPS;
    }

    /// <summary>
    /// Order matters: artifacts first because their effect feeds nearly every later modifier and
    /// skill timing; heroes before passive skills because the restore walks HeroDic; passive and
    /// customization before the gold and critical modifiers that read them; hero info before
    /// TotalHeroDPS, and TotalHeroDPS before the main hero, whose tap damage includes a share of
    /// it.
    /// </summary>
    public void InitDataCenter()
    {
        RestorePurchasedArtifactData();
        GenerateAllHeroes();
        RestorePurchasedPassiveSkillData();
        RestoreCustomizationEffect();
        UpdateCriticalDamageModifier();
        UpdateCriticalChance();
        UpdateMonsterGoldModifier();
        UpdateBossGoldModifier();
        UpdateChestChance();
        UpdateChestGoldModifier();
        UpdateAllActiveSkillData();
        UpdatePurchasedHeroInfo();
        UpdateTotalHeroDPS();
        UpdateMainHeroInfo();
        // EnemyCountInWave depends on the artifact stage monster modifier, so the saved index is
        // clamped only after artifacts are restored; for example, if the wave shrank to 8 and the
        // save holds index 9, it becomes 8 and the in-progress flag is cleared.
        if (GameSave.EnemyIndex >= EnemyCountInWave)
        {
            GameSave.EnemyIndex = EnemyCountInWave;
            GameSave.IsOnProgress = false;
        }
        // The stage is built last, after all modifiers exist, and AllDataReady is raised only
        // after it.
        InitStage();
        AllDataReady = true;
        Debug.Log("DataCenter Initialized");
    }

    /// <summary>
    /// Start runs after Awake; on the first start after a time travel it clears the flag and, when
    /// the gold-after-prestige modifier rounds up to at least 1, sets gold to the total monster
    /// gold of that many rounds. For example 2.3 gives goldRound 3, and the balance is replaced,
    /// not added to.
    /// </summary>
    private void Start()
    {
        if (GameSave.IsTimeTravelling)
        {
            GameSave.IsTimeTravelling = false;
            int goldRound = Mathf.CeilToInt(this.ArtifactEffect.GoldAfterPrestigeModifier);
            if (goldRound >= 1)
            {
                mainCurrency = CurrentStage.TotalStageMonsterGoldAtRound(goldRound);
            }
        }
    }

    /// <summary>
    /// One configuration per journey, created on first access; being static it lasts across scene
    /// reloads.
    /// </summary>
    private static Dictionary<GameSave.Journey, DataConfigurations> dataConfigurations =
            new Dictionary<GameSave.Journey, DataConfigurations>();
    
    /// <summary>
    /// Every static table accessor below goes through this property, so all of them follow
    /// GameSave.CurrentJourney; a journey seen for the first time gets a new DataConfigurations
    /// from its default constructor.
    /// </summary>
    public static DataConfigurations CurrentDataConfiguration
    {
        get
        {
            DataConfigurations dataConfiguration;
            if (!dataConfigurations.TryGetValue(GameSave.CurrentJourney, out dataConfiguration))
            {
                dataConfiguration = new DataConfigurations();
                dataConfigurations[GameSave.CurrentJourney] = dataConfiguration;
            }
            return dataConfiguration;
        }
    }
    
    /// <summary>
    /// Raised with the new hero DPS total, the main hero's tap damage and the summed user DPS;
    /// being static events, subscribers stay attached until they remove themselves.
    /// </summary>
    public static event MethodDouble OnHeroDPSUpdated;
    public static event MethodDouble OnMainHeroDPSUpdated;
    public static event MethodDouble OnTotalDPSUpdated;

    public static void RefreshCustomizationJson() {
        CurrentDataConfiguration.RefreshCustomizationJson();
    }

    public static Dictionary<string, CustomizationContentData> CustomizationContentDic
    {
        get { return CurrentDataConfiguration.CustomizationContentDic; }
    }

    public static Dictionary<int, Dictionary<string, List<string>>> CustomizationContentHelperDic
    {
        get { return CurrentDataConfiguration.CustomizationContentHelperDic; }
    }

    public static Dictionary<GestureShape, PatternData> PatternDataMapDic
    {
        get { return CurrentDataConfiguration.PatternDataMapDic; }
    }

    public static Dictionary<int, PelreRaData> PelreRaDataDic
    {
        get { return CurrentDataConfiguration.PelreRaDataDic; }
    }

    public static Dictionary<int, List<Shape>> PatternMapDic
    {
        get { return CurrentDataConfiguration.PatternMapDic; }
    }

    /// <summary>
    /// Delegates to the current journey's configuration; what it builds and whether it stores the
    /// result is up to that class.
    /// </summary>
    public static Dictionary<int, List<Shape>> GeneratePatternMap()
    {
        return CurrentDataConfiguration.GeneratePatternMap();
    }

    public static Dictionary<int, DailyRewardData> DailyRewardDataDic
    {
        get { return CurrentDataConfiguration.DailyRewardDataDic; }
    }

    public static Dictionary<int, FairyEffectData> FairyDataDic
    {
        get { return CurrentDataConfiguration.FairyDataDic; }
    }

    public static Dictionary<int, PassiveSkillTypeData> PassiveSkillTypeDataDic
    {
        get { return CurrentDataConfiguration.PassiveSkillTypeDataDic; }
    }

    public static Dictionary<int, EnemyData> EnemyDataDic
    {
        get { return CurrentDataConfiguration.EnemyDataDic; }
    }

    public static Dictionary<int, ActiveSkillData> ActiveSkillDataDic
    {
        get { return CurrentDataConfiguration.ActiveSkillDataDic; }
    }

    public static Dictionary<int, ArtifactData> ArtifactDataDic
    {
        get { return CurrentDataConfiguration.ArtifactDataDic; }
    }

    /// <summary>
    /// Count of artifacts eligible for the draw; AvailableArtifactCount subtracts the owned
    /// eligible ones from it.
    /// </summary>
    public static int ArtifactDataGachaAbleCount
    {
        get { return CurrentDataConfiguration.ArtifactDataGachaAbleCount; }
    }

    public static Dictionary<int, ArtifactRarityData> ArtifactRarityDic
    {
        get { return CurrentDataConfiguration.ArtifactRarityDic; }
    }

    public static Dictionary<int, HeroData> HeroDataDic
    {
        get { return CurrentDataConfiguration.HeroDataDic; }
    }

    public static Dictionary<int, ShopItemData> ShopItemDic
    {
        get { return CurrentDataConfiguration.ShopItemDic; }
    }

    public static Dictionary<int, CustomizationData> CustomizationDic
    {
        get { return CurrentDataConfiguration.CustomizationDic; }
    }

    public static Dictionary<int, CustomizationMenuData> CustomizationMenuDic
    {
        get { return CurrentDataConfiguration.CustomizationMenuDic; }
    }

    public static Dictionary<int, Dictionary<string, List<CustomizationData>>> HeroCustomizationListDic
    {
        get { return CurrentDataConfiguration.HeroCustomizationListDic; }
    }

    public static List<ShopItemData> PriceReferenceDic
    {
        get { return CurrentDataConfiguration.PriceReferenceDic; }
    }
    public static List<ShopItemData> IAPDic
    {
        get { return CurrentDataConfiguration.IAPDic; }
    }

    public static List<ShopItemData> EffectItemDic
    {
        get { return CurrentDataConfiguration.EffectItemDic; }
    }

    /// <summary>
    /// The only table here with a setter; assigning it replaces the list on the current journey's
    /// configuration only.
    /// </summary>
    public static List<StageData> StageList
    {
        get { return CurrentDataConfiguration.StageList; }
        set { CurrentDataConfiguration.StageList = value; }
    }

    public static Dictionary<int, AchievementData> AchievementsList
    {
        get { return CurrentDataConfiguration.AchievementsList; }
    }

    public static Dictionary<int, TaskData> TaskDic
    {
        get { return CurrentDataConfiguration.TaskDic; }
    }

    public static Dictionary<int, TaskStep> TaskStepDic
    {
        get { return CurrentDataConfiguration.TaskStepDic; }
    }

    public static Dictionary<int, WeaponData> WeaponDataDic
    {
        get { return CurrentDataConfiguration.WeaponDataDic; }
    }

    /// <summary>
    /// Unlike the tables above, these three price maps are static but not per journey, keyed by
    /// product id, and start empty; this class only declares them.
    /// </summary>
    public static Dictionary<string, string> ProductLocalPriceList = new Dictionary<string, string>();
    public static Dictionary<string, double> ProductLocalPriceValueList = new Dictionary<string, double>();
    public static Dictionary<string, string> ProductLocalPriceCurrencyList = new Dictionary<string, string>();

    //Currency
    private ObscuredDouble mainCurrency = 0;
    /// <summary>
    /// Currencies are held in anti-cheat Obscured types and turned into plain values only in these
    /// getters; there are no setters, so balances change only through the Gain methods, Load and
    /// Start.
    /// </summary>
    public double MainCurrency {
        get { return (double)mainCurrency; }
    }

    private ObscuredLong premiumCurrency = 0;
    public long PremiumCurrency {
        get { return (long)premiumCurrency; }
    }

    private ObscuredLong relics = 0;
    public long Relics {
        get { return (long)relics; }
    }

    private ObscuredLong tournamentPoint = 0;
    public long TournamentPoint {
        get { return (long)tournamentPoint; }
    }

    private ObscuredInt weaponPoint = 0;
    public int WeaponPoint {
        get { return (int)weaponPoint; }
    }

    private ObscuredInt timeTravelPotion = 0;
    public int TimeTravelPotion {
        get { return (int)timeTravelPotion; }
    }

    /// <summary>
    /// Amounts are rounded up before adding: gaining 0.2 adds 1, and a negative amount such as -2.5
    /// lowers the balance by 2.
    /// </summary>
    public void GainMainCurrency(double amount) {
        mainCurrency = mainCurrency + Math.Ceiling(amount);
    }

    /// <summary>
    /// Integer currencies add the amount as is, so a negative amount lowers the balance.
    /// </summary>
    public void GainPremiumCurrency(long amount) {
        premiumCurrency = premiumCurrency + amount;
    }

    public void GainRelics(long amount) {
        relics = relics + amount;
    }

    public void GainTournamentPoint(long amount){
        tournamentPoint = tournamentPoint + amount;
    }

    public void GainWeaponPoint(int amount) {
        weaponPoint = weaponPoint + amount;
    }

    public void GainTimeTravelPotion(int amount) {
        timeTravelPotion = timeTravelPotion + amount;
    }

    // Hero Data
    public int LastHeroId
    {
        // Returns lastHeroId, which starts at 0.
        get { return lastHeroId; }
    }

    /// <summary>
    /// Keyed by hero id; holds every hero from HeroDataDic except id 0, activated or not, filled by
    /// GenerateAllHeroes.
    /// </summary>
    private Dictionary<int, Hero> heroDic = new Dictionary<int, Hero>();

    /// <summary>
    /// order is a zero-based position in HeroList, so order 0 is the hero with the smallest
    /// non-zero id; an order outside the list throws.
    /// </summary>
    public Hero GetHeroByOrder(int order)
    {
        return HeroDic[HeroList[order]];
    }

    private List<int> heroList;

    /// <summary>
    /// Built once on first read from HeroDataDic keys with id 0 removed and then sorted; for
    /// example keys {0,3,1,2} give [1,2,3]. Being cached, it is not rebuilt if the journey changes
    /// later.
    /// </summary>
    public List<int> HeroList
    {
        get
        {
            if (heroList == null)
            {
                heroList = new List<int>(HeroDataDic.Keys);
                heroList.Remove(0); //Remove Main hero data from hero list
                heroList.Sort();
            }
            return heroList;
        }
    }

    public ActiveSkillData GetActiveSkillDataByOrder(int order)
    {
        return ActiveSkillDataDic[ActiveSkillList[order]];
    }

    private List<int> activeSkillList;

    /// <summary>
    /// Cached the same way: sorted ActiveSkillDataDic ids, fixed after the first read.
    /// </summary>
    public List<int> ActiveSkillList
    {
        get
        {
            if (activeSkillList == null)
            {
                activeSkillList = new List<int>(ActiveSkillDataDic.Keys);
                activeSkillList.Sort();
            }
            return activeSkillList;
        }
    }

    /// <summary>
    /// Snapshot per hero id of tap damage, gold multiplier and critical modifier taken by
    /// SetDeadData and compared against current values by GetDeadDataDiffence.
    /// </summary>
    public Dictionary<int, DeadDataSet> DeadDataDic = new Dictionary<int, DeadDataSet>();

    //Heroes DPS
    public double TotalHeroDPS { get; private set; }
    /// <summary>
    /// Both totals add up alive heroes only and are rebuilt by UpdateTotalHeroDPS, so a hero that
    /// dies or revives changes them only at the next recompute.
    /// </summary>
    public double TotalHeroBossDPS { get; private set; }
    /// <summary>
    /// Base wave size plus the stage monster modifier, never below the minimum; for example base 10
    /// with modifier -2 gives 8, and a modifier of -20 gives the minimum instead of a negative
    /// count.
    /// </summary>
    public int EnemyCountInWave
    {
        get {
            return Mathf.Max(GameSetting.MinimumMonster, GameSetting.EnemyCountInWave + Mathf.CeilToInt((float)StageMonsterModifier));
        }
    }

    //Heman DPS
    private MainHero heman;
    /// <summary>
    /// The main hero, built from HeroDataDic[0] in BuildMainHero and kept outside HeroDic.
    /// </summary>
    public MainHero Heman {
        get { return heman; }
    }
    public Dictionary<int, Hero> HeroDic {
        get {
            return heroDic;
        }
    }

    //Random Choose An Alive Hero
    public int RandomHeroDie(float modifier = 0)
    {
        // Kills a randomly chosen alive hero for its revive time scaled by (1 - modifier) and (1 +
        // artifact revive modifier); for example 100 s with modifier 0.25 and artifact 0.2 gives
        // 90 s. Returns the hero id, or -1 when nobody is alive.
        var hero = GetRandomAliveHero();
        if (hero != null)
        {
            hero.Die(GameSetting.GetReviveTime(hero.Id) * (1f - modifier) * (1f + this.ArtifactEffect.ReviveTimeModifier));
            return hero.Id;
        }
        else {
            return -1;
        }
    }

    //Random Get An Alive Hero
    public Hero GetRandomAliveHero()
    {
        // Alive ids are gathered first so that Random.Range, whose integer upper bound is
        // exclusive, picks each alive hero with equal chance.
        var aliveHeroIdArray = new List<int>();
        foreach (var hero in HeroDic) {
            if (hero.Value.IsAlive)
            {
                aliveHeroIdArray.Add(hero.Key);
            }
        }
        int aliveCount = aliveHeroIdArray.Count;
        if (aliveCount > 0)
        {
            return HeroDic[aliveHeroIdArray[UnityEngine.Random.Range(0, aliveCount)]];
        }
        else
        {
            return null; //DEAD TEAM
        }
    }

    /// <summary>
    /// Two rolls: first the activation chance, which fails when the random value exceeds it; then a
    /// pick among alive heroes weighted by weapon level, so a hero at weapon level 0 has weight 0.
    /// </summary>
    public Hero GetUniqueSkillHero()
    {
        if (UnityEngine.Random.Range(0f, 1f) > GetUniqueSkillActivateChance())
        {
            return null;
        }

        var heroList = new List<Hero>();
        foreach (var hero in HeroDic)
        {
            if (hero.Value.IsAlive)
            {
                heroList.Add(hero.Value);
            }
        }

        var weightList = heroList.ConvertAll(hero => (float)GameSave.GetWeaponLevel(hero.Id));

        return Calculation.GetRandomObjectInSet(heroList, weightList);
    }

    /// <summary>
    /// Only starts the revive animation on the hero's handler; no stats are recomputed here.
    /// </summary>
    public void ReviveHero(int heroId)
    {
        HeroDic[heroId].HeroAnimation.Revive();
    }

    /// <summary>
    /// Owned artifact ids in the order they were acquired; GainArtifact uses the count after adding
    /// as the purchase order.
    /// </summary>
    private List<int> artifactsList = new List<int>();
    public List<int> ArtifactsList {
        get { return artifactsList; }
    }

    /// <summary>
    /// Owned gacha-eligible artifacts, kept in step with artifactsList by GainArtifact,
    /// SellArtifact and UpdateArtifact; it sets the draw price, the sell price and the relic
    /// return.
    /// </summary>
    private int ownedArtifactGachaAbleCount;
    public int AvailableArtifactCount
    {
        get { return ArtifactDataGachaAbleCount - ownedArtifactGachaAbleCount; }
    }

    /// <summary>
    /// Temporary modifiers set by active effects through the properties below; each is a fraction
    /// used as (1 + value), so 0.5 means +50%.
    /// </summary>
    private float activeTapDamageModifier;
    private float activeWeakPointDamageModifier;
    private float activeGoldDropModifier;
    private float activeForceMonsterGoldPrecentage;
    private float gestureDPSModifier;
    private float speechDPSModifier;
    /// <summary>
    /// Aggregates rebuilt from scratch by the Restore methods; almost every formula reads
    /// artifactEffect, so most members need RestorePurchasedArtifactData to have run.
    /// </summary>
    private ArtifactDynamicData artifactEffect;
    private PassiveSkillDynamicData passiveSkillEffect;
    private CustomizationDynamicData customizationEffect;
    /// <summary>
    /// Cached results of the UpdateCritical* and gold update methods; they change only when
    /// UpdateData dispatches the matching GameProperty.
    /// </summary>
    private float criticalDamageModifier;
    private float criticalChance;
    private float monsterGoldMultiplier;
    private float bossGoldMultiplier;
    private float treasureGoldMultiplier;
    private float treasureChance;

    //DAMAGE
    public double GetTapDamage() {
        // The null check lets this run before any enemy has been set; boss damage is used only
        // while the current enemy is a boss.
        if (CurrentEnemy != null && CurrentEnemy.Type == EnemyType.Boss)
            return heman.BossDamage;
        else
            return heman.Damage;   
    }

    public double GetWeakPointDamage() {
        return Heman.WeakPointDamage;
    }

    /// <summary>
    /// Rolls on every call: with criticalChance 0.1, about one call in ten returns
    /// criticalDamageModifier and the rest return 1. Callers treat any result above 1 as a critical
    /// hit.
    /// </summary>
    public float GetCriticalModifier() {
        if (UnityEngine.Random.Range(0f, 1f) <= criticalChance)
            return criticalDamageModifier;
        else
            return 1f;
    }

    /// <summary>
    /// Returns the boss or normal damage cached by the last hero recompute; an unknown id throws.
    /// </summary>
    public double GetHeroDamage(int id) {
        if (CurrentEnemy.Type == EnemyType.Boss)
            return heroDic[id].BossDamage;
        else
            return heroDic[id].Damage;
    }

    /// <summary>
    /// Both modifiers are used as (1 + value) in UpdateActiveSkillData; for example -0.2 turns a
    /// 600 s cooldown into 480 s.
    /// </summary>
    public float GetActiveSkillCoolDownModifier(int id) {
        return artifactEffect.GetActiveSkillCoolDownModifiers(id);
    }

    public float GetActiveSkillDurationModifier(int id) {
        return artifactEffect.GetActiveSkillDurationModifiers(id);
    }

    //Fairy Power
    public FairyEffectData GetRandomFairyData()
    {      
        // Each fairy in the current journey's table is checked against the filters below in turn;
        // only fairies that pass all of them go into the weighted set drawn from at the end.
        List<ProbabilitySet> probabilitySetList = new List<ProbabilitySet>();
        foreach(var fairy in FairyDataDic)
        {
            //For Challenge fairy, required round > highest round - 250
            if (fairy.Key == FairyEffectData.CoinRainContinue)
            {
                int currentRound = DataCenter.Instance.CurrentStage.CurrentRound;
                int highestRound = GameSave.HighestRound;
                // For example, with a highest round of 1000 the coin-rain fairy is offered only
                // from round 750 on.
                if (currentRound < highestRound - 250)
                {
                    continue;
                }
            }

            //Trinity Fairy unavailable above 5x Multiplier
            if (fairy.Key == FairyEffectData.DPSUp)
            {
                if (GameSave.FairyDPSMultiplier > 5f)
                {
                    continue;
                }
            }

            //Can't have fairyAd under round 20 without prestige
            if(fairy.Value.Price.Equals("Video") && 
                DataCenter.Instance.CurrentStage.CurrentRound < 20 &&
                GameSave.PrestigeTimes == 0)
            {
                continue;
            }

            // A free fairy passes this check directly; any other price passes only while a video
            // is available, so with no video every non-free fairy is left out.
            if (fairy.Value.Price.Equals("Free") ||
                PluginWrapper.Instance.CheckVideoAvailability())
            {
                // The check is keyed by ExecuteEffectId, not the fairy id, so fairies that share
                // an effect block each other while it runs.
                if (ActiveEffectController.Instance.ActiveEffectTimer.ContainsKey(fairy.Value.ExecuteEffectId))
                {
                    continue; // Skip If Already In Use
                }
                else
                {
                    probabilitySetList.Add(fairy.Value);
                }
            }
        }
        
        // The id drawn from the weighted set is looked up again to return the full fairy data.
        return FairyDataDic[Calculation.GetRandomIdInSet(probabilitySetList)];
    }

    //Store Price
    public int GetStorePrice(int id)
    {
        // An unknown id throws here. Of the special items only SkipStage uses the table price, as
        // a base; the other three compute their price from scratch.
        var shopItem = ShopItemDic[id];
        int price = 0;
        //Price Exception
        switch (id)
        {
            case ShopItemData.SkipStage: //Defeat Monster Price = Initial Value + (Round - 2000) / 10
                price = Instance.GetInstantlyDefeatEnemyPrice(shopItem.Price);
                break;
            case ShopItemData.TimeMachine://Cool Down Price = 50 * base 10 log (total cooldown /60)
                price = Instance.GetSkillCoolDownPrice();
                break;
            case ShopItemData.ExtendedTime://Double Skill Price = 2 * 4^(base 10 log (total skill effect time))
                price = Instance.GetSkillDoubleTimePrice();
                break;
            case ShopItemData.KeyRain: //Time Travel Price = CurrentRound * 0.75 + 100
                price = Instance.GetFakeTimeTravelPrice();
                break;
            default:
                price = shopItem.Price;
                break;
        }
        return price;
    }

    /// <summary>
    /// Integer division truncates, and the surcharge never drops below 0: round 2355 adds 35, and
    /// round 1500 adds nothing, so the price never falls below initValue.
    /// </summary>
    public int GetInstantlyDefeatEnemyPrice(int initValue)
    {
        int currentRound = CurrentStage.CurrentRound;
        return Math.Max(0, (currentRound - 2000) / 10) + initValue;
    }

    /// <summary>
    /// Adds up the remaining cooldown seconds over all skills; 600 s gives 50 * log10(10) = 50.
    /// Under 60 s the logarithm turns negative, so the floor of 1 applies, and with no cooldown
    /// running the price is 0.
    /// </summary>
    public int GetSkillCoolDownPrice()
    {
        float totalCoolDownTime = 0;
        foreach (var data in ActiveEffectController.Instance.CoolDownTimer.Values)
        {
            totalCoolDownTime += data.RemainTime;
        }
        if(totalCoolDownTime <= 0)
        {
            return 0;
        }
        else
        {
            return Mathf.Max(1, Mathf.CeilToInt(50 * Mathf.Log10(totalCoolDownTime / 60)));
        }
    }

    /// <summary>
    /// Adds up the remaining effect seconds over all running effects; 100 s gives 2 * 4^2 = 32 and
    /// 10 s gives 8. Under 1 s the result is floored at 1, and with nothing running the price is 0.
    /// </summary>
    public int GetSkillDoubleTimePrice()
    {
        float totalDoubleEffectTime = 0;
        foreach (var data in ActiveEffectController.Instance.ActiveEffectTimer.Values)
        {
            totalDoubleEffectTime += data.RemainTime;
        }
        if(totalDoubleEffectTime <= 0)
        {
            return 0;
        }
        else
        {
            return Mathf.Max(1, Mathf.CeilToInt(2 * Mathf.Pow(4, Mathf.Log10(totalDoubleEffectTime))));
        }
    }

    /// <summary>
    /// For example, round 400 gives 400 * 0.75 + 100 = 400.
    /// </summary>
    public int GetFakeTimeTravelPrice()
    {
        return Mathf.CeilToInt(CurrentStage.CurrentRound * 0.75f + 100);
    }

    /// <summary>
    /// Linear in the collection level: level 0 gives 0.10, level 10 gives 0.20, and level 90
    /// reaches 1.0, where the activation roll in GetUniqueSkillHero always passes.
    /// </summary>
    public float GetUniqueSkillActivateChance()
    {
        return 0.01f * (10 + GameSave.WeaponCollectionLevel);
    }

    /// <summary>
    /// Each setter stores the value and then recomputes only what depends on it through UpdateData;
    /// writing the field directly would skip that recompute.
    /// </summary>
    public float ActiveTapDamageModifier {
        get {
            return activeTapDamageModifier;
        }
        set {
            activeTapDamageModifier = value;
            UpdateData(GameProperty.TapDamage);
        }
    }

    public float ActiveWeakPointDamageModifier{
        get {
            return activeWeakPointDamageModifier;
        }
        set {
            activeWeakPointDamageModifier = value;
            UpdateData(GameProperty.WeakPointDamage);
        }
    }

    /// <summary>
    /// GoldAmount makes UpdateData recompute the monster, boss and chest gold multipliers.
    /// </summary>
    public float ActiveGoldDropModifier {
        get { return activeGoldDropModifier; }
        set {
            activeGoldDropModifier = value;
            UpdateData(GameProperty.GoldAmount);      
        }
    }

    /// <summary>
    /// Unlike its neighbours, this setter triggers no recompute; TapAttackEnemy reads it at tap
    /// time as a fraction of the enemy's gold drop.
    /// </summary>
    public float ActiveForceMonsterGoldPrecentage
    {
        get { return activeForceMonsterGoldPrecentage; }
        set { activeForceMonsterGoldPrecentage = value; }
    }

    public bool ActiveForceWeakPoint { get; set; }

    /// <summary>
    /// While true, every tap drops gold, even on a dead enemy, because TapAttackEnemy drops it
    /// before the alive check.
    /// </summary>
    public bool ActiveForceMonsterGoldPerTap { get; set; }

    /// <summary>
    /// Gesture and speech modifiers both enter DPSMultipler as (1 + value), so a change triggers
    /// the full hero, team and main hero recompute under AllDamage.
    /// </summary>
    public float GestureDPSModifier
    {
        get {
            return gestureDPSModifier;
        }
        set {
            gestureDPSModifier = value;
            UpdateData(GameProperty.AllDamage);
        }
    }

    public float SpeechDPSModifier
    {
        get
        {
            return speechDPSModifier;
        }
        set
        {
            speechDPSModifier = value;
            UpdateData(GameProperty.AllDamage);
        }
    }



    /// <summary>
    /// Does nothing while a unique skill is already running or when the activation roll fails;
    /// otherwise the selected hero starts its unique skill attack.
    /// </summary>
    public void ExecuteUniqueSkill() {
        var executor = IsUniqueSkill();
        if (executor != null)
        {
            executor.UniqueSkillAttack();
        }
    }

    /// <summary>
    /// Scales the team's total DPS, not the hero's own damage; for example TotalHeroDPS 1000,
    /// AllDamageMultiplier 1.5, artifact tap 0.2, critical modifier 3 and setting 2 give 1000 * 2.5
    /// * 1.2 * 4 * 2 = 24000. A dead or unknown hero gives 0.
    /// </summary>
    public double GetUniqueSkillDamage(int heroId)
    {
        Hero hero;
        if (HeroDic.TryGetValue(heroId, out hero) && hero.IsAlive)
        {
            return TotalHeroDPS * (1 + AllDamageMultiplier) * (1 + artifactEffect.TapDamageModifier) * (1 + CriticalDamageModifier) * GameSetting.uniqueSkillDamageModifier;
        }

        return 0;
    }

    /// <summary>
    /// Returns null while a unique skill is running; otherwise it returns GetUniqueSkillHero's
    /// result, which may also be null.
    /// </summary>
    public Hero IsUniqueSkill()
    {
        if(!HeroAnimationHandler.UniqueSkillExecuting)
        {
            return GetUniqueSkillHero();
        }
        return null;
    }




    //------------------- Upgrade Logic ---------------------
    //Main Hero Upgrade
    public int CheckMainHeroUpgradableLevel()
    {
        // Count of affordable levels at the current gold, from MainHero's own price curve.
        return Heman.GetUpgradableLevel(MainCurrency);
    }

    /// <summary>
    /// The price is floored before the comparison, so 99.7 counts as 99; nothing is deducted here.
    /// </summary>
    public bool CheckMainHeroPrice(int amount, out double price)
    {
        price = Math.Floor(Heman.GetPrice(amount));
        return MainCurrency >= price;
    }

    /// <summary>
    /// Writes the new level to GameSave and recomputes tap damage; no gold is spent here, and
    /// UpdateMainHeroInfo calls heman.UpdateLevel before recomputing.
    /// </summary>
    public void UpgradeMainHero(int amount)
    {
        GameSave.SetHeroLevel(0, GameSave.GetHeroLevel(0) + amount);
        UpdateData(GameProperty.TapDamage);
    }

    //Price For The First Time Travel
    public bool CheckIsTimeTravelUnlocked()
    {
        // Either condition unlocks it: the main hero reaching the prestige level, or any hero at
        // or above the required id having been activated, since HighestHeroId only grows in
        // ActivateHero.
        return Heman.Level >= GameSetting.PrestigeRequirementLevel || HighestHeroId >= GameSetting.PrestigeRequirementMinHeroId? true :false;         
    }

    //Hero Upgrade
    public bool CheckHeroPrice(int id, int amount, out double price) {
        // Any exception, from an unknown id or from the price calculation, is logged and reported
        // as not affordable with price 0.
        try
        {
            price = Math.Floor(HeroDic[id].GetPrice(amount));
            return MainCurrency >= price;
        }
        catch (Exception e)
        {
            price = 0;
            Debug.Log(e.Message);
            return false;
        }
    }

    //Hero Evolve
    public bool CheckHeroEvolvePrice(int id, out double price)
    {
        // Unlike CheckHeroPrice, an unknown id throws here.
        price = Math.Floor(HeroDic[id].EvolveCost);
        return MainCurrency >= price;
    }

    /// <summary>
    /// Highest id among heroes activated since this object started; it starts at 0 and is raised
    /// only in ActivateHero.
    /// </summary>
    public int HighestHeroId;
    protected int lastHeroId = 0;

    //Hero Upgradable Level
    public int CheckHeroUpgradableLevel(int id) {
        return HeroDic[id].GetUpgradableLevel(MainCurrency);
    }

    /// <summary>
    /// Saves the new level and raises the saved highest hero. A hero going from level 0 to a higher
    /// level is instantiated and activated before the HeroDamage recompute, which refreshes this
    /// hero, then the team total, then the main hero. No gold is spent here.
    /// </summary>
    public void UpgradeHero(int id, int amount) {
        var originHeroLevel = GameSave.GetHeroLevel(id);
        GameSave.SetHeroLevel(id, originHeroLevel + amount);
        if(id > GameSave.HighestHero)
        {
            GameSave.HighestHero = id;
        }
        if (HeroDataDic.TryGetValue(id, out HeroData heroData)) {
            if (originHeroLevel == 0) {
                ActivateHero(heroData);
            }
            UpdateData(GameProperty.HeroDamage, id);
        }
    }

    /// <summary>
    /// Evolve is applied to the Hero first, so the recompute after it sees the evolved state.
    /// </summary>
    public void EvolveHero(int heroId)
    {
        HeroDic[heroId].Evolve();
        UpdateData(GameProperty.HeroDamage, heroId);
    }

    /// <summary>
    /// Changes no level; it only recomputes, because weapon level enters hero damage through
    /// GameSave.GetWeaponModifier.
    /// </summary>
    public void HeroWeaponLevelUp(int id)
    {
        UpdateData(GameProperty.HeroDamage, id);
    }

    /// <summary>
    /// Runs one HeroDamage recompute for each id from 1 to Count - 1, so the team total and the
    /// main hero are recomputed once per hero.
    /// </summary>
    public void UpdateAllHeroDamage()
    {
        for (int i = 1; i < HeroDataDic.Count; i++)
        {
            UpdateData(GameProperty.HeroDamage, i);
        }
    }

    //Artifact Upgrade
    public bool CheckArtifactPrice(out long price) {
        // The next draw price depends only on how many gacha-eligible artifacts are owned.
        price = GameSetting.GetNextArtifactPrice(ownedArtifactGachaAbleCount);
        return Relics >= price;
    }

    /// <summary>
    /// The upgrade price comes from the current level and the artifact's two cost coefficients, in
    /// the artifact's own currency; an unknown id reports Currency.NA, price 0 and false.
    /// </summary>
    public bool CheckArtifactUpgradePrice(int id, out long price, out Currency currency)
    {
        if (ArtifactDataDic.TryGetValue(id, out ArtifactData data))
        {
            int currentLv = GameSave.GetArtifactLevel(id);
            price = GameSetting.GetArtifactUpgradePrice(currentLv, data.CostCoX, data.CostCoY);
            currency = data.Currency;

            return CheckEnoughCurrency(currency, price);
        }
        else {
            price = 0;
            currency = Currency.NA;
            return false;
        }
    }

    //Back
    public bool CheckSellArtifactPrice(int id, out long price, out long back)
    {
        //Artifact Destroy Price
        price = GameSetting.GetArtifactSellPrice(ownedArtifactGachaAbleCount);
        // The sell price is paid in premium currency and back is the relics returned; only the
        // premium balance is checked.
        back = GetRelicsBackFromArtifact(id);
        return PremiumCurrency >= price;
    }

    /// <summary>
    /// The return depends on the level, the owned eligible count and the cost coefficients; an
    /// unknown id returns 0.
    /// </summary>
    public long GetRelicsBackFromArtifact(int id)
    {
        if (ArtifactDataDic.TryGetValue(id, out ArtifactData data))
        {
            int currentLv = GameSave.GetArtifactLevel(id);
            return GameSetting.GetArtifactReturnValue(currentLv, ownedArtifactGachaAbleCount, data.CostCoX, data.CostCoY);
        }
        else {
            return 0;
        }   
    }

    //Sell
    public void SellArtifact(int id)
    {
        // Setting the level to 0 makes later UpdateArtifact and restore passes skip this artifact;
        // its effect is removed from the aggregate, and the affected stat and all damage are
        // recomputed. The logged count adds 1 back because the id was already removed.
        artifactsList.Remove(id);
        GameSave.SetArtifactLevel(id, 0);
        var artifactData = ArtifactDataDic[id];
        if (artifactData.isGacheAble)
        {
            ownedArtifactGachaAbleCount--;
        }
        artifactEffect.SellArtifact(artifactData);
        UpdateDataByArtifact(artifactData.AffectedProperty, artifactData.AffectedId);

        Dictionary<string, string> logData = new Dictionary<string, string>();
        logData.Add("Artifacts_before_salvaging: ", (artifactsList.Count + 1).ToString());
        logData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        logData.Add("Salvaged_Artifact_ID: ", id.ToString());
        logData.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
        PluginWrapper.Instance.LogFlurryEvent("Salvage_Artifact", logData);
    }

    //Buy
    public ArtifactData GainArtifact(int id) {
        // An artifact already owned returns null and changes nothing.
        if (artifactsList.Contains(id)) {
            return null;
        }
        else {
            artifactsList.Add(id);
            var artifactData = ArtifactDataDic[id];
            if (artifactData.isGacheAble) {
                ownedArtifactGachaAbleCount++;
            }
            // Level 1 and the order are saved before UpdateArtifact so that it applies the effect
            // at level 1; since the id is already in artifactsList, UpdateArtifact does not count
            // it a second time.
            GameSave.SetArtifactLevel(id, 1);
            var order = artifactsList.Count;
            GameSave.SetArtifactOrder(id, order);
            // INIT security ObscuredInt
            ArtifactDataDic[id].PurchaseOrder = order;
            UpdateArtifact(artifactData);
            UpdateDataByArtifact(artifactData.AffectedProperty, artifactData.AffectedId);

            return artifactData;
        }
    }

    /// <summary>
    /// Only unowned gacha-eligible artifacts are candidates. The saved seed is passed to the draw
    /// and then incremented, so each draw uses a new seed. Returns null when no candidate is left.
    /// </summary>
    public ArtifactData PurchaseArtifact() {
        List<ProbabilitySet> probabilitySetList = new List<ProbabilitySet>();
        foreach(var artifactPair in ArtifactDataDic)
        {
            if (!artifactsList.Contains(artifactPair.Key) && artifactPair.Value.isGacheAble)
            {
                probabilitySetList.Add(artifactPair.Value);
            }
        }
        if(probabilitySetList.Count > 0)
        {
            var artifactId = Calculation.GetRandomIdInSet(probabilitySetList, GameSave.ArtifactRandomSeed);
            GameSave.ArtifactRandomSeed++;
            var artifact = GainArtifact(artifactId);

            Dictionary<string, string> logData = new Dictionary<string, string>();
            // The draw has already added the artifact, so 1 is subtracted to log the count before
            // drawing.
            logData.Add("Artifacts_before_drawing: ", (artifactsList.Count - 1).ToString());
            logData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
            logData.Add("Drawn_Artifact_ID: ", artifactId.ToString());
            logData.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
            PluginWrapper.Instance.LogFlurryEvent("Draw_Artifact", logData);

            return artifact;
        }
        Debug.Log("No Available Artifacts");
        return null;
    }

    public void UpgradeArtifact(int id) {
        GameSave.SetArtifactLevel(id, GameSave.GetArtifactLevel(id) + 1);
        var artifactData = ArtifactDataDic[id];
        UpdateArtifact(artifactData);
        UpdateDataByArtifact(artifactData.AffectedProperty, artifactData.AffectedId);

        Dictionary<string, string> logData = new Dictionary<string, string>();
        logData.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        logData.Add("Drawn_Artifact_ID: ", id.ToString());
        logData.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
        PluginWrapper.Instance.LogFlurryEvent("Upgrade_Artifact", logData);
    }

    //Active Skill Upgrade
    public bool CheckActiveSkillPrice(int id, out double price)
    {
        // The price comes from the cached ActiveSkill, so it reflects the level at the last
        // UpdateActiveSkillData for this id.
        price = ActiveSkillDynamicData[id].Price;
        return MainCurrency >= price;
    }
    
    /// <summary>
    /// Raising the level and then dispatching ActiveSkill rebuilds this skill's cached cost, power,
    /// duration and cooldown.
    /// </summary>
    public void UpgradeActiveSkill(int id) {
        GameSave.SetActiveSkillLevel(id, GameSave.GetActiveSkillLevel(id) + 1);
        UpdateData(GameProperty.ActiveSkill, id);
    }

    //Passive Skill Purchase
    public bool CheckPassiveSkillPrice(int heroId, int id, out double price)
    {
        // The unlock level is chosen by how many skills the hero already owns, and the price is
        // five times the hero's level price at that level; with one skill owned it uses
        // PassiveUnlockLevel[1].
        var unlockLevel = GameSetting.PassiveUnlockLevel[HeroDic[heroId].OwnedSkill.Count];
        price = HeroDic[heroId].GetPriceAtLevel(unlockLevel) * 5; //Cost LVL * 5
        return MainCurrency >= price;
    }

    /// <summary>
    /// Saves the unlock, records the skill on the hero, applies its effect only if the hero is
    /// alive, then recomputes the property that skill type affects. A dead hero's skill takes
    /// effect when RestorePurchasedPassiveSkillData next runs while the hero is alive.
    /// </summary>
    public void PurchasePassiveSkill(int heroID, int skillTypeId, int index)
    {
        GameSave.UnlockPassiveSkill(heroID, index);
        HeroDic[heroID].OwnedSkill.Add(skillTypeId);
        // Only execute skill if hero is alive
        ExecutePassiveSkill(heroID, skillTypeId, index, HeroDic[heroID].IsAlive);
        UpdateData(PassiveSkillTypeDataDic[skillTypeId].AffectedProperty, heroID);
    }

    //Revive
    public bool CheckReviveCost(int heroId, out long cost, float discount)
    {
        // Revive cost for the hero's dead time, scaled by (1 - discount) and rounded up; for
        // example 37 with discount 0.5 gives 19.
        cost = (long)Math.Ceiling(GameSetting.GetReviveCost(HeroDic[heroId].DeadTime) * (1 - discount));
        return PremiumCurrency >= cost;
    }

    //Shop
    public bool CheckShopItemPrice(int id, out int price) {
        // Only gem-priced items are checked against premium currency; other currency types report
        // affordable, and an unknown id reports false with price 0.
        price = 0;

        if (ShopItemDic.TryGetValue(id, out ShopItemData data))
        {
            if (data.CurrencyType == ShopCurrency.Gem)
            {
                price = GetStorePrice(id);
                return PremiumCurrency >= price;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Needs a known server time, since -1 is treated as none. On a successful roll it saves an
    /// absolute expiry time and returns the random duration; otherwise it returns -1.
    /// </summary>
    public int TryGetFreeUpgradeTime() {
        if(InGameTimer.ServerTime != -1 && UnityEngine.Random.Range(0f, 1f) <= GameSetting.FreeUpgradeChance) {
            var time = UnityEngine.Random.Range(GameSetting.FreeUpgradeMinTime, GameSetting.FreeUpgradeMaxTime);
            GameSave.FreeUpgradeTime = InGameTimer.ServerTime + time;
            return time;
        } else {
            return -1;
        }
    }

    //Prestige
    public long GetPrestigeBonus(bool realTravel)
    {
        // Overload that returns only the total and throws away the breakdown.
        long heroLV, stage, fullTeam, portion;
        return GetPrestigeBonus(out heroLV, out stage, out fullTeam, out portion, realTravel);
    }

    /// <summary>
    /// Only available heroes count, and the team is full only if each of them is alive. Level and
    /// stage bonuses are scaled by the permanent store multiplier times the artifact relic bonus
    /// and rounded up. A full team repeats both bonuses, and a real travel with a potion repeats
    /// the stage bonus: 100 and 50 give 100 + 50 + 150 + 50 = 350.
    /// </summary>
    public long GetPrestigeBonus(out long heroLevelBonus, out long stageCompletionBonus, out long fullTeamBonus, out long portionBonus, bool realTravel)
    {
        bool isFullTeam = true;
        int heroesTotalLevel = 0;
        foreach (var hero in HeroDic) {
            if (hero.Value.IsAvaliable) {
                heroesTotalLevel += hero.Value.Level;
                isFullTeam = isFullTeam && hero.Value.IsAlive;
            }
        }

        float reliscMultiplier = GameSave.StoreRelicsPermanentMultiplier * (1 + artifactEffect.PrestigeRelicBonusModifier);

        heroLevelBonus = (long)Math.Ceiling(GameSetting.GetPrestigeHeroLevelBonus(heroesTotalLevel) * reliscMultiplier);
        stageCompletionBonus = (long)Math.Ceiling(GameSetting.GetPrestigeStageCompletionBonus(CurrentStage.CurrentRound) * reliscMultiplier);

        if (realTravel && timeTravelPotion > 0)
        {
            //Time Travel Potion Reward
            portionBonus = stageCompletionBonus;
        }
        else {
            portionBonus = 0;
        }

        fullTeamBonus = isFullTeam ? heroLevelBonus + stageCompletionBonus : 0;

        return heroLevelBonus + stageCompletionBonus + fullTeamBonus + portionBonus;
    }

    //If Fairy works off line, their time will also go off line
    public void OfflineRevive(int duration)
    {
        // Passes the same offline seconds to every hero, alive or not; each Hero applies it on its
        // own.
        foreach (var hero in HeroDic)
        {
            hero.Value.OfflineRevive(duration);
        }
    }

    /// <summary>
    /// Each difference is snapshot minus current value, so a positive TapDamage means tap damage
    /// has dropped since SetDeadData; a hero with no snapshot gets all zeros.
    /// </summary>
    public DeadDataSet GetDeadDataDiffence(int heroId)
    {
        if (DeadDataDic.ContainsKey(heroId))
        {
            var deadData = DeadDataDic[heroId];
            return new DeadDataSet(deadData.TapDamage - GetTapDamage(), deadData.GoldModifier - GoldDropMultiplier, deadData.CriticalDamageModifier - criticalDamageModifier);
        }
        else {
            return new DeadDataSet(0, 0, 0);
        }
    }

    /// <summary>
    /// Replaces any earlier snapshot for the same hero.
    /// </summary>
    public void SetDeadData(int heroId)
    {
        DeadDataDic[heroId] = new DeadDataSet(GetTapDamage(), GoldDropMultiplier, criticalDamageModifier);
    }

    /// <summary>
    /// Id 0 is skipped in the loop and built as the main hero afterwards; every other hero gets a
    /// Hero object, but only those with a saved level above 0 are placed in the scene.
    /// </summary>
    private void GenerateAllHeroes() {
        foreach (var heroPair in HeroDataDic) {
            if (heroPair.Key == 0) continue; //ignore main hero
            int heroLevel = GameSave.GetHeroLevel(heroPair.Key);
            heroDic[heroPair.Key] = new Hero(heroPair.Key,heroLevel, heroPair.Value);
            if (heroLevel > 0)
            {
                ActivateHero(heroPair.Value);
            }
        }
        BuildMainHero(HeroDataDic[0]);
    }

    /// <summary>
    /// Loads the prefab by name from Resources, parents the instance under GameController and
    /// attaches a new MainHeroAnimationHandler driven by its Spine skeleton; a missing prefab
    /// leaves heroDisplay null because of the as-cast.
    /// </summary>
    private void BuildMainHero(HeroData data)
    {
        int id = data.Id;
        int level = GameSave.GetHeroLevel(id);
        heman = new MainHero(id, level, data);
        GameObject heroDisplay = Resources.Load("Prefab/Heroes/" + data.PrefabName) as GameObject;
        GameObject heroInstance = heroDisplay.ToInstantiate(SceneInstance<GameController>.Instance.transform);
        MainHeroAnimationHandler mainHeroAnimationHandler = heroInstance.AddComponent<MainHeroAnimationHandler>();
        mainHeroAnimationHandler.Activate(heroInstance.GetComponent<Spine.Unity.SkeletonAnimation>());
        heman.SetAnimationHandler(mainHeroAnimationHandler);
    }

    //Dictionary Help To Store The Heroes With LV>1 And Calculate Their DPS In Every Time,Records The Heroes' Info
    private void ActivateHero(HeroData data)
    {
        // Each activated hero gets a scene instance in its own container at the position for its
        // id, plus a HeroAnimationHandler that wraps its Spine skeleton.
        GameObject heroDisplay = Resources.Load("Prefab/Heroes/" + data.PrefabName) as GameObject;
        GameObject heroInstance = heroDisplay.ToInstantiate(SceneInstance<GameController>.Instance.GetHeroContainer(data.Id));
        heroInstance.transform.localPosition = GameController.GetHeroPosition(data.Id);
        HeroAnimationHandler heroAnimation = new HeroAnimationHandler(data, heroInstance.GetComponent<Spine.Unity.SkeletonAnimation>());
        // Any exception during ranged-attack setup, such as a missing effect prefab or per-slot
        // arrays of different lengths, is caught and only the hero id is logged, so the hero still
        // activates, possibly with fewer ranged attacks.
        try {
            //Hero Long Distance Attack Display
            for (int i = 0; i < data.IsLongDistanceAttack.Length; i++) {
                if (data.IsLongDistanceAttack[i])
                {
                    GameObject effectModel = (Resources.Load("Prefab/Effect/PassiveSkills/" + data.EffectName[i]) as GameObject).ToInstantiate(heroInstance.transform);
                    GameObject explosionModel = (Resources.Load("Prefab/Effect/PassiveSkills/" + data.ExplosionName[i]) as GameObject).ToInstantiate(heroInstance.transform);
                    // For each ranged slot, an empty emit-point object follows the named bone,
                    // including its Z position, so the effect starts from the animated bone.
                    GameObject emitPointGameObject = new GameObject();
                    emitPointGameObject.name = "EmitPoint" + i;
                    emitPointGameObject.transform.SetParent(heroInstance.transform);
                    emitPointGameObject.transform.localScale = Vector3.one;
                    Spine.Unity.Modules.BoneFollower boneFollower = emitPointGameObject.AddComponent<Spine.Unity.Modules.BoneFollower>();
                    boneFollower.SkeletonRenderer = heroAnimation.AnimationController;
                    boneFollower.boneName = data.EmitPoint[i];
                    boneFollower.followZPosition = true;
                    heroAnimation.AddLongDistanceAttack(i, emitPointGameObject.transform, effectModel, explosionModel, data.LongDistanceEffectDuration[i]);
                }
            }
        }
        catch
        {
            Debug.Log("Hero: " + data.Id);
        }
        // The animation is activated first, then the Hero is linked to it, then HighestHeroId is
        // raised.
        heroAnimation.Activate();
        heroDic[data.Id].Activate(heroAnimation);
        this.HighestHeroId = Mathf.Max(this.HighestHeroId, data.Id);
    }

    /// <summary>
    /// Compares the balance of the given currency with the long price; coins compare the double
    /// balance directly, and any unlisted currency is never enough.
    /// </summary>
    public bool CheckEnoughCurrency(Currency currency, long price)
    {
        switch (currency)
        {
            case Currency.Coin:
                return MainCurrency >= price;
            case Currency.Gem:
                return PremiumCurrency >= price;
            case Currency.Key:
                return Relics >= price;
            case Currency.TournamentPoint:
                return tournamentPoint >= price;
            default:
                return false;
        }
    }

    /// <summary>
    /// Prefixes an inline sprite tag when an icon is asked for; any unlisted currency gives an
    /// empty string.
    /// </summary>
    public string GetCurrency(Currency currency, bool unitIcon)
    {
        switch (currency)
        {
            case Currency.Coin:
                return (unitIcon ? "<sprite=0> " : string.Empty) + ((double)mainCurrency).ToDecimalDisplay();
            case Currency.Gem:
                return (unitIcon ? "<sprite=1> " : string.Empty) + ((long)premiumCurrency).ToDecimalDisplay();
            case Currency.Key:
                return (unitIcon ? "<sprite=2> " : string.Empty) + ((long)relics).ToDecimalDisplay();
            case Currency.TournamentPoint:
                return (unitIcon ? "<sprite=5> " : string.Empty) + ((long)tournamentPoint).ToDecimalDisplay();
            default:
                return string.Empty;
        }        
    }

    //Data
    public ArtifactDynamicData ArtifactEffect
    {
        get { return artifactEffect; }
    }

    public PassiveSkillDynamicData PassiveSkillEffect
    {
        get { return passiveSkillEffect; }
    }

    public CustomizationDynamicData CustomizationEffect
    {
        get { return customizationEffect; }
    }

    /// <summary>
    /// Cached cost, power, duration and cooldown per skill id, rebuilt one id at a time by
    /// UpdateActiveSkillData.
    /// </summary>
    private Dictionary<int, ActiveSkill> activeSkillDynamicData = new Dictionary<int, ActiveSkill>();
    public Dictionary<int, ActiveSkill> ActiveSkillDynamicData {
        get { return activeSkillDynamicData; }
    }

    public float TreasureGoldMultiplier {
        get {
            return treasureGoldMultiplier;
        }
    }

    public float BossGoldMultiplier
    {
        get
        {
            return bossGoldMultiplier;
        }
    }

    public float MonsterGoldMultiplier {
        get {
            return monsterGoldMultiplier;
        }
    }

    public float CriticalDamageModifier {
        get { return criticalDamageModifier; }
    }

    public float CriticalChance {
        get {
            return criticalChance;
        }
    }

    public float TreasureChance {
        get {
            return treasureChance;
        }
    }

    // Cumulative Customization
    private void RestoreCustomizationEffect() {
        // Rebuilt from scratch: each customization part whose SaveCode bit is set in
        // HemanCustomization adds its effect once, so HemanCustomization, which Load creates, must
        // exist before initialization.
        customizationEffect = new CustomizationDynamicData();
        foreach (var customization in CustomizationContentDic.Values) {
            if (Instance.HemanCustomization[customization.SaveCode]){
                customizationEffect.ExecuteEffect(customization);
            }
        }
    }

    //Executed Once For The Purchased Part
    public void PurchaseCustomizationPart(CustomizationContentData data) {
        // Adds only the new part's effect to the aggregate and recomputes the affected property;
        // it does not set the saved bit.
        CustomizationEffect.ExecuteEffect(data);
        UpdateData(data.Effect);
    }

    // Hero Level Up
    public void UpdateHeroRelatedData(int heroId)
    {
        // Rebuilds the whole passive aggregate first so alive or dead changes are reflected, then
        // recomputes total DPS and each property affected by this hero's skills; the list makes
        // sure each property is recomputed only once.
        RestorePurchasedPassiveSkillData();
        var hero = HeroDic[heroId];
        var updateProperty = new List<GameProperty>();
        //HeroDPS modifier
        UpdateData(GameProperty.TotalDPS);
        updateProperty.Add(GameProperty.TotalDPS);
        for (int j = 0; j < hero.OwnedSkill.Count; j++)
        {
            var propertyType = PassiveSkillTypeDataDic[hero.OwnedSkill[j]].AffectedProperty; //Type According To Passive SkillId
            if (!updateProperty.Contains(propertyType))
            {
                updateProperty.Add(propertyType);
                UpdateData(propertyType, heroId);
            }
        }
    }

    //Refresh Data, Deal With All Skill Related Data
    private void UpdateAllActiveSkillData() {
        // Walks the cached sorted id list and rebuilds each skill's cached data.
        for (int i = 0; i < ActiveSkillList.Count; i++)
        {
            UpdateActiveSkillData(ActiveSkillList[i]);
        }
    }

    private void UpdateActiveSkillData(int id)
    {
        var data = ActiveSkillDataDic[id];
        var level = GameSave.GetActiveSkillLevel(data.Id);
        // Cost grows geometrically and power linearly with level; InitCost 100, CostModifier 1.5
        // and level 2 give cost 225, and InitValue 10 with Power 5 gives 15. Duration and cooldown
        // are scaled by (1 + artifact modifier).
        activeSkillDynamicData[id] = new ActiveSkill(data.Id, level,
                Math.Ceiling(data.InitCost * Math.Pow(data.CostModifier, level)),
                data.InitValue + (level - 1) * data.Power,
                data.EffectPeroid * (1 + GetActiveSkillDurationModifier(id)),
                data.CoolDownDuration * (1 + GetActiveSkillCoolDownModifier(id)), data.UnLockLevel
            );
    }

    /// <summary>
    /// Uses the same formulas as UpdateActiveSkillData for any level, but returns a new object
    /// without storing it in the cache.
    /// </summary>
    public ActiveSkill GetActiveSkillAtLevel(int id, int level)
    {
        var data = ActiveSkillDataDic[id];
        return new ActiveSkill(data.Id, level, 
            Math.Ceiling(data.InitCost * Math.Pow(data.CostModifier, level)),
            data.InitValue + (level - 1) * data.Power,
            data.EffectPeroid * (1 + GetActiveSkillDurationModifier(id)),
            data.CoolDownDuration * (1 + GetActiveSkillCoolDownModifier(id)), data.UnLockLevel
            );
    }

    //Initial Execute Artifact
    private void RestorePurchasedArtifactData() {
        // The aggregate starts empty and artifacts are applied in sorted order: artifacts of the
        // Normal journey come after those of other journeys, and artifacts of the same journey go
        // by purchase order.
        artifactEffect = new ArtifactDynamicData();
        var artifactList = new List<ArtifactData>(ArtifactDataDic.Values);
        artifactList.Sort((x, y) =>
        {
            if (x.Journey == y.Journey) {
                //Journey equals, sort with artifact purchased order
                return x.PurchaseOrder.CompareTo(y.PurchaseOrder);
            }
            else {
                //Old journey has higher priority(-1)
                return x.Journey == GameSave.Journey.Normal? 1 : -1;
            }
        });
        foreach (var data in artifactList) {
            UpdateArtifact(data);
        }
        //Refresh debounce workflow to ensure the modifier count after checkpoint update would apply
        ArtifactEffect.Refresh();
    }

    private void UpdateArtifact (int id) {
        UpdateArtifact(ArtifactDataDic[id]);
    }

    /// <summary>
    /// Only an artifact with a saved level above 0 counts as owned; the first time its id is seen
    /// it is added to artifactsList and, if eligible, to the gacha count. The effect is updated to
    /// the current level on every call.
    /// </summary>
    private void UpdateArtifact (ArtifactData data) {
        int id = data.Id;
        int level = GameSave.GetArtifactLevel(id);
        if (level > 0){
            if (!artifactsList.Contains(id)) {
                artifactsList.Add(id);
                if (data.isGacheAble) {
                    ownedArtifactGachaAbleCount++;
                }
            }
            artifactEffect.UpdateArtifactEffect(data, level);
        }
    }

    //Initial Execute Skill
    private void RestorePurchasedPassiveSkillData() {
        // Rebuilt from scratch: each available hero's owned list is reset and refilled from the
        // saved unlocks by skill index, but only alive heroes add effects. Unavailable heroes keep
        // their existing OwnedSkill list.
        passiveSkillEffect = new PassiveSkillDynamicData();
        foreach (var keyPair in HeroDic) {
            if (keyPair.Value.IsAvaliable) {
                HeroDic[keyPair.Key].OwnedSkill = new List<int>();
                for (int i = 0; i < keyPair.Value.Data.Skills.Count; i++) {
                    if (GameSave.VerifyPassiveSkill(keyPair.Key, i)) {
                        HeroDic[keyPair.Key].OwnedSkill.Add(keyPair.Value.Data.Skills[i]);
                        ExecutePassiveSkill(keyPair.Key, keyPair.Value.Data.Skills[i], i, keyPair.Value.IsAlive);
                    }
                }
            }
        }
    }

    private void ExecutePassiveSkill(int heroId, int skillId, int skillIndex, bool isAlive) {
        // Skipped for an unknown skill type or a dead hero; the strength is read from the hero
        // data's SkillValues at the same index as the skill.
        if (PassiveSkillTypeDataDic.TryGetValue(skillId, out PassiveSkillTypeData data) && isAlive) {
            float value = HeroDataDic[heroId].SkillValues[skillIndex];
            passiveSkillEffect.ExecutePassiveEffect(data, heroId, value);
        }
    }

    //Execute Data While Some Artifacts Purchased
    private void UpdateDataByArtifact(GameProperty type, int affectedId) {
        // The update for the affected stat is followed by a full damage recompute, since artifacts
        // can change all damage as well.
        UpdateData(type, affectedId);
        UpdateData(GameProperty.AllDamage);
    }

    /// <summary>
    /// Public entry for properties that need no id; HeroDamage and ActiveSkill need a real id and
    /// are dispatched through the private overload.
    /// </summary>
    public void UpdateData(GameProperty type)
    {
        UpdateData(type, -1);
    }

    /// <summary>
    /// Maps a changed GameProperty to the recomputes that depend on it. Inside each case hero
    /// damage comes first, then the team total, then the main hero, because tap damage uses
    /// TotalHeroDPS. SkipStage and unlisted properties do nothing.
    /// </summary>
    private void UpdateData(GameProperty type, int id) {
        switch (type) {
            case GameProperty.TapDamage:
                UpdateMainHeroInfo();
                break;
            case GameProperty.HeroDamage:
                UpdateHeroInfo(HeroDic[id]);
                UpdateTotalHeroDPS();
                UpdateMainHeroInfo();
                break;
            case GameProperty.HeroesDamage:
            case GameProperty.AllDamage:
            case GameProperty.TotalDPS:
                UpdatePurchasedHeroInfo();
                UpdateTotalHeroDPS();
                UpdateMainHeroInfo();
                break;
            case GameProperty.DamageOnBoss:
                UpdatePurchasedHeroInfo();
                UpdateTotalHeroDPS();
                UpdateMainHeroInfo();
                break;
            case GameProperty.WeakPoint:
            case GameProperty.WeakPointDamage:
                UpdateMainHeroInfo();
                break;
            case GameProperty.CriticalDamage:
                UpdateCriticalDamageModifier();
                break;
            case GameProperty.CriticalChance:
                UpdateCriticalChance();
                break;
            // Boss and chest gold build on the general gold multiplier, so they follow it.
            case GameProperty.GoldAmount:
                UpdateMonsterGoldModifier();
                UpdateBossGoldModifier();
                UpdateChestGoldModifier();
                break;
            case GameProperty.BossGoldAmount:
                UpdateBossGoldModifier();
                break;
            case GameProperty.ChestGoldAmount:
                UpdateChestGoldModifier();
                break;
            case GameProperty.ChestChance:
                UpdateChestChance();
                break;
            case GameProperty.ActiveSkill:
                UpdateActiveSkillData(id);
                break;
            case GameProperty.StageMonster:
            case GameProperty.BossLife:
                // Monster count and boss life belong to the Stage, so the stage recomputes its
                // info and the stage bar is refreshed.
                CurrentStage.UpdateInfo();
                SceneInstance<MainUIController>.Instance.UpdateStageBar();
                break;
            // An upgrade cost change refreshes hero info only; the team total and the main hero
            // stay as they are.
            case GameProperty.UpgradeCost:
                UpdatePurchasedHeroInfo();
                break;
            case GameProperty.SkipStage:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Resets both totals before summing, and notifies listeners even when the value has not
    /// changed.
    /// </summary>
    private void UpdateTotalHeroDPS() {
        TotalHeroDPS = 0;
        TotalHeroBossDPS = 0;
        // Iterate over every hero
        foreach (var hero in heroDic)
        {
            if (hero.Value.IsAlive)
            { //If hero not dead
                TotalHeroDPS += hero.Value.Damage;
                TotalHeroBossDPS += hero.Value.BossDamage;
            }
        }
        if (OnHeroDPSUpdated != null)
        {
            OnHeroDPSUpdated(TotalHeroDPS);
        }
    }

    // Execute After Every Upgrade/Evolve/Skill Purchase/ArtifactsEffect(Artifacts,Call/DelayHero) Executed
    public void UpdatePurchasedHeroInfo() {
        double damageWithPelreRa;
        double damageOnBossWithPelreRa;
        double nextDamageWithPelreRa;
        //Data Related Initialize
        double additionalDamage = AllDamageMultiplier * (1f + artifactEffect.HeroDamageModifier) * DPSMultipler;
        double globalDamageOnBossModifier = 1 + passiveSkillEffect.AllDamageOnBossModifier;

        foreach (var hero in heroDic)
        {
            // UpdateInfo runs first so BaseDamage and NextBaseDamage are current before they are
            // used.
            hero.Value.UpdateInfo();

            // Per-hero damage applies the hero's passive, PelreRa and weapon modifiers on top of
            // the shared factor, plus the weapon collection factor, which is never below 1.
            damageWithPelreRa = hero.Value.BaseDamage
                                    * (1f + passiveSkillEffect.HeroDamageModifiers(hero.Key))
                                    * additionalDamage
                                    * (1f + GameSave.GetPelreRaDamageModifier(hero.Key))
                                    * (1f + GameSave.GetWeaponModifier(hero.Key))
                                    * Math.Max(1f, GameSave.WeaponCollectionLevel * GameSetting.WeaponCollectionModifier)
                                    ;
            nextDamageWithPelreRa = hero.Value.NextBaseDamage
                                    * (1f + passiveSkillEffect.HeroDamageModifiers(hero.Key))
                                    * additionalDamage
                                    * (1f + GameSave.GetPelreRaDamageModifier(hero.Key))
                                    * (1f + GameSave.GetWeaponModifier(hero.Key))
                                    * Math.Max(1f, GameSave.WeaponCollectionLevel * GameSetting.WeaponCollectionModifier)
                                    ;
            // Boss damage only adds the global passive boss modifier on top of normal damage.
            damageOnBossWithPelreRa = damageWithPelreRa * globalDamageOnBossModifier;

            // The third value is the rounded gain from one more level, not the damage at that
            // level.
            hero.Value.SetDamage(
                Math.Round(damageWithPelreRa)
                , Math.Round(damageOnBossWithPelreRa)
                , Math.Round(nextDamageWithPelreRa - damageWithPelreRa)
            );
        }
    }

    /// <summary>
    /// Single-hero version used for HeroDamage: the same factors as UpdatePurchasedHeroInfo,
    /// multiplied in float, with the next-level gain taken from the base damage difference.
    /// </summary>
    private void UpdateHeroInfo(Hero hero) {
        hero.UpdateLevel();
        float additionalDamage = (1f + passiveSkillEffect.HeroDamageModifiers(hero.Id))
                                 * AllDamageMultiplier * (1 + artifactEffect.HeroDamageModifier)
                                 * DPSMultipler
                                 * (1f + GameSave.GetPelreRaDamageModifier(hero.Id))
                                 * (1f + GameSave.GetWeaponModifier(hero.Id))
                                 * Math.Max(1f, GameSave.WeaponCollectionLevel * GameSetting.WeaponCollectionModifier);
        double damageWithPelreRa = hero.BaseDamage * additionalDamage;
        double nextDamageWithPelreRa = (hero.NextBaseDamage - hero.BaseDamage) * additionalDamage;
        double damageOnBoss = damageWithPelreRa * (1 + passiveSkillEffect.AllDamageOnBossModifier);

        hero.SetDamage(Math.Round(damageWithPelreRa), Math.Round(damageOnBoss), Math.Round(nextDamageWithPelreRa));

    }

    private void UpdateMainHeroInfo() {
        heman.UpdateLevel();
        // The tap modifier multiplies the passive tap, all-damage, artifact tap, active tap,
        // PelreRa for id 0 and customization tap factors.
        double modifier = (1f + passiveSkillEffect.TapDamageModifier) * AllDamageMultiplier * (1f + artifactEffect.TapDamageModifier) * (1f + ActiveTapDamageModifier) * (1f + GameSave.GetPelreRaDamageModifier(0)) * (1f + CustomizationEffect.TapDamageModifier);
        // Tap damage is the boosted base plus a share of the team DPS; base 100 with an all-damage
        // passive of 0.5, TotalHeroDPS 1000 and a share of 0.1 give (150 + 100) times the
        // modifier.
        double damage = (heman.BaseDamage * (1f + passiveSkillEffect.AllDamageModifier) + TotalHeroDPS * passiveSkillEffect.TapDamageOfDPSModifier) * modifier;
        double nextDamage = ((heman.NextBaseDamage * (1f + passiveSkillEffect.AllDamageModifier) + TotalHeroDPS * passiveSkillEffect.TapDamageOfDPSModifier)) * modifier;
        // The gain passed to SetDamage covers the base difference only and leaves out the team DPS
        // share.
        double tempNextDamage = (heman.NextBaseDamage - heman.BaseDamage) * (1f + passiveSkillEffect.AllDamageModifier) * modifier;
        double damageOnBoss = damage * (1 + passiveSkillEffect.AllDamageOnBossModifier);
        // Weak point damage starts from boss damage, then applies the base weak point modifier and
        // the passive, artifact and active weak point factors.
        double weakPointDamage = damageOnBoss * GameSetting.BaseWeakPointDamageModifier * (1 + passiveSkillEffect.WeakPointDamageModifier) * (1f + artifactEffect.WeakPointDamageModifier) * (1f + ActiveWeakPointDamageModifier);
        heman.SetDamage(Math.Round(damage), Math.Round(damageOnBoss), Math.Round(weakPointDamage), Math.Round(tempNextDamage));
        if (OnMainHeroDPSUpdated != null)
        {
            OnMainHeroDPSUpdated(heman.Damage);
        }

    }

    //Monster
    public Enemy CurrentEnemy {
        get { return currentEnemy; }
    }

    /// <summary>
    /// One Enemy object is reused for every spawn; GenerateEnemy resets it with SetEnemy.
    /// </summary>
    public Enemy currentEnemy = new Enemy();

    /// <summary>
    /// Rolls again on each read, so two reads can disagree.
    /// </summary>
    private bool IsChestMonster {
        get {
            return (UnityEngine.Random.Range(0f, 1f) <= treasureChance);
        }
    }

    /// <summary>
    /// Succeeds when the roll is strictly below the artifact bonus chance plus the base chance.
    /// </summary>
    private bool IsGoldBonus {
        get {
            return (UnityEngine.Random.Range(0f, 1f) < artifactEffect.BonusGoldChanceModifier + GameSetting.BaseBonusGoldChance);
        }
    }

    /// <summary>
    /// A larger artifact modifier lowers the value; for example 0.5 turns 60 into 40.
    /// </summary>
    public float GetFairyFrequency() {
        return GameSetting.FairyFrequency / (1f + this.ArtifactEffect.FairyFrequencyModifier);
    }
    public double CalculateOfflineBonus(int offlineDuration)
    {
        // Per-second estimate from the hero total plus one tap split between critical and normal
        // parts; GetCriticalModifier rolls here, so the estimate can differ between calls.
        double damagePerSecond = TotalHeroDPS + GetTapDamage() * GetCriticalModifier() * criticalChance + GetTapDamage() * (1f - criticalChance);
        // Base monster gold times the number of kills estimated for the duration, which is capped
        // at 259200, with each kill taking HP / DPS + 0.5 s; 100 gold, HP 1000, DPS 200 and 3600 s
        // give 100 * 3600 / 5.5, about 65455.
        return CurrentStage.BaseMonsterGold * Math.Min(offlineDuration, 259200) / (CurrentStage.MonsterHp / damagePerSecond + 0.5);
    }

    //Stage
    private Stage currentStage;

    public Stage CurrentStage {
        get { return currentStage; }
    }

    /// <summary>
    /// Uses the boss-adjusted hero total only while a stage exists and is on a boss.
    /// </summary>
    public double CurrentHeroDamage { get { return currentStage != null && currentStage.IsBoss ? TotalHeroBossDPS : TotalHeroDPS; } }

    /// <summary>
    /// Adds the summed recent user damage held by UserDPSCounter.
    /// </summary>
    public double CurrentTotalDPS { get { return CurrentHeroDamage + UserDPSCounter.Sum; } }

    /// <summary>
    /// For example, base 30 s with an artifact modifier of 0.5 gives 45 s.
    /// </summary>
    public float BossTime {
        get { return GameSetting.BaseBossTime * (1 + artifactEffect.BossTimeModifier); } 
    }

    // User DPS
    public DPSCounter UserDPSCounter = new DPSCounter(5);
    /// <summary>
    /// Damage from taps and skills since the last timer tick; UpdateUserDPS moves it into the
    /// counter and resets it.
    /// </summary>
    private double totalUserDPS = 0;

    private void UpdateUserDPS()
    {
        UserDPSCounter.Add(totalUserDPS);
        totalUserDPS = 0;

        if (OnTotalDPSUpdated != null)
        {
            OnTotalDPSUpdated(UserDPSCounter.Sum);
        }
    }

    /// <summary>
    /// type is passed by ref so the caller learns of a critical hit; WeakPoint keeps its flag with
    /// Critical added. The forced gold drop comes before the alive check.
    /// </summary>
    public bool TapAttackEnemy(ref AttackType type) {
        if (ActiveForceMonsterGoldPerTap)
        {
            SceneInstance<ActionController>.Instance.DropGold(CurrentEnemy.GoldDropAmount * ActiveForceMonsterGoldPrecentage, UnityEngine.Random.Range(2, 4), false);
        }

        if (CurrentEnemy.Status != EnemyStatus.Dead)
        {
            float criticalModifier = GetCriticalModifier();
            bool isWeakPoint = AttackType.WeakPoint == type;

            if (criticalModifier > 1f)
            {
                //Add critical to attack type
                type = isWeakPoint ? AttackType.WeakPoint | AttackType.Critical : AttackType.Critical;
            }

            // Weak point hits use the cached weak point damage and others use tap damage, both
            // multiplied by the critical roll; tap 100 with modifier 3 deals 300.
            double totalDamage = ((isWeakPoint) ? GetWeakPointDamage() : GetTapDamage()) * criticalModifier;

            if (isWeakPoint)
            {
                SceneInstance<CameraShaker>.Instance.Shake(CameraShaker.IntensityLevel.Middle);
                // Weak point damage numbers appear at the pointer position converted to world
                // space, with Z set to 0.
                Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                position.z = 0;
                //Variation
                SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(totalDamage, position, position + new Vector3(0, 1f), 50, 1);
            }
            else if (criticalModifier > 1f)
            {
                SceneInstance<CameraShaker>.Instance.Shake(CameraShaker.IntensityLevel.Low);
                SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(totalDamage, true, 1);
            }
            else
            {
                SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(totalDamage, false, 1);
            }
            // Added to user DPS before the enemy takes it; the result is whatever GotAttacked
            // returns.
            totalUserDPS += totalDamage;
            return CurrentEnemy.GotAttacked(totalDamage, type);
        }
        return false;
    }

    public bool ShadowCloneAttack(float multiplier)
    {
        if (CurrentEnemy.Status != EnemyStatus.Dead)
        {
            // Multiplier 3.4 deals 3.4 times tap damage and shows 3 numbers, each with plain tap
            // damage; at most 5 numbers are shown.
            double totalDamage = GetTapDamage() * multiplier;
            int count = Mathf.Min(5, Mathf.RoundToInt(multiplier));
            SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(GetTapDamage(), false, count);
            totalUserDPS += totalDamage;
            return CurrentEnemy.GotAttacked(totalDamage, AttackType.ActiveSkill);
        }
        return false;
    }

    public bool HeavenlyStrike(float multipier)
    {
        if (CurrentEnemy.Status != EnemyStatus.Dead)
        {
            // The full damage is shown once, in the critical style, with a strong shake.
            double totalDamage = GetTapDamage() * multipier;
            SceneInstance<CameraShaker>.Instance.Shake(CameraShaker.IntensityLevel.High);
            SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(totalDamage, true, 1);
            totalUserDPS += totalDamage;
            return CurrentEnemy.GotAttacked(totalDamage, AttackType.ActiveSkill);
        }
        return false;
    }

    public bool InstantlyKillMonster()
    {
        if (CurrentEnemy.Status != EnemyStatus.Dead)
        {
            SceneInstance<CameraShaker>.Instance.Shake(CameraShaker.IntensityLevel.High);
            CurrentEnemy.InstantlyKill();
            // InstantlyKill runs first, then a 1-damage ActiveSkill hit so the kill goes through
            // the normal GotAttacked path.
            return CurrentEnemy.GotAttacked(1, AttackType.ActiveSkill);
        }
        return false;
    }

    public bool HeroAttackEnemy(int id, float frequency) {
        //Update timer check
        if (CurrentEnemy.Status != EnemyStatus.Dead) {
            // Cached boss or normal damage times frequency; hero hits are not added to user DPS.
            double damage = GetHeroDamage(id) * frequency;
            return CurrentEnemy.GotAttacked(damage, AttackType.Heroes);
        }
        return false;
    }

    public bool HeroUniqueAttackEnemy(int id)
    {
        // The damage number is shown even if the enemy is already dead, the hit is applied only to
        // a living enemy, and it is not added to user DPS.
        double damage = GetUniqueSkillDamage(id);
        SceneInstance<BattleEffect>.Instance.GenerateDamageEffect(damage, true, 1);
        if (CurrentEnemy.Status != EnemyStatus.Dead)
        {
            return CurrentEnemy.GotAttacked(damage, AttackType.Heroes);
        }
        return false;
    }

    // Start Stage
    public void InitStage() {
        // Replaces the previous Stage, including its enemy prefab pool.
        currentStage = new Stage();
        // Stage Related initialization
        SceneInstance<GameController>.Instance.SetStage(currentStage.BackgroundIndex);
    }

    /// <summary>
    /// Every enemy id except the chest monster.
    /// </summary>
    private List<int> GenerateEnemyPool(int stage) {
        var enemyPool = new List<int>(EnemyDataDic.Keys);
        enemyPool.Remove(GameSetting.ChestMonsterId);
        return enemyPool;
    }

    public void DestroyCurrentEnemy()
    {
        Debug.Log("Destroy Monster");
        CurrentEnemy.EnemyAnimation.DestroyObject();
    }

    /// <summary>
    /// Acts only on a living boss: the index jumps to the end of the wave and progress is cleared.
    /// </summary>
    public void QuitBoss()
    {
        if (CurrentEnemy.Type == EnemyType.Boss && CurrentEnemy.Status != EnemyStatus.Dead)
        {
            currentStage.CurrentIndexOfEnemy = EnemyCountInWave;
            GameSave.IsOnProgress = false;
        }
    }

    //Create Monster
    public Enemy GenerateEnemy(bool isReplace) {
        // With isReplace the previous enemy's display object is destroyed first; otherwise this
        // method does not touch it.
        if (isReplace && CurrentEnemy.EnemyAnimation != null)
        {
            CurrentEnemy.EnemyAnimation.DestroyObject();
        }

        // The index is advanced before the boss or chest check below.
        currentStage.CurrentIndexOfEnemy++;

        // One gold bonus roll per spawn, applied to boss, chest or monster gold alike.
        float goldBonus = IsGoldBonus ? GameSetting.GoldBonusModifier : 1;
        EnemyData enemy;
        Vector3 enemyLocalScale = Vector3.one;
        // A boss comes first, then a chest roll, then the stage's regular enemy; chest monsters
        // use the normal monster HP.
        if (currentStage.IsBoss) {
            enemy = EnemyDataDic[currentStage.BossId];
            CurrentEnemy.SetEnemy(enemy.Id, enemy.Name, currentStage.BossHp, EnemyType.Boss, currentStage.BossGold * goldBonus);
        } else if (IsChestMonster) {
            enemy = EnemyDataDic[GameSetting.ChestMonsterId];
            CurrentEnemy.SetEnemy(enemy.Id, enemy.Name, currentStage.MonsterHp, EnemyType.ChestMonster, currentStage.ChestGold * goldBonus);
        } else {
            enemy = EnemyDataDic[currentStage.EnemyId];
            // Regular enemies are shrunk: ids 41 and 44 to 0.9, all others to 0.8, while bosses
            // and chest monsters keep scale 1.
            if (enemy.Id == 41 || enemy.Id == 44)
            {
                enemyLocalScale *= 0.9f;
            }
            else
            {
                enemyLocalScale *= 0.8f;
            }
            CurrentEnemy.SetEnemy(enemy.Id, enemy.Name, currentStage.MonsterHp, EnemyType.Normal, currentStage.MonsterGold * goldBonus);
        }

        // Prefabs are cached by name in the stage's pool; a miss loads the prefab from Resources
        // and logs.
        if (!CurrentStage.EnemyPool.ContainsKey(enemy.PrefabName)) {
            Debug.Log("Out of Monster pool");
            CurrentStage.EnemyPool.Add(enemy.PrefabName, Resources.Load("Prefab/Enemies/" + enemy.PrefabName) as GameObject);
        }
        GameObject enemyPrefab = CurrentStage.EnemyPool[enemy.PrefabName].ToInstantiate(SceneInstance<GameController>.Instance.transform);
        var enemyAnimationHandler = enemyPrefab.AddComponent<EnemyAnimationHandler>();
        var enemySkeletonAnimation = enemyPrefab.GetComponent<Spine.Unity.SkeletonAnimation>();
        //Set Skin
        enemyAnimationHandler.SetHandler(enemySkeletonAnimation);
        // The skin name "na" means no skin is set; a failing SetSkin is logged and the enemy still
        // spawns.
        if (!enemy.SkinName.Equals("na"))
        {
            try {
                enemySkeletonAnimation.skeleton.SetSkin(enemy.SkinName);
            } catch(Exception e) {
                Debug.Log(e.Message);
            }
        }
        enemyPrefab.transform.position = GameController.GetEnemyPosition();
        enemyPrefab.transform.localScale = enemyLocalScale;
        CurrentEnemy.EnemyAnimation = enemyAnimationHandler;
        return CurrentEnemy;
    }

    /// <summary>
    /// Only logs.
    /// </summary>
    public void FailToKillBoss()
    {
        Debug.Log("Fail To Kill Boss");
    }

    // Artifact reduce fail monster count
    public float SkipStageModifier(int stageNumberModTen)
    {
        // Valid input is 0 to 9; anything else logs an error and returns 0.
        if (stageNumberModTen < 0 || stageNumberModTen > 9)
        {
            Debug.LogError("stageNumberModTen incorrect!");
            return 0;
        }
        return artifactEffect.GetSkipStageModifiers(stageNumberModTen);
    }

    //Artifact and LV related, deduce stage monster
    public int StageMonsterModifier {
        get {
            // The artifact modifier is cut to an int before the store modifier is added.
            return (int)artifactEffect.StageMonsterModifier + GameSave.StoreMonsterCountModifier;
        }
    }

    //Related To All Heroes
    public float AllDamageMultiplier {
        // For example, artifact 0.5 and customization 0.2 give 1.5 * 1.2 = 1.8.
        get {
            return (1f + artifactEffect.AllDamageModifier) * (1f + CustomizationEffect.AllDamageModifier);
        }
    }

    //Multi By All Heroes' Dps
    public float DPSMultipler {
        get {
            // Product of the fairy, store and permanent multipliers with the gesture and speech
            // factors.
            return GameSave.FairyDPSMultiplier * GameSave.StoreDPSMultiplier * (GameSave.StoreDPSPermanentMultiplier * GameSave.StoreDPSPermanentMultiplierSubdollar) * (1f + GestureDPSModifier) * (1f + SpeechDPSModifier);
        }
    }

    public float GoldDropMultiplier {
        get {
            // Base gold multiplier that the boss and chest multipliers build on.
            return (1f + passiveSkillEffect.GoldDropAmountModifier) * (1f + artifactEffect.MonsterGoldModifier) * (1f + CustomizationEffect.GoldDropAmountModifier) * GameSave.StoreGoldPermanentMultiplier;
        }
    }

    #region Gold
    private void UpdateMonsterGoldModifier()
    {
        monsterGoldMultiplier = GoldDropMultiplier;
    }
    private void UpdateBossGoldModifier()
    {
        // For example, GoldDropMultiplier 2 with an artifact boss modifier of 0.5 gives 3.
        bossGoldMultiplier = GoldDropMultiplier * (1f + artifactEffect.BossGoldModifier) * (1f + CustomizationEffect.BossGoldModifier);
    }
    private void UpdateChestGoldModifier()
    {
        treasureGoldMultiplier = GoldDropMultiplier * (1f + passiveSkillEffect.TreasureGoldModifier) * (1f + artifactEffect.TreasureGoldModifier) * (1f + CustomizationEffect.TreasureGoldModifier);
    }
    private void UpdateChestChance()
    {
        // Scales the base chest chance by the artifact modifier only.
        treasureChance = GameSetting.BaseChestMonsterChance * (1f + artifactEffect.TreasureChanceModifier);
    }
    #endregion

    private void UpdateCriticalDamageModifier()
    {
        // The passive bonus is added to the base, then the artifact and customization factors
        // multiply; base 2 with passive 0.5 and artifact 0.2 gives 3.
        criticalDamageModifier = (GameSetting.BaseCriticalDamageModifier + passiveSkillEffect.CriticalDamageModifier) * (1f + artifactEffect.CriticalDamageModifier) * (1f + CustomizationEffect.CriticalDamageModifier) ;
    }

    private void UpdateCriticalChance()
    {
        // Additive chance capped at the maximum; base 0.02 plus 0.05 plus 0.1 gives 0.17 when that
        // is below the cap.
        criticalChance = Math.Min(GameSetting.MaxCriticalDamageChance, GameSetting.BaseCriticalDamageChance + passiveSkillEffect.CriticalChanceModifier + artifactEffect.CriticalChanceModifier);
    }

    /// <summary>
    /// Bits for owned main-hero customization parts, built in Load from two saved longs and indexed
    /// by each part's SaveCode.
    /// </summary>
    public PGBitArray HemanCustomization;

    //Save
    public override void Save()
    {
        // Writes currencies and each hero's dead time to GameSave; customization is written only
        // if the bit array holds at least two longs.
        GameSave.MainCurrency = MainCurrency;
        GameSave.PremiumCurrency = PremiumCurrency;
        GameSave.Relics = Relics;
        GameSave.TournamentPoint = tournamentPoint;
        GameSave.WeaponPoints = weaponPoint;
        GameSave.TimeTravelPotion = timeTravelPotion;
        foreach (var hero in HeroDic)
        {
            GameSave.SetHeroDeadTime(hero.Value.Id, hero.Value.DeadTime);
        }
        if (HemanCustomization.LongValues.Length >= 2)
        {
            GameSave.MainHeroCustomization = HemanCustomization.LongValues[0];
            GameSave.MainHeroCustomizationExtend = HemanCustomization.LongValues[1];
        }
    }

    //Load
    public override void Load()
    {
        // Restores currencies, then adds any cached premium currency and relics from the Rain save
        // fields and sets those to 0 so each amount is counted once.
        mainCurrency = GameSave.MainCurrency;
        premiumCurrency = GameSave.PremiumCurrency;
        relics = GameSave.Relics;
        tournamentPoint = GameSave.TournamentPoint;
        weaponPoint = GameSave.WeaponPoints;
        timeTravelPotion = GameSave.TimeTravelPotion;
        HemanCustomization = new PGBitArray(
            new long[] {
                GameSave.MainHeroCustomization,
                GameSave.MainHeroCustomizationExtend
            }
        );

        if (GameSave.RainCachedPremiumCurrency > 0)
        {
            premiumCurrency = premiumCurrency + GameSave.RainCachedPremiumCurrency;
            GameSave.RainCachedPremiumCurrency = 0;
        }

        if (GameSave.RainCachedRelics > 0)
        {
            relics = relics + GameSave.RainCachedRelics;
            GameSave.RainCachedRelics = 0;
        }
    }

    //Develop Test
    protected int skillHero = 0;
    /// <summary>
    /// Cycles through ids 1 to Count and fires the unique attack directly, skipping the activation
    /// roll; with 3 heroes the calls go 1, 2, 3, 1.
    /// </summary>
    public void TestUniqueSkill() {
        
        int id =skillHero % Instance.HeroDic.Count + 1;
        Instance.HeroDic[id].UniqueSkillAttack();
        skillHero++;
    }
}
