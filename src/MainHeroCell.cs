/*
 * Shows the main hero's name, level, damage, upgrade price and icon in a table cell, and turns its
 * three upgrade buttons into upgrades of 1, 10 or 100 levels. UpdateInformations reads
 * DataCenter.Instance.Heman into `data`, which ShowHeroDetail later reads, so it has to run first.
 * UpdateProgressiveInformations caches how many upgrade tiers are affordable, and the second and
 * third click handlers use that cached count. Each upgrade attempt starts a short block on the
 * detail popup. While the block is on, a ShowHeroDetail call only lifts the block and does not
 * open the popup.
 */
using System.Collections;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// UI for MainHeroCell.
/// </summary>
public class MainHeroCell : GameTableViewCell
{
    protected const int mainHeroSpeechId = -1;
    
    [SerializeField] private Image icon;
    [SerializeField] private Text name;
    [SerializeField] private Text level;
    [SerializeField] private Text description;
    [SerializeField] private TMPro.TextMeshProUGUI price;
    [SerializeField] private MainHeroUpgradeButton levelupButton;
    [SerializeField] private TMPro.TextMeshProUGUI buttonDescription;
    [SerializeField] private GameObject speechTextGroup;
    [SerializeField] private Text speechText;
    [SerializeField] private GameObject playSpeechButton;

    /// <summary>
    /// Count of affordable upgrade tiers, 0 to 3, as returned by the button's UpdateActiveButton.
    /// It is written only by UpdateProgressiveInformations, so it can lag until that runs.
    /// </summary>
    private int activeButton = 0;
    private MainHero data;
    private SpeechMatchData matchData;
    /// <summary>
    /// Seconds left on the detail-popup block. Every UpgradeHero call sets it back to 1, and the
    /// coroutine takes 0.2 off per tick.
    /// </summary>
    private float disableTime;
    /// <summary>
    /// Kept so ShowHeroDetail can stop the running block early.
    /// </summary>
    private IEnumerator temporarilyDisableFunction;

    private bool isShowDetail = true;

    public override void UpdateInformations()
    {
        data = DataCenter.Instance.Heman;
        name.text = Localization.Get(data.Data.Name);
        price.text = "<sprite=0> " + data.BaseUpgradePrice.ToDecimalDisplay();
        description.text = data.Damage.ToDecimalDisplay();
        level.text = data.Level.ToString();
        icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon,
            data.Data.Icon);

        // The first-journey flag picks the sprite for both the normal and the active state. The
        // lock sprite is used for the inactive state.
        var activeButtonImg = GameSave.IsFirstJourney ? SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, "btn_skill") : SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, "btn_heman");
        
        var inactiveButtonImg =
            SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, "btn_lock");

        levelupButton.SetButtonImageSetter(new ImageSetterParameters(activeButtonImg, activeButtonImg,
            inactiveButtonImg));

        // Both speech objects are optional. Unity's object truth test skips them when they are
        // unassigned or destroyed.
        if (speechTextGroup)
        {
            speechTextGroup.gameObject.SetActive(false);
        }

        if (playSpeechButton)
        {
            playSpeechButton.SetActive(false);
        }
        buttonDescription.text = $"{Localization.Get("txt_level_up")}\n+{data.DamageIncrease.ToDecimalDisplay()} {Localization.Get("txt_damage")}";
    }

    public override void UpdateProgressiveInformations()
    {
        this.activeButton = levelupButton.UpdateActiveButton();
    }

    public void OnFirstClick()
    {
        UpgradeHero(1);
    }

    public void OnSecondClick()
    {
        // With 0 affordable tiers nothing happens. With 2 or more, 10 levels are affordable. With
        // exactly 1, the click upgrades by whatever level count DataCenter reports as reachable.
        if (activeButton != 0)
        {
            if (activeButton >= 2)
            {
                UpgradeHero(10);
            }
            else
            {
                UpgradeHero(DataCenter.Instance.CheckMainHeroUpgradableLevel());
            }
        }
    }

    public void OnThirdClick()
    {
        if (activeButton != 0)
        {
            // Same rule one tier up: 3 means 100 levels are affordable, and 1 or 2 falls back to
            // the reachable level count.
            if (activeButton >= 3)
            {
                UpgradeHero(100);
            }
            else
            {
                UpgradeHero(DataCenter.Instance.CheckMainHeroUpgradableLevel());
            }
        }
    }

    private void UpgradeHero(int amount)
    {
        // A zero or negative amount, for example from the reachable-level check, skips the upgrade
        // call. On success the text and the cached tier count are both refreshed.
        if (amount > 0 && SceneInstance<ActionController>.Instance.UpgradeMainHero(amount))
        {
            icon.transform.SetGlowFrame();
            SceneInstance<MainUIController>.Instance.UpgradeEffect(0);
            UpdateInformations();
            UpdateProgressiveInformations();
        }

        // This runs even when the upgrade fails, so repeated taps keep extending the block. Only
        // the first tap starts the coroutine, because isShowDetail is false after that.
        disableTime = 1f;
        if (isShowDetail)
        {
            isShowDetail = false;
            this.temporarilyDisableFunction = TemporarilyDisableDetail();
            this.StartCoroutine(temporarilyDisableFunction);
        }
    }

    IEnumerator TemporarilyDisableDetail()
    {
        var waitTime = new WaitForSeconds(0.2f);
        // Starting from 1, this takes about five 0.2 s waits, with one more if float rounding
        // leaves a tiny positive remainder. A reset by another tap lengthens the loop.
        while (disableTime > 0f)
        {
            yield return waitTime;
            disableTime -= 0.2f;
        }

        isShowDetail = true;
    }

    public void ShowHeroDetail()
    {
        if (isShowDetail)
        {
            // Id 0 makes PassiveSkillDetailCell list the main hero's active skills instead of a
            // hero's passive skills.
            HeroPassiveSkillTableView.SelectedHeroId = 0;
            var parameter = new Hashtable();
            parameter["title"] = (GameSave.IsFirstJourney) ? Localization.Get("txt_heman") : Localization.Get("txt_master_15");;
            parameter["name"] = Localization.Get(data.Data.Name);
            parameter["lv"] =
                string.Format(Localization.Get("txt_level") + ". <#1A89FF>{0}</color>", data.Level);
            parameter["dps"] =
                string.Format(Localization.Get("txt_dps_colon") + ". <#E53127>{0}</color>", data.Damage.ToDecimalDisplay());
            parameter["description"] = Localization.Get(data.Data.Description);
            parameter["id"] = 0;
            parameter["prefab"] = data.Data.PrefabName;
            parameter["isUnlocked"] = true;
            parameter[PopupProperty.Prefab] =
                SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.MainHeroDetailPopup);
            SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(parameter);
        }
        else
        {
            // While blocked, the tap cancels the countdown and re-enables the popup, so the next
            // tap opens it.
            if (temporarilyDisableFunction != null)
            {
                StopCoroutine(temporarilyDisableFunction);
            }

            isShowDetail = true;
        }
    }

    public void PlaySpeech()
    {
        // Plays only when match data is present.
        if (matchData != null)
        {
            VoiceOverController.Instance.PlayVoiceOverByName(matchData.SoundFile);
        }
    }
}
