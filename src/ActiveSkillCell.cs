/*
 * Table row for one active skill: name, icon, level, formatted description, price and a level-up
 * or unlock button. UpdateInformations reads the static data by row order and the skill's live
 * level and power. UpdateProgressiveInformations then uses the hero level, the price check and the
 * skill level to decide whether the button can be used. The click and detail handlers rely on the
 * fields both leave set. Skill id 10 is handled apart throughout: its state comes from the
 * time-travel unlock and its button opens prestige instead of upgrading.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using TMPro;
using CalviNor;

public class ActiveSkillCell : GameTableViewCell
{
    [SerializeField]
    Image icon;

    [SerializeField]
    Text name;

    [SerializeField]
    Text level;

    [SerializeField]
    GameObject levelSet;

    [SerializeField]
    Text description;

    [SerializeField]
    RectTransform descriptionBox;

    [SerializeField]
    TextMeshProUGUI price;

    [SerializeField]
    Button levelupButton;

    [SerializeField]
    TextMeshProUGUI buttonDescription;

    [SerializeField]
    GameObject[] lockObjects;

    [SerializeField]
    NoticeIcon notice;

    [SerializeField]
    GameObject speechTextGroup;

    [SerializeField]
    Text speechText;

    [SerializeField]
    GameObject playSpeechButton;

    protected int id;
    public Button LevelupButton
    {
        get { return levelupButton; }
    }

    protected ActiveSkillData data;
    protected ActiveSkill skillData;
    protected int skillLevel;

    public override void UpdateInformations()
    {
        // Custom rows come first in the table, so the row number is shifted by their count; with 2
        // custom rows, row 5 shows skill order 3.
        int cellOrder = RowNumber - MainHeroTableView.CustomCellCount;
        data = DataCenter.Instance.GetActiveSkillDataByOrder(cellOrder);
        id = data.Id;
        name.text = Localization.Get(data.Name);        
        icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, data.MenuIcon);

        skillData = DataCenter.Instance.ActiveSkillDynamicData[id];
        skillLevel = skillData.Level;

        // Id 10 never shows a level, and an unowned skill (level 0) hides it too.
        if (id == 10 || skillLevel == 0)
        {
            levelSet.SetActive(false);
        }
        else
        {
            levelSet.SetActive(true);
            level.text = string.Format("{0}", skillData.Level);
        }
        string rawDescription = Localization.Get(data.Description);
        string rawPopupDescription = Localization.Get(data.Info);
        // DescriptionVariable gives how many placeholders the localized text fills. With 2 it
        // fills scaled power and period, with 1 only scaled power, and any other value leaves the
        // text as is. For example, power 0.25 with multiplier 100 shows 25.
        switch (data.DescriptionVariable)
        {
            case 2:
                cellDescription = string.Format(rawDescription, skillData.Power * data.VariableDisplayMultiplier, skillData.Peroid);
                popupDescription = string.Format(rawPopupDescription, skillData.Power * data.VariableDisplayMultiplier, skillData.Peroid);
                break;
            case 1:
                cellDescription = string.Format(rawDescription, skillData.Power * data.VariableDisplayMultiplier);
                popupDescription = string.Format(rawPopupDescription, skillData.Power * data.VariableDisplayMultiplier);
                break;
            default:
                cellDescription = rawDescription;
                popupDescription = rawPopupDescription;
                break;
        }

        // Both references are optional; when present they are hidden for every skill here.
        if (speechTextGroup)
            speechTextGroup.gameObject.SetActive(false);


        if (playSpeechButton)
            playSpeechButton.SetActive(false);

        popupDescriptionText = popupDescription;
        description.text = cellDescription;        
    }
    string popupDescriptionText;
    string cellDescription;
    string popupDescription;
    SpeechMatchData matchData;

    bool isUpgradable;
    /// <summary>
    /// Sets isUpgradable, which OnButtonClick checks, so it needs data, id and skillLevel from
    /// UpdateInformations first.
    /// </summary>
    public override void UpdateProgressiveInformations()
    {
        // For id 10, upgradable means time travel is unlocked; the price is hidden and the button
        // reads prestige or the unlock level.
        if (id == 10)
        {
            isUpgradable = DataCenter.Instance.CheckIsTimeTravelUnlocked();
            price.gameObject.SetActive(false);
            buttonDescription.text = isUpgradable ? Localization.Get("txt_prestige") : string.Format(Localization.Get("txt_unlock_level"), data.UnLockLevel);
            for (int i = 0; i < lockObjects.Length; i++)
                lockObjects[i].SetActive(!isUpgradable);
            notice.SetStatus(false);
        }
        else if (DataCenter.Instance.Heman.Level >= data.UnLockLevel)
        {
            double p;
            isUpgradable = DataCenter.Instance.CheckActiveSkillPrice(id, out p);
            price.gameObject.SetActive(true);
            price.text = "<sprite=0> " + p.ToDecimalDisplay();
            if (skillLevel > 0)
            {
                buttonDescription.text = Localization.Get("txt_level_up");

                for (int i = 0; i < lockObjects.Length; i++)
                    lockObjects[i].SetActive(false);

                notice.SetStatus(false);
            }
            else
            {
                notice.SetStatus(isUpgradable);
                buttonDescription.text = Localization.Get("txt_unlock");
                for (int i = 0; i < lockObjects.Length; i++)
                    lockObjects[i].SetActive(true);
            }
        }
        else
        {
            // Hero below the unlock level: locked, no price, never upgradable.
            price.gameObject.SetActive(false);
            buttonDescription.text = string.Format(Localization.Get("txt_unlock_level"), data.UnLockLevel);
            isUpgradable = false;
            for (int i = 0; i < lockObjects.Length; i++)
                lockObjects[i].SetActive(true);
            notice.SetStatus(false);
        }
        string buttonState;
        // The enabled sprite follows the save's second-journey flag; a button that can't be used
        // always gets btn_lock.
        if (GameSave.IsSecondJourney)
            buttonState = "btn_heman";
        else
            buttonState = "btn_skill";

        levelupButton.image.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, isUpgradable ? buttonState : "btn_lock");
    }


    public void OnButtonClick()
    {
        if (id == 10)
            SceneInstance<ActionController>.Instance.ShowPrestige();
        else if (isUpgradable)
        {
            // The row is redrawn only when the upgrade reports success, since level, power and
            // price change with it.
            if (SceneInstance<ActionController>.Instance.UpgradeActiveSkill(id))
            {
                icon.transform.SetGlowFrame();                
                UpdateInformations();
                UpdateProgressiveInformations();
            }
        }
    }

    public void ShowDetail()
    {
        if (id == 10)        
            SceneInstance<ActionController>.Instance.ShowPrestige();        
        else
        {
            // The popup reads its fields by key; lv, duration and coolDown wrap the value in color
            // tags.
            Hashtable hashtable = new Hashtable();
            hashtable["id"] = data.Id;
            hashtable["name"] = Localization.Get(data.Name);
            hashtable["lv"] = string.Format(Localization.Get("txt_level") + ": <#1A89FF>{0}</color>", skillLevel);
            hashtable["duration"] = string.Format(Localization.Get("txt_duration") + ": <#1A89FF>{0}</color> ", skillData.Peroid + Localization.Get("txt_second"));
            hashtable["coolDown"] = string.Format(Localization.Get("txt_cooldown") + ": <#E62F25>{0}</color> ", skillData.CoolDown + Localization.Get("txt_second"));
            hashtable["description"] = popupDescription;            
            hashtable["icon"] = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, data.MenuIcon);
            hashtable[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.SkillPopup);
            SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(hashtable);
        }
    }

    public void PlaySpeech()
    {
        if (matchData != null)
        {
            VoiceOverController.Instance.PlayVoiceOverByName(matchData.SoundFile);
        }
    }
}
