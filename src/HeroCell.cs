/*
 * Shows one hero row in the heroes table and drives its main action button. UpdateInformations
 * resolves the hero from the row, fills the static display and hooks or unhooks the hero's
 * death-timer events. UpdateProgressiveInformations then picks the button's action and price from
 * the hero's availability, life, skill slots and remaining levels. It reads data,
 * availableSkillForUnlock and upgradableLevel as set by UpdateInformations, so the two must run in
 * that order. Clicks carry out the chosen action through ActionController and refresh both.
 * Upgrading also suppresses the detail popup for about a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CalviNor;
using FirstGearGames.SmoothCameraShaker;

public class HeroCell : GameTableViewCell
{
    public enum ButtonAction { Upgrade, Skill, Evolve, Recover }

    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text name;
    [SerializeField]
    private Text level;
    [SerializeField]
    private GameObject levelSet;
    [SerializeField]
    private Text description;
    [SerializeField]
    private GameObject dpsSet;
    [SerializeField]
    private TextMeshProUGUI price;
    [SerializeField]
    private HeroUpgradeButton levelupButton;
    [SerializeField]
    private ImageSetter levelupButtonImage;
    [SerializeField]
    private TextMeshProUGUI buttonDescription;
    [SerializeField]
    private SkillSetter skillSetter;
    [SerializeField]
    private GameObject[] dieBlock;
    [SerializeField]
    private GameObject[] lockObjects;
    [SerializeField]
    private NoticeIcon notice;
    [SerializeField]
    private TextMeshProUGUI countDownText;
    [SerializeField]
    private Image frame;

    /// <summary>
    /// -1 means no skill to unlock or no hero bound yet; UpgradeHero does nothing while heroId is
    /// -1.
    /// </summary>
    int unlockSkillId = -1, heroId = -1;
    Hero data;
    /// <summary>
    /// activeButton holds the usable multi-button count for the second and third clicks.
    /// upgradableLevel holds the levels left below MaxLevel.
    /// </summary>
    int activeButton, upgradableLevel, availableSkillForUnlock;
    /// <summary>
    /// Guards the death-timer subscriptions against being added or removed twice.
    /// </summary>
    bool isAddedListener;
    /// <summary>
    /// Chosen by UpdateProgressiveInformations and carried out by OnFirstClick.
    /// </summary>
    ButtonAction executeActionType;

    public override void UpdateInformations()
    {
        // Initializing variables
        data = DataCenter.Instance.GetHeroByOrder(GameSave.IsSecondJourney ? RowNumber : RowNumber - 1);
        // Outside the second journey, row 0 is the weapon cell, so the hero order is RowNumber -
        // 1. For example, row 3 maps to order 2.
        int heroLevel = data.Level;


        levelupButton.id = data.Id;
        heroId = data.Id;

        // Setting name
        name.text = CalviNor.Localization.Get(data.Data.Name);

        // Settting icon
        icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, data.Data.Icon);
        // Setting Frame
        int evolveCount = GameSave.GetHeroEvolveCount(data.Id);
        // Walks the evolve thresholds from highest to lowest and takes the first one reached. With
        // thresholds {0,5,10} and evolveCount 7, index 1 is used. If none is reached, the frame is
        // left unchanged.
        for (int i = GameSetting.EvolveLevel.Length - 1; i >= 0; i--)
        {
            if (evolveCount >= GameSetting.EvolveLevel[i])
            {
                frame.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, GameSetting.EvolveLevelFrame[i]);
                break;
            }
        }

        // Level and damage are shown only for heroes that are already available.
        if (data.IsAvaliable)
        {
            levelSet.SetActive(true);
            dpsSet.SetActive(true);

            // Setting level
            level.text = heroLevel.ToString();

            // Setting describtion
            description.text = data.Damage.ToDecimalDisplay(1);
        }
        else
        {
            levelSet.SetActive(false);
            dpsSet.SetActive(false);
        }

        // Setting skill display
        for (int i = 0; i < data.OwnedSkill.Count; i++)
        {
            // Each owned skill fills slot i with its icon tinted in the hero's skill colour.
            // SetRemain then fills the slots from the owned count onward with the lock sprite.
            string iconString = DataCenter.PassiveSkillTypeDataDic[data.OwnedSkill[i]].Icon;
            skillSetter.SetSkill(i, SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, iconString), data.Data.SkillColor);
        }
        skillSetter.SetRemain(data.OwnedSkill.Count, HeroesTableView.LockSkillSprite, (Color32)Color.white);

        // Setting upgrade dps icon
        availableSkillForUnlock = GameSetting.GetSkillUnlockedCount(heroLevel);

        // Also passed to the upgrade button so its 1/10/100 options are capped at the levels left.
        upgradableLevel = data.MaxLevel - data.Level;
        levelupButton.MaxUpgradeLevel = upgradableLevel;

        // The countdown is hooked only while an available hero is dead, and unhooked once it is
        // alive again.
        if (data.IsAvaliable && !data.IsAlive && !isAddedListener)
        {
            AddDeadListener();
        }
        else if (data.IsAlive && isAddedListener)
        {
            RemoveDeadListener();
        }
    }

    /// <summary>
    /// Unhooks the timer so a hidden cell stops updating its text, and clears the detail
    /// suppression so the popup works after re-enabling.
    /// </summary>
    private void OnDisable()
    {
        RemoveDeadListener();
        isShowDetail = true;
    }

    /// <summary>
    /// Subscribes CountDown and Completed to the hero's death timer. The flag keeps the handlers
    /// from being added twice.
    /// </summary>
    private void AddDeadListener()
    {
        if (!isAddedListener)
        {
            Debug.Log("add");
            data.HeroAnimation.DeadTimer.OnCounting += CountDown;
            data.HeroAnimation.DeadTimer.OnTimeIsUp += Completed;
            isAddedListener = true;
        }
    }

    private void RemoveDeadListener()
    {
        if (isAddedListener)
        {
            Debug.Log("remove");
            data.HeroAnimation.DeadTimer.OnCounting -= CountDown;
            data.HeroAnimation.DeadTimer.OnTimeIsUp -= Completed;
            isAddedListener = false;
        }
    }

    /// <summary>
    /// Decides the button action in order. For an available, living hero: unlock a skill if the
    /// owned skills are fewer than the level allows, else evolve if no levels are left, else
    /// upgrade. A dead hero gets Recover. An unavailable hero gets Upgrade, which buys it.
    /// </summary>
    public override void UpdateProgressiveInformations()
    {
        unlockSkillId = -1;
        if (data.IsAvaliable)
        {
            if (data.IsAlive)
            {
                levelupButtonImage.NormalSprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, "btn_hero");
                double calculation;
                // Example: the level allows 3 skills and 2 are owned, so the next skill is
                // Skills[2].
                if (data.OwnedSkill.Count < availableSkillForUnlock)
                {
                    unlockSkillId = data.Data.Skills[data.OwnedSkill.Count];
                    // The skill price comes back through calculation.
                    DataCenter.Instance.CheckPassiveSkillPrice(heroId, unlockSkillId, out calculation);
                    buttonDescription.text = CalviNor.Localization.Get("txt_unlock_skill");
                    executeActionType = ButtonAction.Skill;
                    levelupButton.AllowMultipleButton = false;
                }
                else if (upgradableLevel <= 0)
                {
                    buttonDescription.text = CalviNor.Localization.Get("txt_master_evolve");
                    calculation = data.EvolveCost;
                    executeActionType = ButtonAction.Evolve;
                    levelupButton.AllowMultipleButton = false;
                }
                else
                {
                    buttonDescription.text = string.Format(CalviNor.Localization.Get("txt_level_up_dps"), data.DamageIncrease.ToDecimalDisplay());
                    calculation = data.BaseUpgradePrice;
                    executeActionType = ButtonAction.Upgrade;
                    levelupButton.AllowMultipleButton = true;
                }

                // The sprite tag shows icon 0 of the text's sprite asset before the formatted
                // price.
                price.text = "<sprite=0> " + calculation.ToDecimalDisplay();
                bool canBuy = DataCenter.Instance.MainCurrency >= calculation;
                levelupButtonImage.SetStatus(canBuy ? ButtonStatus.Normal : ButtonStatus.Deactive);
                if (upgradableLevel <= 0 || !canBuy)
                {
                    levelupButton.Refresh();
                }
            }
            else
            {
                levelupButtonImage.NormalSprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, "btn_die");
                long result;
                // The bool result sets the button state, and result carries the revive cost shown
                // with sprite icon 1.
                levelupButtonImage.SetStatus(DataCenter.Instance.CheckReviveCost(data.Id, out result, 0) ? ButtonStatus.Normal : ButtonStatus.Deactive);
                levelupButton.AllowMultipleButton = false;
                price.text = "<sprite=1> " + result;
                executeActionType = ButtonAction.Recover;
                buttonDescription.text = CalviNor.Localization.Get("txt_recover");
            }

            SystemExtensions.SetActive(dieBlock, !data.IsAlive);
            SystemExtensions.SetActive(lockObjects, false);
            notice.SetStatus(false);
        }
        else
        {
            levelupButtonImage.NormalSprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, "btn_hero");
            bool canBuy = DataCenter.Instance.MainCurrency >= data.BaseUpgradePrice;
            levelupButtonImage.SetStatus(canBuy ? ButtonStatus.Normal : ButtonStatus.Deactive);
            levelupButton.AllowMultipleButton = false;
			// Price and damage are revealed only up to one hero past the highest owned. With
			// HighestHero 4, hero 5 shows its price and hero 6 shows "???".
			if (data.Id <= GameSave.HighestHero + 1)
			{
                price.text = "<sprite=0> " + data.BaseUpgradePrice.ToDecimalDisplay();
                buttonDescription.text = string.Format(CalviNor.Localization.Get("txt_unlock_dps"), data.DamageIncrease.ToDecimalDisplay());
            }
			else
			{
				price.text = "???";
                buttonDescription.text = string.Format(CalviNor.Localization.Get("txt_unlock_dps"), "???");
            }
            executeActionType = ButtonAction.Upgrade;
            SystemExtensions.SetActive(dieBlock, false);
            SystemExtensions.SetActive(lockObjects, true);
            // The notice lights up when an unowned hero can be afforded.
            notice.SetStatus(canBuy);
        }
        // Kept for OnSecondClick and OnThirdClick.
        activeButton = levelupButton.UpdateActiveButton();
    }

    void CountDown(float remain, float total)
    {
        // Remaining seconds are rounded, time-formatted and coloured before being placed into the
        // localized message.
        countDownText.text = string.Format(CalviNor.Localization.Get("txt_time_return"), "<color=#1A89FFFF>" + Mathf.RoundToInt(remain).ToTimeFormat() + "</color>");
    }

    void Completed(int timerId)
    {
        // When the death timer ends, the cell stops listening to it.
        RemoveDeadListener();
    }

    #region Button Function
    /// <summary>
    /// Upgrade returns early because UpgradeHero refreshes on success itself. The other actions
    /// refresh whether or not they succeeded.
    /// </summary>
    public void OnFirstClick()
    {
        switch(executeActionType)
        {
            case ButtonAction.Upgrade: UpgradeHero(1, 1); return;
            case ButtonAction.Skill:
                if (SceneInstance<ActionController>.Instance.PurchasePassiveSkill(heroId, unlockSkillId, data.OwnedSkill.Count))
                {
                    icon.transform.SetGlowFrame();
                }
                break;
            case ButtonAction.Evolve:
                if (SceneInstance<ActionController>.Instance.EvolveHero(heroId))
                {
                    icon.transform.SetGlowFrame();
                }
                break;
            case ButtonAction.Recover:
                if (SceneInstance<ActionController>.Instance.ReviveHero(heroId, 0))
                {
                    icon.transform.SetGlowFrame();
                }
                break;
        }
        UpdateInformations();
        UpdateProgressiveInformations();
    }

    public void OnSecondClick()
    {
        // 0 means no extra button is usable. At 2 or more, the second button buys 10 levels. At
        // exactly 1, it buys the count given by CheckHeroUpgradableLevel.
        if (activeButton != 0)
        {
            if (activeButton >= 2)
            {
                UpgradeHero(10, 2);
            }
            else
            {
                UpgradeHero(DataCenter.Instance.CheckHeroUpgradableLevel(heroId), 2);
            }            
        }
    }

    public void OnThirdClick()
    {
        // Same pattern for the third button: 100 levels when 3 or more buttons are usable,
        // otherwise the count given by CheckHeroUpgradableLevel.
        if (activeButton != 0)
        {
            if (activeButton >= 3)
            {
                UpgradeHero(100, 3);
			}
			else
			{
                UpgradeHero(DataCenter.Instance.CheckHeroUpgradableLevel(heroId), 3);
            }
        }
    }

    void UpgradeHero(int amount, int buttonId)
    {
        if (heroId != -1)
        {
            // True when the hero was not yet available, meaning this upgrade is the purchase.
            bool wasUnavailable = !data.IsAvaliable;
            // The amount is capped at the levels left: asking for 100 with 37 left upgrades 37.
            if (SceneInstance<ActionController>.Instance.UpgradeHero(heroId, Mathf.Min(upgradableLevel, amount)))
            {
                // wasUnavailable is read before the upgrade, because the purchase makes the hero
                // available and would hide which effect to play.
                if (wasUnavailable)
                    SceneInstance<MainUIController>.Instance.HeroPurchasedEffect(data.Id, icon.transform.position);
                else
                    SceneInstance<MainUIController>.Instance.UpgradeEffect(data.Id);
                icon.transform.SetGlowFrame();
                UpdateInformations();
                UpdateProgressiveInformations();
            }
        }
        // Each attempt resets the window to 1 s. A new countdown starts only when none is running,
        // so repeated taps extend the running one.
        disableTime = 1.0f;
        if (isShowDetail)
        {
            isShowDetail = false;
            temporarilyDisableFunction = TemporarilyDisableDetail();
            StartCoroutine(temporarilyDisableFunction);
        }
    }

    float disableTime = 0f;
    IEnumerator temporarilyDisableFunction;
    /// <summary>
    /// Counts disableTime down in 0.2 s steps, then re-enables the detail popup about one second
    /// after the last upgrade tap.
    /// </summary>
    IEnumerator TemporarilyDisableDetail()
    {
        while (disableTime > 0)
        {
            yield return new WaitForSeconds(0.2f);
            disableTime -= 0.2f;
        }
        isShowDetail = true;
    }

    bool isShowDetail = true;
    /// <summary>
    /// While suppressed, a tap cancels the countdown and re-enables the popup instead of opening
    /// it. Otherwise it sets SelectedHeroId, which the skill table reads for its row count, and
    /// queues the detail popup with the hero's data.
    /// </summary>
    public void ShowHeroDetail()
    {
        if (isShowDetail)
        {
            HeroPassiveSkillTableView.SelectedHeroId = heroId;
            Hashtable table = new Hashtable();

            table["title"] = Localization.Get("txt_master");

            table["name"] = Localization.Get(data.Data.Name);
            table["lv"] = string.Format(Localization.Get("txt_level") + ". <#1A89FF>{0}</color>", data.Level);
            table["dps"] = string.Format(Localization.Get("txt_dps_colon") + ". <#E53127>{0}</color>", data.Damage.ToDecimalDisplay());
            table["description"] = Localization.Get(data.Data.Description);
            table["id"] = heroId;
            table["prefab"] = data.Data.PrefabName;
            // A hero counts as unlocked in the popup once its level is above 0.
            table["isUnlocked"] = data.Level > 0;
            table["icon"] = data.Data.DetailIcon;
            table["WeaponPage"] = false;
			table["weaponDesc"] = string.Format(Localization.Get("txt_weapon_level"), GameSave.GetWeaponLevel(heroId), GameSave.GetWeaponModifier(heroId).ToPercentage());

            table[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.HeroDetailPopup);
            SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(table);
        }
        else
        {
            if (temporarilyDisableFunction != null)
            {
                StopCoroutine(temporarilyDisableFunction);
            }
            isShowDetail = true;
        }       
    }
    #endregion
}
