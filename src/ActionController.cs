using UnityEngine;
using System.Collections;
using CalviNor;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using Telratec;

public class ActionController : SceneInstance<ActionController>
{
    protected int timeCount;
    private string fairyEffectDescription;
    private string fairyEffectName;
    public static bool TournamentOnline;
    private List<int> physicalHero = new List<int>(new int[] { 1, 2, 3, 5, 7, 8, 11, 12, 15, 16, 18, 19, 20 });
    private List<int> magicHero = new List<int>(new int[] { 4, 6, 9, 10, 13, 14, 17 });



    private void Awake()
    {
        instance = this;
    }

    public static GameModeType GameMode = GameModeType.Normal;

    public static event MethodVoid OnTap;

    public static event MethodAttackType OnAttacked;

    public static event MethodType OnMonsterBeKilled;

    public static event MethodEnemy OnMonsterBeKilledMethodEnemy;

    public static event MethodType OnMonsterGenerated;

    public static event MethodEnemy OnMonsterGeneratedMethodEnemy;

    public static event MethodVoid OnMonsterReadyForFight;

    public static event MethodInt OnActiveSkillUsed;

    public static event MethodVoid OnBossFightFail;

    public static event MethodType OnLeaveBossBattle;

    public static event MethodInt OnHeroDead;

    public static event MethodLong OnPremiumCurrencyIncreased;

    public static event MethodDouble OnMainCurrencyIncreased;

    public static event MethodLong OnRelicsIncreased;

    public static event MethodLong OnTournamentPointsIncreased;

    public static event MethodInt OnWeaponPointsIncreased;

    public static event MethodInt OnTimeTravelPotionIncreased;

    public static event MethodIntInt OnHeroUpgraded;

    public static event MethodInt OnHeroPurchased;

    public static event MethodInt OnHeroRevived;

    public static event MethodInt OnActiveSkillUpgraded;

    public static event MethodInt OnPassiveSkillUpgraded;

    public static event MethodInt OnArtifactUpgraded;

    public static event MethodInt OnArtifactPurchased;

    public static event MethodInt OnArtifactGifted;

    public static event MethodInt OnArtifactSold;

    public static event MethodInt OnStorePurchased;

    public static event MethodInt OnStageCompleted;

    public static event MethodVoid OnRegionCompleted;

    public static event MethodLong OnGamePrestiged;

    public static event MethodVoid OnFairyPresentCollected;

    public static event MethodInt OnAchievementRewardCollected;

    public static event MethodVoid OnForceUpdate;

    public static event MethodUnlockCustomization OnCustomizationUnlocked;

    void OnEnable()
    {
        InGameTimer.ReactionTimeUpdate += GainMainCurrencyFromCache;
        InGameTimer.TimeLowUpdateEvent += TimeLowUpdateEvent;
        InGameTimer.TimeUpdateEvent += TimeUpdateEvent;
    }

    void TimeUpdateEvent()
    {
    }

    void TimeLowUpdateEvent()
    {
        CollectRemoteCredits();
        timeCount++;

        if (!GameSave.IsSecondJourney)
        {
            if (timeCount % 12 == 0)
            {
                DataCenter.Instance.ExecuteUniqueSkill();
            }
        }
        if (GameSave.IsReceivedTournamentReward)
        {
            CollectTournamentReward();
            GameSave.IsReceivedTournamentReward = false;
        }
    }

    public void CollectRemoteCredits()
    {
        if (PluginWrapper.Instance.CachedRemoteCredits != null && PluginWrapper.Instance.CachedRemoteCredits.RemoteCreditList.Count > 0)
        {
            foreach (RemoteCredit credit in PluginWrapper.Instance.CachedRemoteCredits.RemoteCreditList)
            {
                GainConsolePoints(credit.Quantity, credit.ProductType, credit.Message);
            }
            PluginWrapper.Instance.CachedRemoteCredits.RemoteCreditList.Clear();
            GameSave.CachedRemoteCredits = string.Empty;
        }
    }

    void OnDisable()
    {
        InGameTimer.ReactionTimeUpdate -= GainMainCurrencyFromCache;
        InGameTimer.TimeLowUpdateEvent -= TimeLowUpdateEvent;
        InGameTimer.TimeUpdateEvent -= TimeUpdateEvent;
    }

    void Start()
    {
        GenerateMonster();

        if (GameSave.CachedRelics > 0)
        {
            ActiveEffectController.Instance.KeyRain(GameSave.CachedRelics);
            GameSave.CachedRelics = 0;
        }
    }
    //Telratec refresh Gems/Key/Coins
	public void RefreshCurrency(){
        GainMainCurrency(0);
        GainPremiumCurrency(0);
        GainRelics(0);
    }
    

    public string FairyEffectDescription
    {
        get
        {
            return fairyEffectDescription;
        }
    }

    public string FairyEffectName
    {
        get
        {
            return fairyEffectName;
        }
    }

    public static bool HoldTapInput
    {
        get;
        set;
    }

    public static bool IsCheater
    {
        get
        {
            return GameSave.ObscuredCheatCount > 0 || GameSave.InjectionCount > 0 || GameSave.SpeedHackCount > 0;
        }
    }

    public static void SetGameMode(GameModeType gamemode)
    {
        GameMode = gamemode;
    }

    public static void SetOnline(bool isOnline)
    {
        if (GameMode == GameModeType.Tournament)
        {
            if (!GameSave.IsOnProgress)
            {
                if (!isOnline)
                {
                    TournamentOnline = false;
                    SceneInstance<MainUIController>.Instance.CheckProgress();
                }
                else
                {
                    if (!GameSave.BossPaused)
                    {
                        GameSave.IsOnProgress = true;
                    }
                    TournamentOnline = true;
                    SceneInstance<MainUIController>.Instance.CheckProgress();
                }
            }
            else
            {
                if (!isOnline)
                {
                    GameSave.IsOnProgress = false;
                    TournamentOnline = false;
                    SceneInstance<MainUIController>.Instance.CheckProgress();
                }
                else
                {
                    TournamentOnline = true;
                }
            }
        }
    }

    public void TapAttack(AttackType type, bool attackEffect = true)
    {
        SystemExtensions.SafeInvoke(ActionController.OnTap);
        if (attackEffect)
        {
            SceneInstance<MainUIController>.Instance.PlayClickEffect(type);
        }
        AttackedMonster(DataCenter.Instance.TapAttackEnemy(ref type), type);
    }

    public void ShadowCloneAttack(float multiplier)
    {
        AttackedMonster(DataCenter.Instance.ShadowCloneAttack(multiplier), AttackType.ActiveSkill);
    }

    public void HeroUniqueAttack(int heroId)
    {
        SceneInstance<CameraShaker>.Instance.Shake(CameraShaker.IntensityLevel.High);
        AttackedMonster(DataCenter.Instance.HeroUniqueAttackEnemy(heroId), AttackType.Heroes);
    }

    public void HeroAttack(int id, float frequency)
    {
        AttackedMonster(DataCenter.Instance.HeroAttackEnemy(id, frequency), AttackType.Heroes);

        // Adding separate clips here...
        if (physicalHero.Contains(id))
        {
            SceneInstance<MainUIController>.Instance.PlayRandomSound(2, "HeroAttackPhysical");
        } 
        else if (magicHero.Contains(id))
        {
            SceneInstance<MainUIController>.Instance.PlayRandomSound(2, "HeroAttackMagic");
        } 
    }

    public void HeavenlyStrike(float multipier)
    {
        AttackedMonster(DataCenter.Instance.HeavenlyStrike(multipier), AttackType.ActiveSkill);
    }

    public void InstantlyKillMonster()
    {
        AttackedMonster(DataCenter.Instance.InstantlyKillMonster(), AttackType.ActiveSkill);
    }

    void AttackedMonster(bool isKilled, AttackType type)
    {
        SystemExtensions.SafeInvoke(ActionController.OnAttacked, type);

        if (isKilled)
        {
            EnemyType typeSafe = DataCenter.Instance.CurrentEnemy.Type;

            SystemExtensions.SafeInvoke(ActionController.OnMonsterBeKilled, typeSafe);
            SystemExtensions.SafeInvoke(ActionController.OnMonsterBeKilledMethodEnemy, DataCenter.Instance.CurrentEnemy);

            bool isNextRegion = false;
            if (typeSafe == EnemyType.Boss)
            {
                int lastRound = DataCenter.Instance.CurrentStage.CurrentRound;

                isNextRegion = DataCenter.Instance.CurrentStage.NextRound();

                SystemExtensions.SafeInvoke(ActionController.OnStageCompleted, lastRound);
            }

            GameSave.EnemyIndex = DataCenter.Instance.CurrentStage.CurrentIndexOfEnemy;

            if (isNextRegion)
            {
                SceneInstance<TransitionHandler>.Instance.StartStageTransitionFadeIn(false, new MethodVoid(NextStage));
                SystemExtensions.SafeInvoke(ActionController.OnRegionCompleted);
            }
            else
            {
                if (isWaitingForNextMonster)
                {
                    Debug.Log("Error at kill monster cause duplicate monster.");  
                    StopCoroutine(thread);
                }
                thread = NextMonster(0.33f);
                isWaitingForNextMonster = true;
                StartCoroutine(thread);
            }
        }
    }

    IEnumerator thread;
    bool isWaitingForNextMonster;

    IEnumerator NextMonster(float time)
    {
        yield return new WaitForSeconds(time);
        GenerateMonster();
        isWaitingForNextMonster = false;
    }

    void NextStage()
    {
        DataCenter.Instance.CurrentStage.Preload();
        SceneInstance<GameController>.Instance.SetStage(DataCenter.Instance.CurrentStage.BackgroundIndex);
        GenerateMonster();
        SceneInstance<TransitionHandler>.Instance.StartStageTransitionFadeOut(true, null);
    }

    public void DropRelics(long amount)
    {
        GameSave.RainCachedRelics += amount;

        int divider = 10;

        SceneInstance<CoinController>.Instance.DropCoin(
            (int)Math.Min(amount, divider),
            Math.Max(1, Mathf.Round(amount / divider)),
            CoinController.MonsterGoldDropPosition,
            Currency.Key);
    }

    public void DropGold(double dropGold, int amount, bool isContainSpecial)
    {
        if (dropGold > 0)
        {
            dropGold *= 1 + DataCenter.Instance.ActiveGoldDropModifier;
            SceneInstance<CoinController>.Instance.DropCoin(amount, dropGold / amount, isContainSpecial);
        }
    }

    public void DropEventCurrency()
    {
    }

    public void GenerateMonster(bool isReplace = false)
    {
        Enemy enemy = DataCenter.Instance.GenerateEnemy(isReplace);

        EnemyType typeSafe = enemy.Type;

        SystemExtensions.SafeInvoke(ActionController.OnMonsterGenerated, typeSafe);
        SystemExtensions.SafeInvoke(ActionController.OnMonsterGeneratedMethodEnemy, enemy);
    }

    public void MonsterReadyForFight()
    {
        SystemExtensions.SafeInvoke(ActionController.OnMonsterReadyForFight);
    }

    public void PauseBossChallenge()
    {
        if (DataCenter.Instance.CurrentEnemy.Status == EnemyStatus.Alive)
        {
            DataCenter.Instance.CurrentEnemy.StopBossChallenge();

            BackToGeneralChallenge();

            SystemExtensions.SafeInvoke(ActionController.OnLeaveBossBattle, EnemyType.Boss);
        }
        SceneInstance<MainUIController>.Instance.CheckProgress();
    }

    public void FailToKillBoss()
    {
        SceneInstance<TransitionHandler>.Instance.PlayBossFailTransition();			
        PauseBossChallenge();
        DataCenter.Instance.FailToKillBoss();

        SystemExtensions.SafeInvoke(ActionController.OnBossFightFail);
    }

    public void BackToProgress()
    {
        if (isWaitingForNextMonster)
        {
            StopCoroutine(thread);
            isWaitingForNextMonster = false;
        }
        GameSave.IsOnProgress = true;
        GenerateMonster(true);
    }

    public void BackToGeneralChallenge()
    {
        if (isWaitingForNextMonster)
        {
            StopCoroutine(thread);
            isWaitingForNextMonster = false;
        }
        DataCenter.Instance.QuitBoss();
        GenerateMonster(true);
    }

    public void KillRandomHero(float modifier = 0, float delay = 0)
    {
        int safeHeroId = RandomHeroDie(modifier);
        if (safeHeroId != -1)
        {
            if (delay > 0)
            {
                StartCoroutine(WaitForCallback(() =>
                {
                    ShowRevivePopup(safeHeroId);
                }, delay));
            }
            else
            {
                ShowRevivePopup(safeHeroId);
            }
        }
    }

    IEnumerator WaitForCallback(MethodVoid callback, float delay)
    {
        yield return new WaitForSeconds(delay);
        callback();
    }

    public void ShowRevivePopup(int heroId)
    {
        currentHeroId = heroId;

        Hashtable table = new Hashtable();
        table["id"] = heroId;
        table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.RevivePopup);
        PopupManager.Instance.AddPopupToQueueAndShow(table);
    }

    public int RandomHeroDie(float modifier)
    {
        int heroId = DataCenter.Instance.RandomHeroDie(modifier);

        DataCenter.Instance.SetDeadData(heroId);

        SceneInstance<BattleEffect>.Instance.HeroDieEffect(heroId);

        if (heroId != -1)
        {
            DataCenter.Instance.UpdateHeroRelatedData(heroId);
            SystemExtensions.SafeInvoke(ActionController.OnHeroDead, heroId);
        }
        return heroId;
    }

    int currentHeroId;
    bool instantRevive;
    int activeSkillID;

    public void ReviveAllHero()
    {
        foreach(Hero hero in DataCenter.Instance.HeroDic.Values)
        {
            if(hero.IsAvaliable && !hero.IsAlive)
                ReviveHero(hero.Id, 0);
        }
    }
    public bool InstantRevive
    {
        get
        {
            return instantRevive;
        }
        set
        {
            instantRevive = value;
        }
    }

    public bool ReviveHero(int heroId, float discount)
    {
        long price;
        if (DataCenter.Instance.CheckReviveCost(heroId, out price, discount))
        {
            GainPremiumCurrency(-price);
            DataCenter.Instance.ReviveHero(heroId);

            if (instantRevive)
            {
                Dictionary<string, string> flurryParams = new Dictionary<string, string>();

                flurryParams.Add("Unlocked_Hero_ID: ", heroId.ToString());

                PluginWrapper.Instance.LogFlurryEvent("Instant_Revive_Hero", flurryParams);

                instantRevive = false;
            }
            else
            {
                Dictionary<string, string> flurryParams = new Dictionary<string, string>();

                flurryParams.Add("Unlocked_Hero_ID: ", heroId.ToString());

                PluginWrapper.Instance.LogFlurryEvent("Revive_Hero", flurryParams);
            }

            return true;
        }
        return false;
    }

    public void HeroRevived(int heroId)
    {
        DataCenter.Instance.UpdateHeroRelatedData(heroId);

        SystemExtensions.SafeInvoke(ActionController.OnHeroRevived, heroId);
    }

    public bool UpgradeMainHero(int amount)
    {
        double price;
        if (DataCenter.Instance.CheckMainHeroPrice(amount, out price))
        {
            GainMainCurrency(-price);
            DataCenter.Instance.UpgradeMainHero(amount);

            SystemExtensions.SafeInvoke(ActionController.OnHeroUpgraded, 0, amount);

            return true;
        }
        return false;
    }

    public bool UpgradeHero(int id, int amount)
    {
        double price;
        if (amount > 0 && DataCenter.Instance.CheckHeroPrice(id, amount, out price))
        {
            bool isUpgrade = GameSave.GetHeroLevel(id) > 0;
            GainMainCurrency(-price);
            DataCenter.Instance.UpgradeHero(id, amount);

            if (isUpgrade)
            {
                SystemExtensions.SafeInvoke(ActionController.OnHeroUpgraded, id, amount);
            }
            else
            {
                SystemExtensions.SafeInvoke(ActionController.OnHeroPurchased, id);
                Dictionary<string, string> flurryParams = new Dictionary<string, string>();
                flurryParams.Add("Unlocked_Hero_ID: ", id.ToString());
                flurryParams.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.Data.Id, 100));
                flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));

                PluginWrapper.Instance.LogFlurryEvent("Unlock_Hero", flurryParams);

            }

            return true;
        }
        return false;
    }

    public bool EvolveHero(int id)
    {
        double price;
        if (DataCenter.Instance.CheckHeroEvolvePrice(id, out price))
        {
            GainMainCurrency(-price);
            DataCenter.Instance.EvolveHero(id);
    
            SystemExtensions.SafeInvoke(ActionController.OnHeroUpgraded, id, 0);

            Dictionary<string, string> flurryParams = new Dictionary<string, string>();

            flurryParams.Add("Evolved_Hero_ID: ", id.ToString());

            flurryParams.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.Data.Id, 100));
            flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));

            
            PluginWrapper.Instance.LogFlurryEvent("Evolve_Hero", flurryParams);

            return true;
        }
        return false;
    }

    public bool UpgradeActiveSkill(int id)
    {
        double price;
        if (DataCenter.Instance.CheckActiveSkillPrice(id, out price))
        {

            GainMainCurrency(-price);
            DataCenter.Instance.UpgradeActiveSkill(id);

            SystemExtensions.SafeInvoke(ActionController.OnActiveSkillUpgraded, id);

            return true;
        }
        return false;
    }

    public bool PurchasePassiveSkill(int heroID, int id, int index)
    {
        double price;
        if (DataCenter.Instance.CheckPassiveSkillPrice(heroID, id, out price))
        {
            GainMainCurrency(-price);
            DataCenter.Instance.PurchasePassiveSkill(heroID, id, index);
            SystemExtensions.SafeInvoke(ActionController.OnPassiveSkillUpgraded, heroID);
            return true;
        }
        return false;
    }

    public void UseActiveSkill(int id)
    {
        if (ActiveEffectController.Instance.VerifyActiveSkill(id))
        {
            ActiveEffectController.Instance.ExecuteActiveSkill(id);
        }
        else if (PluginWrapper.Instance.CheckVideoAvailability())
        {
            if (ActiveEffectController.Instance.VerifyCoolingDownSkill(id))
            {
                activeSkillID = id;
                PluginWrapper.CachedVideoReward = new VideoReward(VideoRewardType.ActiveSkill, id, DataCenter.ActiveSkillDataDic[id].Name);
                PluginWrapper.Instance.ShowVideoAd();
            }
        }
        else
        {
            Debug.Log("Skill Not Available");
        }
    }

    public void OnActiveSkillBeUsed(int id)
    {
        DataCenter.Instance.UpdateData(DataCenter.ActiveSkillDataDic[id].AffectedProperty);
        SystemExtensions.SafeInvoke(ActionController.OnActiveSkillUsed, id);

        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("ActiveSkill_ID: ", id.ToString());

        PluginWrapper.Instance.LogFlurryEvent("Use_Active_Skill", flurryParams);
    }

    public void EndActiveSkill(int id)
    {
        DataCenter.Instance.UpdateData(DataCenter.ActiveSkillDataDic[id].AffectedProperty);
    }

    public void ExecuteFairyEffect(FairyEffectData data, Vector3 position)
    {
        if (data.Price.Equals("Free"))
        {
            GetFairyBonus(data, position);
        }
        else
        {
            AskForWatchVideo(data, position);
        }

        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.Data.Id, 100));

        flurryParams.Add("Fairy_Effect: ", data.Name);
        flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));

        PluginWrapper.Instance.LogFlurryEvent("Orko_Clicked", flurryParams);
    }

    void AskForWatchVideo(FairyEffectData data, Vector3 position)
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.FairyPopup);

        string description, name;
        if (!data.VariableFormat.Equals("na"))
        {
            string value;
            switch (data.Id)
            {
                case FairyEffectData.CoinRainContinue:
                    value = (DataCenter.Instance.CurrentStage.TotalStageMonsterGold * data.Value).ToDecimalDisplay();
                    break;
                default:
                    value = (data.Value * (data.VariableFormat.Equals("Percentage") ? 100 : 1)).ToString();
                    break;
            }

            description = string.Format(Localization.Get(data.Description), value);

            name = string.Format(Localization.Get(data.Name), value);
            fairyEffectDescription = description;
        }
        else
        {
            name = data.Name;
            description = data.Description;
        }

        table["Name"] = name;
        table["isReward"] = false;
        table[PopupProperty.Description] = description;
        table[PopupProperty.Image] = SpriteReferenceManager.GetSprite(SpriteReferenceManager.FairyIconImage, data.IconName);

        PluginWrapper.CachedVideoReward = new VideoReward(VideoRewardType.Fairy, data.Id, data.Name);

        table[PopupProperty.ConfirmButton] = new ButtonFormat("txt_watch", () =>
        {
            PluginWrapper.Instance.ShowVideoAd();
        });

        PopupManager.Instance.AddPopupToQueueAndShow(table);
    }

    void GetFairyBonus(FairyEffectData data, Vector3 position)
    {
        Debug.Log("Collect Bonus: " + data.Id);
        ActiveEffectController.Instance.ExecuteFairyEffect(data, position);
        DataCenter.Instance.UpdateData(data.AffectedProperty);
    }

    public void GetVideoReward(VideoReward data, Vector3 position)
    {
        Debug.Log("VIDEO REWARD: " + data.RewardType);

        try
        {
            switch (data.RewardType)
            {
                case VideoRewardType.Fairy:
                    GetFairyBonus(DataCenter.FairyDataDic[data.Id], position);
                    break;
                case VideoRewardType.Shop:
                    ActiveEffectController.Instance.ExecuteStoreEffect(data.Id);
                    break;
                case VideoRewardType.ActiveSkill:
                    if (ActiveEffectController.Instance.CoolDownTimer.ContainsKey(activeSkillID))
                    {
                        Timer timer = null;
                        if (ActiveEffectController.Instance.CoolDownTimer.TryGetValue(activeSkillID, out timer))
                        {
                            timer.ReduceCountTime(timer.RemainTime);
                        }
                    }
                    else
                    {
                        Debug.Log(activeSkillID + "Skill isn't on cooldown");
                    }
                    break;
                case VideoRewardType.OfflineGold:
                    SceneInstance<MainUIController>.Instance.CollectOfflineBonus(true);
                    break;
                case VideoRewardType.RemoveVideo:
                    EventManager.TriggerEvent("CalendarVideoDone", data);
                    break;
            }
        }
        catch (KeyNotFoundException)
        {
            Debug.Log("KeyNotFoundException: " + data.RewardType + data.Id);
            throw new KeyNotFoundException(string.Format("Reward type {0} with id {1} is not found.", data.RewardType.ToString(), data.Id));
        }
    }

    public ArtifactData GiftArtifact(int id)
    {
        ArtifactData artifact = DataCenter.Instance.GainArtifact(id);

        SystemExtensions.SafeInvoke(ActionController.OnArtifactGifted, artifact.Id);

        return artifact;
    }

    public ArtifactData PurchaseArtifact()
    {
        long price;
        if (DataCenter.Instance.CheckArtifactPrice(out price) && DataCenter.Instance.AvailableArtifactCount > 0)
        {
            GainRelics(-price);
            ArtifactData artifact = DataCenter.Instance.PurchaseArtifact();

            SystemExtensions.SafeInvoke(ActionController.OnArtifactPurchased, artifact.Id);
            return artifact;
        }

        return null;
    }

    public void SellArtifact(int id)
    {
        long price, refundPrice;
        if (DataCenter.Instance.CheckSellArtifactPrice(id, out price, out refundPrice))
        {
            GainPremiumCurrency(-price);
            GainRelics(refundPrice);
            DataCenter.Instance.SellArtifact(id);

            SystemExtensions.SafeInvoke(ActionController.OnArtifactSold, id); 
        }
    }

    public bool UpgradeArtifact(int id, bool free = false)
    {
        long price = 0;
        Currency priceCurrency = Currency.NA;

        if (free || DataCenter.Instance.CheckArtifactUpgradePrice(id, out price, out priceCurrency))
        {
            GainCurrency(priceCurrency, -price);
            DataCenter.Instance.UpgradeArtifact(id);

            //Free upgrade in tutorial count 
            if (free)
            {
                GameSave.FreeUpgradeTime = -1;
                ArtifactTableView.IsFreeUpgrade = false;
            }

            SystemExtensions.SafeInvoke(ActionController.OnArtifactUpgraded, id);
            return true;
        }
        return false;
    }

    //Public updated PurchasePackage to check if package is a IAP
    public bool CheckIsPackageIAP(int id)
    {
        ShopItemData data;
        if (DataCenter.ShopItemDic.TryGetValue(id, out data))
        {
            return data.CurrencyType == ShopCurrency.Real;
        }
        return false;
    }

    public bool PurchasePackage(int id)
    {
        ShopItemData data;
        if (DataCenter.ShopItemDic.TryGetValue(id, out data))
        {
            switch (data.CurrencyType)
            {
                case ShopCurrency.Gem:
                    int price;
                    if (DataCenter.Instance.CheckShopItemPrice(id, out price))
                    {
                        GainPremiumCurrency(-price);

                        OnPurchasePackageSuccess(id);

                        //Purchase_PowerUp
                        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
                        flurryParams.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.Data.Id, 100));
                        flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
                        flurryParams.Add("Price: ", price.ToString());
                        flurryParams.Add("Id: ", id.ToString());
                        if (id == ShopItemData.AdsBlocker)
                        {
                            flurryParams.Add("Monsters_Modified: ", DataCenter.Instance.StageMonsterModifier.ToString());
                        }
                        if (id == ShopItemData.DPSUp)
                        {
                            flurryParams.Add("DPS_Modifier: ", GameSave.StoreDPSMultiplier.ToString());
                        }
                        PluginWrapper.Instance.LogFlurryEvent("Purchase_PowerUp", flurryParams);
                        return true;
                    }
                    break;
                case ShopCurrency.Real:
                    PluginWrapper.Instance.PurchaseProduct(data.ProductId);
					Debug.Log ("IAP_" + data.ProductId);

                    //IAP_Purchase
                    Dictionary<string, string> iapParams = new Dictionary<string, string>();
                    iapParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
                    iapParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
                    iapParams.Add("Shopitem: ", data.ProductId);
                    PluginWrapper.Instance.LogFlurryEvent("IAP_Purchase", iapParams);

                    var iapEventParams = new Dictionary<string, object> { { "item", data.ProductId } };
                    ZendaZaAnalyticsManager.Instance.logEvent("IAP_Purchase", iapEventParams);

                    break;
                case ShopCurrency.Video:
                    PluginWrapper.CachedVideoReward = new VideoReward(VideoRewardType.Shop, data.Id, data.Name);
                    PluginWrapper.Instance.ShowVideoAd();
                    break;
                case ShopCurrency.AppOnboard:
                    PluginWrapper.CachedVideoReward = new VideoReward(VideoRewardType.Shop, data.Id, data.Name);
                    PluginWrapper.Instance.ShowAppOnboard();
                    break;
            }
        }
        return false;
    }

    public void OnPurchasePackageSuccess(int id, bool isRestore = false)
    {
        ShopItemData item;

        if (DataCenter.ShopItemDic.TryGetValue(id, out item))
            OnPurchasePackageSuccess(item, isRestore);
        else
            Debug.LogError("No such store item id " + id);
    }

    public void OnPurchasePackageSuccess(string pid, bool isRestore = false)
    {
        ShopItemData item;

        if (DataCenter.CurrentDataConfiguration.VirtualItemDic.TryGetValue(pid, out item))
            OnPurchasePackageSuccess(item, isRestore);
        else
            Debug.LogError("No such store product id " + pid);
    }

    public void OnPurchasePackageSuccess(ShopItemData item, bool isRestore)
    {
        Debug.Log("OnPurchasePackageSuccess: " + Localization.Get(item.Name));

        ActiveEffectController.Instance.ExecuteStoreEffect(item.Id);

        StoreBonus bonus;
        if (!isRestore && PluginWrapper.Instance.IAPPromotion.TryGetValue(item.ProductId, out bonus))
        {
            GainCurrency(bonus.BonusCurrency, bonus.Credits);
        }

        SystemExtensions.SafeInvoke(ActionController.OnStorePurchased, item.Id);

        if (Social.localUser.authenticated && GameSave.AutoSaveEnabled && !isRestore && item.CurrencyType == ShopCurrency.Real)
        {
            PGCloudSavedGameManager.Instance.UploadToCloud();
        }

        //IAP_PurchaseSuccess
        Dictionary<string, string> flurryParams = new Dictionary<string, string>();

        flurryParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
        flurryParams.Add("Shopitem: ", item.ProductId);

        PluginWrapper.Instance.LogFlurryEvent("IAP_PurchaseSuccess", flurryParams);



#if !EVENT_PURCHASEVIEWCONTENT && !EVENT_INITIATE_CHECKOUT && !EVENT_PURCHASE

        try
        {
            var parameters = new Dictionary<string, object> { { "item", item.ProductId } };
            ZendaZaAnalyticsManager.Instance.logEvent("IAP_PurchaseSuccess", parameters);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
#endif

        try
        {
            string productId = item.ProductId;
            Analytics.Transaction(productId, (decimal)DataCenter.ProductLocalPriceValueList[productId], DataCenter.ProductLocalPriceCurrencyList[productId]);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    public void ShowConsoleRewardPopup(int id, string productName, string message)
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
        table[PopupProperty.Title] = "txt_reward";
        table[PopupProperty.Description] = string.Format(Localization.Get("txt_reward_from"), id, productName) + "\n" + message;

        table[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", null, SpriteAlignment.BottomCenter, false, new Vector3(0, 100, 0));

        PopupManager.Instance.AddPopupToQueueAndShow(table);
    }

    void GainConsolePoints(int credit, string productName, string message)
    {
        Debug.Log("Console Product: " + productName + " : " + credit);
        
        Dictionary<string, CustomizationContentData> customizationDictionary = new Dictionary<string, CustomizationContentData>();
        customizationDictionary = DataCenter.CustomizationContentDic;

        GameSave.Journey InitialJourney;
        if (GameSave.IsFirstJourney) {
            InitialJourney = GameSave.Journey.FirstJourney;
            } else {
            InitialJourney = GameSave.Journey.SecondJourney;
        }

		switch (productName)
        {
			case "Gems":
                GainPremiumCurrency(credit);
                ShowConsoleRewardPopup(credit, productName, message);
                break;
            case "DEBUG_STAGE": //works for both active and sleeper

                //If in first journey, everything gets taken care of already

                if (!GameSave.IsFirstJourney)
                {
                    GameSave.SwitchToJourney(GameSave.Journey.FirstJourney);

                    int safeAmount = Mathf.Max(1, Mathf.Min(GameSetting.MaxStage, credit));

                    GameSave.TotalRound = safeAmount;

                    Application.Quit();

                    GameSave.SwitchToJourney(InitialJourney);

                }
                break;

            case "DEBUG_GOLD": //DEBUG_GOLD: 1.7 times ten to the power of credit (primary currency only)

                if (GameSave.IsFirstJourney)
                {

                    Debug.Log("IsFirstJourney");

                    try
                    {
                        double gold = 1.7 * Math.Pow(10, credit);
                        if (gold> 0)
                            GainMainCurrency(gold);
                    }
                    
                    catch (Exception e)
                    {
                        Debug.Log("DEBUG_GOLD: " + e.Message);
                    }

                }
                else
                {

                    Debug.Log("Isn'tFirstJourney");
                    GameSave.ToggleJourney();
                    Debug.Log(GameSave.CurrentJourney.ToString());

                    try
                    {
                        double gold = 1.7 * Math.Pow(10, credit);
                        if (gold > 0)
                            AddMainCurrencyGameSave(gold);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("DEBUG_GOLD: " + e.Message);
                    }

                    GameSave.ToggleJourney();

                }
                
                break;

            case "DEBUG_KEY": //DEBUG_KEY: flat increase (primary currency only)

                if (GameSave.IsFirstJourney) {
                    GainRelics(credit);

                    ShowConsoleRewardPopup(credit, "Key", message);
                }
                else
                {
                    GameSave.ToggleJourney();
                    AddRelicGameSave(credit);
                    ShowConsoleRewardPopup(credit, "Key", message);
                    GameSave.ToggleJourney();
                }

                break;

            case "DEBUG_TP": //DEBUG_TP: Flat increase (primary currency only)
                GainTournamentPoints(credit);
                ShowConsoleRewardPopup(credit, "Medal(s)", message);
                break;
            case "DEBUG_WP": //DEBUG_WP: Flat increase (primary currency only)
                GainWeaponPoints(credit);
                ShowConsoleRewardPopup(credit, "Weapon Upgrade(s)", message);
                break;
            case "DEBUG_TTP": //DEBUG_TTP: Flat increase (primary currency only)
                GainTimeTravelPotion(credit);
                ShowConsoleRewardPopup(credit, "Time Travel Potion", message);
                break;
            case "Customization":
                foreach (KeyValuePair<string, CustomizationContentData> entry in customizationDictionary)
                {
                    if (entry.Value.SaveCode == credit)
                    {
                        UnlockCustomizationFree(entry.Value);
                        ShowConsoleRewardPopup(1, entry.Value.Name, message);
                    }
                    
                }
                break;
            case "Customization_Set":
                
                String setName = "default";
                foreach (KeyValuePair<string, CustomizationContentData> entry in customizationDictionary)
                {
                    if (entry.Value.SetID == credit)
                    {
                        UnlockCustomizationFree(entry.Value);
                        setName = entry.Value.Name;
                    }

                }
                ShowConsoleRewardPopup(1, setName + " set", message);
                break;
            case "DEBUG_GOLD_SECOND": //DEBUG_GOLD_SECOND: 1.7 times ten to the power of credit, applied to the second journey save

                if (GameSave.IsSecondJourney)
                {
					
					Debug.Log("True, isSecondJourney");
                    try
                    {
                        double gold = 1.7 * Math.Pow(10, credit);
                        if (gold > 0)
                            GainMainCurrency(gold);
                    }

                    catch (Exception e)
                    {
                        Debug.Log("DEBUG_GOLD: " + e.Message);
                    }

                }
                else {

                    Debug.Log("isNotSecondJourney, Toggling");
                    GameSave.ToggleJourney();
                    Debug.Log("CurrentJourney: " + GameSave.CurrentJourney.ToString());

                    try
                    {
                        double gold = 1.7 * Math.Pow(10, credit);
                        if (gold > 0)
                            AddMainCurrencyGameSave(gold);
                    }
                    catch (Exception e)
                    {
                        Debug.Log("DEBUG_GOLD: " + e.Message);
                    }

                    GameSave.ToggleJourney();
                    Debug.Log("Toggle done second");
                }

                break;

            case "DEBUG_KEY_SECOND": //DEBUG_KEY_SECOND: flat increase applied to the second journey save
                
                if (GameSave.IsSecondJourney)
                {
                    GainRelics(credit);
                    ShowConsoleRewardPopup(credit, "Key", message);
                }
                else {

                    GameSave.ToggleJourney();
                    AddRelicGameSave(credit);
                    ShowConsoleRewardPopup(credit, "Key", message);
                    GameSave.ToggleJourney();
                }


                break;
            default:
                Debug.Log("Should not be giving anything other than Gems");
                break;
        }//Switch end
        
    }

    public void CollectTournamentReward()
    {
        if (GameSave.CachedGemReward > 0)
        {
            GainPremiumCurrency(GameSave.CachedGemReward);
            GameSave.CachedGemReward = 0;
        }
        if (GameSave.CachedKeyReward > 0)
        {
            GainRelics(GameSave.CachedKeyReward);
            GameSave.CachedKeyReward = 0;
        }

        if (GameSave.CachedWeaponPointReward > 0)
        {
            GainWeaponPoints(GameSave.CachedWeaponPointReward);
            GameSave.CachedWeaponPointReward = 0;
        }

        if (GameSave.CachedTimeTravelPotionReward > 0)
        {
            GainTimeTravelPotion(GameSave.CachedTimeTravelPotionReward);
            GameSave.CachedTimeTravelPotionReward = 0;
        }

        if (GameSave.CachedTournamentPointReward > 0)
        {
            GainTournamentPoints(GameSave.CachedTournamentPointReward);
            GameSave.CachedTournamentPointReward = 0;
        }
    }

    //Reduces the cached gem rain by the amount before granting it
    public void GainRainPremiumCurrency(long amount)
    {
        if (GameSave.RainCachedPremiumCurrency > 0)
        {
            GameSave.RainCachedPremiumCurrency = Math.Max(GameSave.RainCachedPremiumCurrency - amount, 0);
        }
        GainPremiumCurrency(amount);
    }


    public void GainPremiumCurrency(long amount)
    {
        DataCenter.Instance.GainPremiumCurrency(amount);
        SystemExtensions.SafeInvoke(ActionController.OnPremiumCurrencyIncreased, amount);
    }

    public void GainRainRelics(long amount)
    {
        if (GameSave.RainCachedRelics > 0)
        {
            GameSave.RainCachedRelics = Math.Max(GameSave.RainCachedRelics - amount, 0);
        }
        GainRelics(amount);
    }

    public void GainRelics(long amount)
    {
        DataCenter.Instance.GainRelics(amount);

        SystemExtensions.SafeInvoke(ActionController.OnRelicsIncreased, amount);
    }

    public void AddRelicGameSave(long amount)
    {
        GameSave.Relics += amount;
    }


    double cacheCurrenyIncrease;
    public void GainMainCurrency(double amount)
    {
        if (amount > 0)
        {
            cacheCurrenyIncrease += amount;
        }
        else
        {
            GainMainCurrencyImmediate(amount);
        }
    }
    void GainMainCurrencyFromCache()
    {
        if (cacheCurrenyIncrease > 0)
        {
            GainMainCurrencyImmediate(cacheCurrenyIncrease);
            cacheCurrenyIncrease = 0;
        }
    }

    void GainMainCurrencyImmediate(double amount)
    {
        DataCenter.Instance.GainMainCurrency(amount);

        SystemExtensions.SafeInvoke(ActionController.OnMainCurrencyIncreased, amount);

        SoundManager.Instance.Play("Coin");
    }

    //Used to just directly give the main currency without playing coin sound
    public void GainMainCurrencyForBundles(double amount)
    {
        DataCenter.Instance.GainMainCurrency(amount);

        SystemExtensions.SafeInvoke(ActionController.OnMainCurrencyIncreased, amount);
    }

    public void AddMainCurrencyGameSave(double amount)
    {
        GameSave.MainCurrency += amount;
    }

    public void GainTournamentPoints(long amount)
    {
        DataCenter.Instance.GainTournamentPoint(amount);

        SystemExtensions.SafeInvoke(ActionController.OnTournamentPointsIncreased, amount);
    }

    public void GainWeaponPoints(int amount)
    {
        DataCenter.Instance.GainWeaponPoint(amount);

        SystemExtensions.SafeInvoke(ActionController.OnWeaponPointsIncreased, amount);
    }

    public void GainTimeTravelPotion(int amount)
    {
        DataCenter.Instance.GainTimeTravelPotion(amount);

        SystemExtensions.SafeInvoke(ActionController.OnTimeTravelPotionIncreased, amount);
    }

    public void CollectAchievementReward(int id)
    {
        int achievementLevel = GameSave.GetAchievementLevel(id);
        int achievementRewardLevel = GameSave.GetAchievementRewardLevel(id);

        if (achievementLevel > 0 && achievementRewardLevel < achievementLevel)
        {
            int reward = GameSetting.AchievementRewardList[achievementRewardLevel];

            GameSave.SetAchievementRewardLevel(id, achievementRewardLevel + 1);
            GainPremiumCurrency(reward);

            SystemExtensions.SafeInvoke(ActionController.OnAchievementRewardCollected, id);

            //Collect_Achievement
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            flurryParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
            flurryParams.Add("Achievement_ID: ", id.ToString());
            flurryParams.Add("Reward_Quantity", reward.ToString());

            PluginWrapper.Instance.LogFlurryEvent("Collect_Achievement", flurryParams);
        }
    }

    public void CollectFairyPresent()
    {
        SystemExtensions.SafeInvoke(ActionController.OnFairyPresentCollected);
    }

    public void CollectOfflineBonus(Vector3 position, bool doubleAmount = false)
    {
        if (GameSave.OfflineBonus > 0)
        {
            int explosionCount = 20;

            if (doubleAmount)
            {
                SceneInstance<CoinController>.Instance.OfflineClaimCoinExplsion(explosionCount, (GameSave.OfflineBonus * 2) / explosionCount, position);
            }
            else
            {
                SceneInstance<CoinController>.Instance.OfflineClaimCoinExplsion(explosionCount, GameSave.OfflineBonus / explosionCount, position);
            }

            SoundManager.Instance.Play("OfflineCollect");

            GameSave.OfflineBonus = 0;
        }
    }

    public void OfflineRevive(int duration)
    {
        DataCenter.Instance.OfflineRevive(duration);
    }

    public void ShowPrestige()
    {
        long heroLevelBonus, stageCompletionBonus, fullTeamBonus, potionBonus, total;

        total = DataCenter.Instance.GetPrestigeBonus(out heroLevelBonus, out stageCompletionBonus, out fullTeamBonus, out potionBonus, true);

        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.PrestigePopup);

        table["data0"] = heroLevelBonus.ToDecimalDisplay();
        table["data1"] = stageCompletionBonus.ToDecimalDisplay();
        table["data2"] = fullTeamBonus.ToDecimalDisplay();
        table["data3"] = potionBonus.ToDecimalDisplay();
        table["data4"] = total.ToDecimalDisplay();

        PopupManager.Instance.AddPopupToQueueAndShow(table);
    }

    public void Prestige()
    {
        long bonus = DataCenter.Instance.GetPrestigeBonus(true);
        if (bonus > 0)
        {
            GameSave.IsTimeTravelling = true;

            if (Social.localUser.authenticated && GameSave.AutoSaveEnabled)
            {
                PGCloudSavedGameManager.Instance.UploadToCloud();
                PGCloudSavedGameManager.SaveGameDataDidSuccessEvent += PrestigeCloudSaveCallback;
                PGCloudSavedGameManager.SaveGameDataDidFailEvent += PrestigeCloudSaveCallback;
            }
            else
            {
                ExecutePrestige();
            }                
        }
    }

    protected void PrestigeCloudSaveCallback(string msg)
    {
        ExecutePrestige();
        PGCloudSavedGameManager.SaveGameDataDidSuccessEvent -= PrestigeCloudSaveCallback;
        PGCloudSavedGameManager.SaveGameDataDidFailEvent -= PrestigeCloudSaveCallback;
    }

    public void ExecutePrestige()
    {
        long bonus = DataCenter.Instance.GetPrestigeBonus(true);
        if (bonus > 0)
        {
            GameSave.CachedRelics = bonus;
            GameSave.PrestigeTimes++;

            if (DataCenter.Instance.TimeTravelPotion > 0)
            {
                SceneInstance<ActionController>.Instance.GainTimeTravelPotion(-1);
            }

            SystemExtensions.SafeInvoke(ActionController.OnGamePrestiged, bonus);

            GameSave.Save();

            SceneManager.LoadScene("PrestigeScene");

            //Prestige
            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            flurryParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
            flurryParams.Add("Play_Time_Hours: ", PluginWrapper.Instance.FlurryParamRounding((int)GameSave.TimePlayedInSeconds / 60, 10));
            flurryParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));

            PluginWrapper.Instance.LogFlurryEvent("Prestige", flurryParams);
        }
    }

    //ActionTableView Customization
    public bool CheckCustomizationPrice(CustomizationContentData data)
    {
        return DataCenter.Instance.CheckEnoughCurrency(data.PriceCurrency, data.Cost);
    }
	
    //Purchased by the player, charges the cost
    public bool UnlockCustomization(CustomizationContentData data)
    {
        if (CheckCustomizationPrice(data))
        {
            GainCurrency(data.PriceCurrency, -data.Cost);
            DataCenter.Instance.PurchaseCustomizationPart(data);
            DataCenter.Instance.HemanCustomization[data.SaveCode] = true;


            SystemExtensions.SafeInvoke(ActionController.OnCustomizationUnlocked, data);

            Dictionary<string, string> flurryParams = new Dictionary<string, string>();
            flurryParams.Add("Unlocked_Customization_ID: ", data.SaveCode.ToString());
            flurryParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
            flurryParams.Add("Limited_Time: ", data.LimitedTime.ToString());
            flurryParams.Add("Gifted_Free: ", "false");
            PluginWrapper.Instance.LogFlurryEvent("Customization", flurryParams);

            Debug.Log("Unlocked_Customization_ID: " + data.SaveCode.ToString());

            return true;
        }
        return false;
    }

	//As gift for receiving console points (note, does NOT charge cost)
	public bool UnlockCustomizationFree(CustomizationContentData data)
    {
        DataCenter.Instance.PurchaseCustomizationPart(data);
        DataCenter.Instance.HemanCustomization[data.SaveCode] = true;


        SystemExtensions.SafeInvoke(ActionController.OnCustomizationUnlocked, data);

        Dictionary<string, string> flurryParams = new Dictionary<string, string>();
        flurryParams.Add("Unlocked_Customization_ID: ", data.SaveCode.ToString());
        flurryParams.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound, 100));
        flurryParams.Add("Limited_Time: ", data.LimitedTime.ToString());
        flurryParams.Add("Gifted_Free: ", "true");
        PluginWrapper.Instance.LogFlurryEvent("Customization", flurryParams);

        return true;
    }

	public void GainCurrency(Currency type, long amount)
    {
        switch (type)
        {
            case Currency.Coin:
                GainMainCurrency(amount);
                break;
            case Currency.Gem:
                GainPremiumCurrency(amount);
                break;
            case Currency.Key:
                GainRelics(amount);
                break;
            case Currency.TournamentPoint:
                GainTournamentPoints(amount);
                break;
            default:
                Debug.Log("No such currency!");
                break;
        }
    }

    public void ShowRestoreInfoPopup(List<string> productIds)
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = PopupManager.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
        table[PopupProperty.Title] = "txt_restore_purchase";
        if (productIds.Count > 0)
        {
            string description = string.Empty;
            description += Localization.Get("txt_purchase_restored") + ": \n\n";
            for (int i = 0; i < productIds.Count; i++)
            {
                ShopItemData data;
                if (DataCenter.CurrentDataConfiguration.VirtualItemDic.TryGetValue(productIds[i], out data))
                {
                    description += Localization.Get(data.Name) + "\n";
                }
            }
            table[PopupProperty.Description] = description;
        }
        else
            table[PopupProperty.Description] = Localization.Get("txt_nothing_to_restore"); ;

        table[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", null, SpriteAlignment.BottomCenter, false, new Vector3(0, 100, 0));

        PopupManager.Instance.ShowPopup(table);
    }

    public void SwitchJourneyFirstTime()
    {
        GameSave.Save();
        
        SwitchSceneHelper.Instance.SwitchJourneyFirstTime();
    }
    
    public void SwitchJourney()
    {
        GameSave.Save();
        if (SpeechRecognizer.Instance.IsRecording())
            SpeechRecognizer.Instance.EndRecordSpeech();

        SceneManager.LoadScene("SwitchJourneyScene");
    }

    public void ArtifactTutorial(Vector3 position)
    {
        StartCoroutine(PointToBackButton(position));
    }

    IEnumerator PointToBackButton(Vector3 position)
    {
        yield return new WaitForSeconds(0.1f);

        GameObject go = (Resources.Load("Tutorial/Indicator") as GameObject).ToInstantiate(PopupContainer.Instance.transform);
        go.transform.position = new Vector3(position.x, position.y, position.z);
        go.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        go.transform.localEulerAngles = new Vector3(0, 0, -90);

        int count = 3;
        while (count > 0 && gameObject.activeSelf)
        {
            yield return new WaitForSeconds(1.0f);
            count--;
        }

        Destroy(go);
    }

    public void ForceUpdate()
    {
        SystemExtensions.SafeInvoke(ActionController.OnForceUpdate);
    }
}
