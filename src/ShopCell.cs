/*
 * Shows one shop item as a table row: its name, description, price, icon and a buy button whose
 * sprite tells whether the item can be bought now. UpdateInformations resolves the row to a
 * ShopItemData, fills the static text and subscribes to whichever game events keep that text
 * current. UpdateProgressiveInformations recomputes only the buyable state and button sprite, and
 * OnButtonClick acts on that state. Each subscription is paired with a flag, so a reused cell
 * never subscribes twice, and OnDisable unsubscribes and clears every flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using CalviNor;
using TMPro;

public class ShopCell : GameTableViewCell {
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text description;
    [SerializeField]
    protected MonoBehaviour price;

    [SerializeField]
    private Button levelupButton;
    [SerializeField]
    private TextMeshProUGUI buttonDescription;

    /// <summary>
    /// Id of the item shown, copied from data and used by the event handlers and the purchase call.
    /// </summary>
    protected int id;
    protected bool isUpgradable;
    protected ShopItemData data;
    protected bool isPurchased;
    protected bool isEnoughGem;
    /// <summary>
    /// One flag per event subscription; each is set when UpdateInformations subscribes and cleared
    /// when OnDisable unsubscribes.
    /// </summary>
    protected bool isAddedStageListener = false,
                    isAddedHeroListener = false,
                    isAddedTimeListener = false,
                    isAddedGuardianShieldTimerListener = false,
                    isAddedMonsterListener = false,
                    isAddedVideoListener = false;
    /// <summary>
    /// Cleared when a monster is killed or right after buying item 1, and set again when the next
    /// monster is ready, so item 1 stays locked in between.
    /// </summary>
    protected bool allowKO = true;
    /// <summary>
    /// The price field may hold either a TextMeshProUGUI or a legacy Text, so the cast picks
    /// whichever is present; any other component gets no text.
    /// </summary>
    protected virtual void SetPriceText(string s) {
        TextMeshProUGUI tmpText = price as TextMeshProUGUI;
        if (tmpText) {
            tmpText.text = s;
        } else {
            Text legacyText = price as Text;
            if (legacyText) {
                legacyText.text = s;
            }
        }
    }

    /// <summary>
    /// Maps a table row to an effect item, skipping the bundle rows that ShopTableView puts first.
    /// Example: with ShowSubdollar, active bundles and the second journey, rows 0 to 2 are bundles,
    /// so row 3 reads EffectItemDic[0]. The offsets must match GetNumberOfRowsForTableView.
    /// </summary>
    protected virtual ShopItemData GetData(int index) {
        if (GameSave.ShowSubdollar) {
            if (PluginWrapper.Instance.ActiveBundles && GameSave.IsSecondJourney) {
                return DataCenter.ShopItemDic[DataCenter.EffectItemDic[index - 3].Id];
            } else {
                return DataCenter.ShopItemDic[DataCenter.EffectItemDic[index - 1].Id];
            }
        } else {
            if (PluginWrapper.Instance.ActiveBundles && GameSave.IsSecondJourney) {
                return DataCenter.ShopItemDic[DataCenter.EffectItemDic[index - 2].Id];
            } else {
                return DataCenter.ShopItemDic[DataCenter.EffectItemDic[index].Id];
            }
        }
    }

    /// <summary>
    /// Recomputes every displayed field from RowNumber, so it must run again whenever the cell is
    /// reused for another row.
    /// </summary>
    public override void UpdateInformations() {
        data = GetData(RowNumber);
        id = data.Id;
        name.text = Localization.Get(data.Name);
        // These descriptions embed a live amount, stage gold times the item value, so a stage
        // listener is attached to refresh it.
        if (id == 0 || id == 17) {
            description.text = string.Format(
                                        Localization.Get(data.Description),
                                        (DataCenter.Instance.CurrentStage.TotalStageMonsterGold * data.Value)
                                            .ToDecimalDisplay());
            if (!isAddedStageListener) {
                ActionController.OnStageCompleted += OnStageCompleted;
                isAddedStageListener = true;
            }
        } else if (id == 6) {
            long bonus = DataCenter.Instance.GetPrestigeBonus(false);
            description.text = string.Format(
                                        Localization.Get(data.Description),
                                        bonus.ToDecimalDisplay());
            if (!isAddedStageListener) {
                ActionController.OnStageCompleted += OnStageCompleted;
                ActionController.OnHeroDead += OnHeroDead;
                isAddedStageListener = true;
                isAddedHeroListener = true;
            }
        } else {
            // FillVariable gives how many values the localized format string takes: 2 inserts
            // Value and ExtraValue, 1 inserts Value, anything else inserts none.
            switch (data.FillVariable) {
                case 2:
                    description.text = string.Format(
                                    Localization.Get(data.Description),
                                    data.Value, data.ExtraValue);
                    break;
                case 1:
                    description.text = string.Format(
                                    Localization.Get(data.Description),
                                    data.Value);
                    break;
                default:
                    description.text = Localization.Get(data.Description);
                    break;
            }
        }
        // Item 1 follows the monster cycle, since allowKO gates its purchase.
        if (id == 1 && !isAddedMonsterListener) {
            ActionController.OnMonsterReadyForFight += OnMonsterReady;
            ActionController.OnMonsterBeKilled += OnMonsterBeKilled;
            isAddedMonsterListener = true;
        }
        // Only non-consumable items count as purchased once a purchase record exists; consumables
        // can always be bought again.
        isPurchased =
            GameSave.GetPurchaseRecord(data.Id) > 0 && !data.IsConsumable;

        if (data.CurrencyType == ShopCurrency.Video) {
            if (!isAddedVideoListener) {
                EventManager.StartListening("OnHeyzapAdAvailable", OnVideoBecomeAvaliable);
                isAddedVideoListener = true;
            }
            buttonDescription.text ="<sprite=4> " + Localization.Get("txt_watch");
        } else if (data.CurrencyType == ShopCurrency.AppOnboard) {
            buttonDescription.text = Localization.Get("txt_apponboard_play_game");
            description.text = string.Format(
                                        Localization.Get("txt_shop_item_desc_18_apponboard"),
                                        (DataCenter.Instance.CurrentStage.TotalStageMonsterGold * data.Value)
                                            .ToDecimalDisplay());
        }
        else
        {
            // This text reflects isPurchased before the guardian shield check below can set it.
            buttonDescription.text =
            Localization.Get(isPurchased ? "txt_purchased" : "txt_shop_item_purchase");
        }
        // While the guardian shield is active, item 3 counts as purchased and its price label
        // turns into a countdown driven by the shield timer.
        if (data.Id == 3 && GameSave.IsGuardianShield) {
            isPurchased = true;
            if (!isAddedGuardianShieldTimerListener) {
                ActiveEffectController.Instance.GuardianShieldTimer.OnCounting += OnGuardianShieldCounting;
                ActiveEffectController.Instance.GuardianShieldTimer.OnTimeIsUp += OnGuardianShieldEnd;
                isAddedGuardianShieldTimerListener = true;
            }
        } else if (data.Price != 0) {
            SetPriceText((data.CurrencyType == ShopCurrency.Gem ? "<sprite=1> " : string.Empty) +
                       DataCenter.Instance.GetStorePrice(id).ToDecimalDisplay());

            // A price of -1 marks an item whose store price changes with the in-game timer, so the
            // label is refreshed on each timer tick.
            if (data.Price == -1 && !isAddedTimeListener) {
                InGameTimer.TimeLowUpdateEvent += TimeLowUpdateEvent;
                isAddedTimeListener = true;
            }
        } else {
                // With no in-game price, the platform's localized product price wins; otherwise
                // the stored display text is used, with "Free" localized.
                if (DataCenter.ProductLocalPriceList.ContainsKey(data.ProductId)) {
                    SetPriceText(DataCenter.ProductLocalPriceList[data.ProductId]);
                } else if (data.DisplayPrice.Equals("Free")) {
                    SetPriceText(Localization.Get("txt_free"));
                } else {
                SetPriceText(data.DisplayPrice);
            }
        }
        icon.sprite =
            ShopTableView.Sprites.GetSpriteByName(data.IconName);
    }

    private void OnMonsterBeKilled(EnemyType type) {
        allowKO = false;
        UpdateProgressiveInformations();
    }

    private void OnMonsterReady() {
        allowKO = true;
        UpdateProgressiveInformations();
    }

    /// <summary>
    /// The gem sprite is always prefixed here, since only items priced in gems are meant to receive
    /// this event.
    /// </summary>
    private void TimeLowUpdateEvent() {
        SetPriceText("<sprite=1> " +  
            DataCenter.Instance.GetStorePrice(id).ToDecimalDisplay());
    }

    /// <summary>
    /// A hero death refreshes the description the same way a completed stage does.
    /// </summary>
    private void OnHeroDead(int n) {
        OnStageCompleted(0);
    }

    private void OnStageCompleted(int n) {
        if (id == 0) {
            description.text = string.Format(
                                        Localization.Get(data.Description),
                                        (DataCenter.Instance.CurrentStage.TotalStageMonsterGold * data.Value)
                                            .ToDecimalDisplay());
        } else if (id == 6) {
            long bonus = DataCenter.Instance.GetPrestigeBonus(false);
            description.text = string.Format(
                                        Localization.Get(data.Description),
                                        bonus.ToDecimalDisplay());
        }
    }

    private void OnGuardianShieldCounting(float remain, float total) {
        SetPriceText(remain.ToTimeFormat());
    }

    /// <summary>
    /// When the shield ends, both refreshes run, so item 3 loses its purchased state and shows its
    /// normal price again.
    /// </summary>
    private void OnGuardianShieldEnd(int timeId) {
        UpdateInformations();
        UpdateProgressiveInformations();
    }

    private void OnDisable() {
        if (isAddedStageListener) {
            ActionController.OnStageCompleted -= OnStageCompleted;
            isAddedStageListener = false;
        }
        if (isAddedHeroListener) {
            ActionController.OnHeroDead -= OnHeroDead;
            isAddedHeroListener = false;
        }
        if (isAddedTimeListener) {
            InGameTimer.TimeLowUpdateEvent -= TimeLowUpdateEvent;
            isAddedTimeListener = false;
        }
        if (isAddedGuardianShieldTimerListener) {
            ActiveEffectController.Instance.GuardianShieldTimer.OnCounting -= OnGuardianShieldCounting;
            ActiveEffectController.Instance.GuardianShieldTimer.OnTimeIsUp -= OnGuardianShieldEnd;
            isAddedGuardianShieldTimerListener = false;
        }
        if (isAddedMonsterListener) {
            ActionController.OnMonsterReadyForFight -= OnMonsterReady;
            ActionController.OnMonsterBeKilled -= OnMonsterBeKilled;
            isAddedMonsterListener = false;
            // Resets allowKO so a re-enabled cell does not start with item 1 locked.
            allowKO = true;
        }
        if (isAddedVideoListener) {
            EventManager.StopListening("OnHeyzapAdAvailable", OnVideoBecomeAvaliable);
            isAddedVideoListener = false;
        }
    }

    public void OnVideoBecomeAvaliable(object result) {
        UpdateProgressiveInformations();
    }

    /// <summary>
    /// Recomputes only the buyable state and button sprite; it reads data, id and isPurchased, so
    /// UpdateInformations must have run first.
    /// </summary>
    public override void UpdateProgressiveInformations() {
        // This local receives the out value from CheckShopItemPrice and hides the price field.
        int price;
        isEnoughGem = DataCenter.Instance.CheckShopItemPrice(id, out price);

        isUpgradable = !isPurchased && GetStatusByPurchaseCurrency(data.CurrencyType);

        // Item 7 is buyable only while the wave holds more enemies than
        // GameSetting.MinimumMonster.
        if (id == 7) {
            isUpgradable = isUpgradable &&
                DataCenter.Instance.EnemyCountInWave > GameSetting.MinimumMonster;
        } else if (id == 1) {
            isUpgradable = isUpgradable && allowKO;
        }

        levelupButton.image.sprite =
            ShopTableView.Sprites.GetSpriteByName(isUpgradable ? "btn_store" : "btn_lock");
    }

    /// <summary>
    /// Video and AppOnboard items depend on whether the plugin has content ready; every other
    /// currency passes.
    /// </summary>
    public bool GetStatusByPurchaseCurrency(ShopCurrency type) {
        switch (type) {
            case ShopCurrency.AppOnboard:
                return PluginWrapper.Instance.CheckAppOnboardAvailability();
            case ShopCurrency.Video:
                return PluginWrapper.Instance.CheckVideoAvailability();
            default:
                return true;
        }
    }

    /// <summary>
    /// Buys only when both flags hold; if the item is buyable but gems are short, the gem shop
    /// popup opens instead, and otherwise nothing happens.
    /// </summary>
    public virtual void OnButtonClick() {
        if (isUpgradable && isEnoughGem) {
            if (SceneInstance<ActionController>.Instance.PurchasePackage(id)) {
                // Item 1 is locked at once, without waiting for the monster-killed event.
                if (id == 1) {
                    allowKO = false;
                }
                Extensions.SetGlowFrame(icon.transform);
                UpdateInformations();
                UpdateProgressiveInformations();
            }
        } else if (isUpgradable && !isEnoughGem) {
            SceneInstance<PopupManager>.Instance.ShowGemShopPopup();
        }
    }
}
