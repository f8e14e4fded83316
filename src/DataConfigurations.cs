/*
 * Serves the game's configuration tables as lazily built caches. Each property parses its table
 * from a JSON string on GameSetting the first time it is read, then returns the same object on
 * every later read. Several tables are derived rather than parsed. The virtual-item, price, IAP
 * and effect lists are filtered from ShopItemDic, and the two hero lookups group
 * CustomizationContentDic and CustomizationDic. A derived table therefore pulls in its source on
 * first use; the constructor does this for the two gesture tables, and RefreshCustomizationJson
 * drops two customization caches so they rebuild.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class DataConfigurations
{
    /// <summary>
    /// Every private field below is a cache that stays null until its property is first read; a
    /// null value means "not built yet", not "empty".
    /// </summary>
    private Dictionary<int, HeroData> heroDataDic;
    private Dictionary<int, AchievementData> achievementDataDic;    
    private Dictionary<int, ArtifactData> artifactDataDic;
    private Dictionary<int, ArtifactRarityData> artifactRarityDic;
    private Dictionary<int, ActiveSkillData> activeSkillDataDic;
    private Dictionary<int, PassiveSkillTypeData> passiveSkillTypeDataDic;
    private Dictionary<int, EnemyData> enemyDataDic;  
    private Dictionary<int, FairyEffectData> fairyDataDic;
    private Dictionary<int, ShopItemData> storeItemDic;
    /// <summary>
    /// Keyed by ShopItemData.ProductId rather than by numeric id; filled from ShopItemDic by
    /// VirtualItemDic.
    /// </summary>
    private Dictionary<string, ShopItemData> virtualItemDic;
    private List<ShopItemData> iapDic;
    private List<ShopItemData> effectItemDic;
    private List<ShopItemData> priceReferenceDic;
    private Dictionary<int, TaskData> taskDic;
    private Dictionary<int, TaskStep> taskStepDic;
    private Dictionary<int, WeaponData> weaponDataDic;
    private Dictionary<int, PelreRaData> pelreRaDataDic;
    private List<StageData> stageList;
    private Dictionary<int, DailyRewardData> dailyRewardDataDic;  
    private Dictionary<int, List<Shape>> patternMapDic;
    private Dictionary<GestureShape, PatternData> patternDataMapDic;

    private Dictionary<int, CustomizationData> customizationDic;  
    private Dictionary<int, CustomizationMenuData> customizationMenuDic;
    private Dictionary<string, CustomizationContentData> customizationContentDic;
    /// <summary>
    /// Hero id, then category, then the Mark strings of the content entries in that category; built
    /// by CustomizationContentHelperDic.
    /// </summary>
    private Dictionary<int, Dictionary<string, List<string>>> customizationContentHelperDic;
    /// <summary>
    /// Hero id, then Mark, then every CustomizationData with that hero and Mark; built by
    /// HeroCustomizationListDic.
    /// </summary>
    private Dictionary<int, Dictionary<string, List<CustomizationData>>> heroCustomizationListDic;
    private Dictionary<int, SpeechMatchData> speechRecognizerMatchDic;
    private Dictionary<int, PrizeData> prizeDataDic;

    /// <summary>
    /// Incremented only while ArtifactDataDic builds its cache, so it stays 0 until that property
    /// has been read once.
    /// </summary>
    public int ArtifactDataGachaAbleCount;
    /// <summary>
    /// Reading both properties forces the drawing-pattern and gesture tables to be parsed when the
    /// object is created. The locals are never used.
    /// </summary>
    public DataConfigurations()
    {
        var initpattern = PatternMapDic;
        var initpatternData = PatternDataMapDic;
    }

    /// <summary>
    /// Nulls only these two caches, so their next reads parse CustomizationConfiguration again.
    /// Both must go together because HeroCustomizationListDic is built from CustomizationDic.
    /// CustomizationContentDic and its helper keep their cached values.
    /// </summary>
    public void RefreshCustomizationJson()
    {
        customizationDic = null;
        heroCustomizationListDic = null;
    }
    /// <summary>
    /// Maps product ids to shop items and skips items whose ProductId is null, empty or the literal
    /// "na". If two items share a ProductId, the later one in ShopItemDic's enumeration replaces
    /// the earlier one.
    /// </summary>
    public Dictionary<string, ShopItemData> VirtualItemDic
    {
        get
        {
            if (virtualItemDic == null)
            {
                virtualItemDic = new Dictionary<string, ShopItemData>();
                foreach (var item in this.ShopItemDic.Values)
                {
                    if (!string.IsNullOrEmpty(item.ProductId) && item.ProductId != "na")
                    {
                        virtualItemDic[item.ProductId] = item;
                    }
                }
            }
            return virtualItemDic;
        }
    }

    /// <summary>
    /// Keeps the string keys from the JSON as they are, unlike most tables here, which are re-keyed
    /// to int through ConvertKey.
    /// </summary>
    public Dictionary<string, CustomizationContentData> CustomizationContentDic
    {
        get
        {
            if (customizationContentDic == null)
            {
                customizationContentDic = JsonConvert.DeserializeObject<Dictionary<string, CustomizationContentData>>(GameSetting.CustomizationContentConfiguration);
            }
            return customizationContentDic;
        }
    }

    /// <summary>
    /// Groups the Mark of each content entry under its HeroId and Catergory, creating inner
    /// dictionaries and lists on first sight. For example, entries (hero 3, "hat", "a") and (hero
    /// 3, "hat", "b") give [3]["hat"] = ["a", "b"]. Duplicate marks are kept.
    /// </summary>
    public Dictionary<int, Dictionary<string, List<string>>> CustomizationContentHelperDic
    {
        get
        {
            if (customizationContentHelperDic == null)
            {
                customizationContentHelperDic = new Dictionary<int, Dictionary<string, List<string>>>();
                foreach (var customContent in this.CustomizationContentDic.Values)
                {
                    if (!customizationContentHelperDic.ContainsKey(customContent.HeroId))
                    {
                        customizationContentHelperDic.Add(customContent.HeroId, new Dictionary<string, List<string>>());
                    }
                    if(!customizationContentHelperDic[customContent.HeroId].ContainsKey(customContent.Catergory))
                    {
                        customizationContentHelperDic[customContent.HeroId].Add(customContent.Catergory, new List<string>());
                    }
                    customizationContentHelperDic[customContent.HeroId][customContent.Catergory].Add(customContent.Mark);
                }
            }
            return customizationContentHelperDic;
        }
    }

    /// <summary>
    /// Discards the JSON keys and re-keys each PatternData by its ShapePattern; when two patterns
    /// share a shape, the one enumerated last wins.
    /// </summary>
    public Dictionary<GestureShape, PatternData> PatternDataMapDic
    {
        get
        {
            if (patternDataMapDic == null)
            {
                var patternDataConfiguration = JsonConvert.DeserializeObject<Dictionary<string, PatternData>>(GameSetting.PatternConfiguration);
                patternDataMapDic = new Dictionary<GestureShape, PatternData>();
                foreach (PatternData pattern in patternDataConfiguration.Values)
                {
                    patternDataMapDic[pattern.ShapePattern] = pattern;
                }               
            }
            return patternDataMapDic;
        }
    }

    public Dictionary<int, PelreRaData> PelreRaDataDic
    {
        get
        {
            if (pelreRaDataDic == null)
            {
                pelreRaDataDic = JsonConvert.DeserializeObject<Dictionary<string, PelreRaData>>(GameSetting.PelreRaConfiguration).ConvertKey<PelreRaData>();
            }
            return pelreRaDataDic;
        }
    }

    /// <summary>
    /// Built through GeneratePatternMap, which also assigns the field itself, so the assignment
    /// here only stores the same dictionary again.
    /// </summary>
    public Dictionary<int, List<Shape>> PatternMapDic
    {
        get
        {
            if (patternMapDic == null)
            {
                patternMapDic = GeneratePatternMap();
            }
            return patternMapDic;
        }
    }

    /// <summary>
    /// Groups drawing shapes by PointCount, so a shape of 4 points lands in the list at key 4. It
    /// replaces the cached field directly, so calling it again rebuilds the cache that
    /// PatternMapDic returns.
    /// </summary>
    public Dictionary<int, List<Shape>> GeneratePatternMap()
    {
        var pattern = JsonConvert.DeserializeObject<Dictionary<string, Shape>>(GameSetting.DrawingPatternConfiguration);
        patternMapDic = new Dictionary<int, List<Shape>>();
        foreach (Shape shape in pattern.Values)
        {
            if (!patternMapDic.ContainsKey(shape.PointCount))
            {
                patternMapDic[shape.PointCount] = new List<Shape>();
            }
            patternMapDic[shape.PointCount].Add(shape);
        }
        return patternMapDic;
    }

    public Dictionary<int, DailyRewardData> DailyRewardDataDic
    {
        get
        {
            if (dailyRewardDataDic == null)
            {
                dailyRewardDataDic = JsonConvert.DeserializeObject<Dictionary<string, DailyRewardData>>(GameSetting.DailyRewardConfiguration).ConvertKey<DailyRewardData>();
            }
            return dailyRewardDataDic;
        }
    }
    
    public Dictionary<int, FairyEffectData> FairyDataDic
    {
        get
        {
            
            if (fairyDataDic == null)
            {
                fairyDataDic = JsonConvert.DeserializeObject<Dictionary<string, FairyEffectData>>(GameSetting.FairyEffectConfiguration).ConvertKey<FairyEffectData>();
            }
            return fairyDataDic;
        }
    }

    public Dictionary<int, PassiveSkillTypeData> PassiveSkillTypeDataDic
    {
        get
        {
            if (passiveSkillTypeDataDic == null)
            {
                passiveSkillTypeDataDic = JsonConvert.DeserializeObject<Dictionary<string, PassiveSkillTypeData>>(GameSetting.PassiveSkillTypeConfiguration).ConvertKey<PassiveSkillTypeData>();
            }
            return passiveSkillTypeDataDic;
        }
    } 

    public Dictionary<int, EnemyData> EnemyDataDic
    {
        get
        {
            if (enemyDataDic == null)
            {
                enemyDataDic = JsonConvert.DeserializeObject<Dictionary<string, EnemyData>>(GameSetting.EnemyConfiguration).ConvertKey<EnemyData>();
            }
            return enemyDataDic;
        }
    }

    public Dictionary<int, ActiveSkillData> ActiveSkillDataDic
    {
        get
        {
            if (activeSkillDataDic == null)
            {
                activeSkillDataDic = JsonConvert.DeserializeObject<Dictionary<string, ActiveSkillData>>(GameSetting.ActiveSkillConfiguration).ConvertKey<ActiveSkillData>();
            }
            return activeSkillDataDic;
        }
    }

    /// <summary>
    /// After parsing, each artifact's PurchaseOrder is filled from GameSave. This happens only on
    /// the first read, so later changes to the saved order are not reflected here.
    /// </summary>
    public Dictionary<int, ArtifactData> ArtifactDataDic
    {
        get
        {
            if (artifactDataDic == null)
            {
                artifactDataDic = JsonConvert.DeserializeObject<Dictionary<string, ArtifactData>>(GameSetting.ArtifactsConfiguration).ConvertKey<ArtifactData>();
                
                foreach (var item in artifactDataDic.Values)
                {
                    item.PurchaseOrder = GameSave.GetArtifactOrder(item.Id);
                }
                // Counts gacha-eligible artifacts into the public field; three artifacts with
                // isGacheAble set give ArtifactDataGachaAbleCount = 3.
                foreach (var item in artifactDataDic.Values)
                {
                    if (item.isGacheAble)
                    {
                        ArtifactDataGachaAbleCount++;
                    }
                }
            }
            return artifactDataDic;
        }
    }

    public Dictionary<int, ArtifactRarityData> ArtifactRarityDic
    {
        get
        {
            if (artifactRarityDic == null)
            {
                artifactRarityDic = JsonConvert.DeserializeObject<Dictionary<string, ArtifactRarityData>>(GameSetting.ArtifactsRarityConfiguration).ConvertKey<ArtifactRarityData>();
            }
            return artifactRarityDic;
        }
    }

    public Dictionary<int, HeroData> HeroDataDic
    {
        get
        {
            if (heroDataDic == null)
            {
                heroDataDic = JsonConvert.DeserializeObject<Dictionary<string, HeroData>>(GameSetting.HeroConfiguration).ConvertKey<HeroData>();
            }
            return heroDataDic;
        }
    }

    /// <summary>
    /// Source of VirtualItemDic, PriceReferenceDic, IAPDic and EffectItemDic. Those lists are
    /// filtered from this cache once and are not rebuilt later.
    /// </summary>
    public Dictionary<int, ShopItemData> ShopItemDic
    {
        get
        {
            if (storeItemDic == null)
            {
                storeItemDic = JsonConvert.DeserializeObject<Dictionary<string, ShopItemData>>(GameSetting.StoreConfiguration).ConvertKey<ShopItemData>();
            }
            return storeItemDic;
        }
    }

    public Dictionary<int, CustomizationData> CustomizationDic
    {
        get
        {
            if (customizationDic == null)
            {
                customizationDic = JsonConvert.DeserializeObject<Dictionary<string, CustomizationData>>(GameSetting.CustomizationConfiguration).ConvertKey<CustomizationData>();
            }
            return customizationDic;
        }
    }

    public Dictionary<int, CustomizationMenuData> CustomizationMenuDic
    {
        get
        {
            if (customizationMenuDic == null)
            {
                customizationMenuDic = JsonConvert.DeserializeObject<Dictionary<string, CustomizationMenuData>>(GameSetting.CustomizationMenuConfiguration).ConvertKey<CustomizationMenuData>();
            }
            return customizationMenuDic;
        }
    }

    /// <summary>
    /// Reads CustomizationDic, so a rebuild after RefreshCustomizationJson sees the re-parsed data.
    /// Items are grouped by HeroId and then Mark, and each list keeps the enumeration order of
    /// CustomizationDic.
    /// </summary>
    public Dictionary<int, Dictionary<string, List<CustomizationData>>> HeroCustomizationListDic
    {
        get
        {
            if (heroCustomizationListDic == null)
            {
                heroCustomizationListDic = new Dictionary<int, Dictionary<string, List<CustomizationData>>>();
                foreach (var customData in this.CustomizationDic.Values)
                {
                    if (!heroCustomizationListDic.ContainsKey(customData.HeroId))
                    {
                        heroCustomizationListDic[customData.HeroId] = new Dictionary<string, List<CustomizationData>>();
                    }
                    if (!heroCustomizationListDic[customData.HeroId].ContainsKey(customData.Mark))
                    {
                        heroCustomizationListDic[customData.HeroId][customData.Mark] = new List<CustomizationData>();
                    }
                    heroCustomizationListDic[customData.HeroId][customData.Mark].Add(customData);
                }
            }
            return heroCustomizationListDic;
        }
    }

    /// <summary>
    /// Holds only items with a positive PriceReference, sorted ascending. List.Sort is not stable,
    /// so the order among items with equal PriceReference is not fixed.
    /// </summary>
    public List<ShopItemData> PriceReferenceDic
    {
        get
        {
            if (priceReferenceDic == null)
            {
                priceReferenceDic = new List<ShopItemData>();
                foreach (ShopItemData item in this.ShopItemDic.Values)
                {
                    if (item.PriceReference > 0)
                    {
                        priceReferenceDic.Add(item);
                    }
                }
                priceReferenceDic.Sort((a, b) => a.PriceReference.CompareTo(b.PriceReference));
            }
            return priceReferenceDic;
        }
    }

    /// <summary>
    /// Which branch runs depends on the GameSave and PluginWrapper flags at the moment of the first
    /// read. The result is cached, so later changes to those flags do not alter the list.
    /// </summary>
    public List<ShopItemData> IAPDic
    {
        get
        {
            if (iapDic == null)
            {
                iapDic = new List<ShopItemData>();
                // Both branches keep only consumable real-currency items whose ExtraValue2 is -1.
                // This branch also excludes the exclusive package and any item with SortingOrder
                // -1, then sorts by SortingOrder.
                if (GameSave.IsFirstJourney && PluginWrapper.Instance.CNYFeatureActive)
                {
                    foreach (ShopItemData item in this.ShopItemDic.Values)
                    {
                        if (item.CurrencyType == ShopCurrency.Real && item.IsConsumable && item.ExtraValue2 == -1 && item.Id != ShopItemData.ExclusivePackage && item.SortingOrder != -1)
                        {
                            iapDic.Add(item);
                        }
                    }
                    iapDic.Sort((a, b) => a.SortingOrder.CompareTo(b.SortingOrder));
                }
                else
                {
                    // This branch keeps only ids below 22 and does not sort, so the list follows
                    // ShopItemDic's enumeration order.
                    foreach (ShopItemData item in this.ShopItemDic.Values)
                    {
                        if (item.CurrencyType == ShopCurrency.Real && item.IsConsumable && item.ExtraValue2 == -1 && item.Id < 22)
                        {
                            iapDic.Add(item);
                        }
                        
                    }
                }
             
            }
            return iapDic;
        }
    }

    /// <summary>
    /// Takes every item that is not a consumable real-currency item, which is the reverse of the
    /// first test in IAPDic. A real-currency non-consumable and a soft-currency consumable both
    /// land here. The exclusive package is skipped and the result is sorted by SortingOrder.
    /// </summary>
    public List<ShopItemData> EffectItemDic
    {
        get
        {
            if (effectItemDic == null)
            {
                effectItemDic = new List<ShopItemData>();
                foreach (ShopItemData item in this.ShopItemDic.Values)
                {
                    if (item.CurrencyType != ShopCurrency.Real || !item.IsConsumable)
                    {
                        if (item.Id == ShopItemData.ExclusivePackage)
                        {
                            continue;
                        }
                        effectItemDic.Add(item);
                    }
                }
                effectItemDic.Sort((a, b) => a.SortingOrder.CompareTo(b.SortingOrder));
            }
            return effectItemDic;
        }
    }

    /// <summary>
    /// Drops the JSON keys and orders stages by Id. The setter replaces the cache, and setting null
    /// makes the next read parse StageConfiguration again.
    /// </summary>
    public List<StageData> StageList
    {
        get
        {
            if (stageList == null)
            {
                stageList = new List<StageData>(JsonConvert.DeserializeObject<Dictionary<string, StageData>>(GameSetting.StageConfiguration).Values);
                stageList.Sort((x, y) => x.Id.CompareTo(y.Id));
            }
            return stageList;
        }
        set { stageList = value; }
    }

    /// <summary>
    /// Despite the name, returns an id-keyed dictionary, not a list.
    /// </summary>
    public Dictionary<int, AchievementData> AchievementsList
    {
        get
        {
            if (achievementDataDic == null)
            {
                achievementDataDic = JsonConvert.DeserializeObject<Dictionary<string, AchievementData>>(GameSetting.AchievementsConfiguration).ConvertKey<AchievementData>();
            }
            return achievementDataDic;
        }
    }
    
    public Dictionary<int, TaskData> TaskDic
    {
        get
        {
            if (taskDic == null)
            {
                taskDic = JsonConvert.DeserializeObject<Dictionary<string, TaskData>>(GameSetting.TaskConfiguration).ConvertKey<TaskData>();
            }
            return taskDic;
        }
    }
    
    public Dictionary<int, TaskStep> TaskStepDic
    {
        get
        {
            if (taskStepDic == null)
            {
                taskStepDic = JsonConvert.DeserializeObject<Dictionary<string, TaskStep>>(GameSetting.TaskStepConfiguration).ConvertKey<TaskStep>();
            }
            return taskStepDic;
        }
    }

    public Dictionary<int, WeaponData> WeaponDataDic
    {
        get
        {
            if (weaponDataDic == null)
            {
                weaponDataDic = JsonConvert.DeserializeObject<Dictionary<string, WeaponData>>(GameSetting.WeaponConfiguration).ConvertKey<WeaponData>();
            }
            return weaponDataDic;
        }
    }

    /// <summary>
    /// Unlike the other tables, it deserializes with int keys directly, then re-keys each entry by
    /// EffectId, so the JSON keys only need to be unique. Entries with a repeated EffectId
    /// overwrite earlier ones.
    /// </summary>
    public Dictionary<int, SpeechMatchData> SpeechRecognizerMatchDic
    {
        get
        {
            if (speechRecognizerMatchDic == null)
            {
                var speechDic = JsonConvert.DeserializeObject<Dictionary<int, SpeechMatchData>>(GameSetting.SpeechMatchConfiguration);
                speechRecognizerMatchDic = new Dictionary<int, SpeechMatchData>();
                foreach (var item in speechDic.Values)
                {
                    // Replaces each entry's MatchString with lowercased copies, which changes the
                    // deserialized objects in place. ToLower uses the current culture's casing
                    // rules.
                    item.MatchString = item.MatchString.ConvertAll(d => d.ToLower());
                    speechRecognizerMatchDic[item.EffectId] = item;
                }
            }
            return speechRecognizerMatchDic;
        }
    }

    public Dictionary<int, PrizeData> PrizeDataDic
    {
        get
        {
            if (prizeDataDic == null)
            {
                prizeDataDic = JsonConvert.DeserializeObject<Dictionary<string, PrizeData>>(GameSetting.PrizeConfiguration).ConvertKey<PrizeData>();
            }
            return prizeDataDic;
        }
    }
}
