/*
 * Fills one skill row of a detail list. HeroPassiveSkillTableView.SelectedHeroId picks the source.
 * Id 0 lists the main hero's active skills in row order, as MainHeroCell.ShowHeroDetail requests.
 * Any other id lists that hero's passive skills, indexed by RowNumber. Each row shows a name, a
 * formatted description, and either the skill icon or a lock with its unlock level. An id missing
 * from HeroDic leaves the cell unchanged.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using TMPro;

public class PassiveSkillDetailCell : GameTableViewCell
{
    [SerializeField]private Image skillIcon;
    [SerializeField]private Image skillBg;
    [SerializeField]private Image lockImage;
    [SerializeField]private TextMeshProUGUI skillName;
    [SerializeField]private Text skillDescription;
    [SerializeField]private TextMeshProUGUI unlockLevel;

    
    public override void UpdateInformations()
    {
        int heroId = HeroPassiveSkillTableView.SelectedHeroId;
        if (heroId == 0)
        {
            // RowNumber is the skill's position in the active-skill order, not its id.
            ActiveSkillData skill = DataCenter.Instance.GetActiveSkillDataByOrder(this.RowNumber);
            int id = skill.Id;
            skillName.text = Localization.Get(skill.Name);
            ActiveSkill dynamicSkillData = DataCenter.Instance.ActiveSkillDynamicData[id];
            int skillLevel = dynamicSkillData.Level;
            var originDescription = Localization.Get(skill.Description);
            // A skill counts as unlocked when it has a level. Skill id 10 also counts as unlocked
            // once the main hero's level reaches its UnLockLevel.
            if (dynamicSkillData.Level > 0 || (dynamicSkillData.Id == 10 && DataCenter.Instance.Heman.Level >= skill.UnLockLevel))
            {
                lockImage.gameObject.SetActive(false);
                skillIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ActiveSkillMenuIcon, skill.MenuIcon);
            }
            else
            {
                lockImage.gameObject.SetActive(true);
                skillIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.PassiveSkillImages, "hero_skill_lock");
                unlockLevel.text = string.Format("{0}", skill.UnLockLevel);
            }

            string description;
            // DescriptionVariable decides what goes into the format string. For example, with
            // Power 0.25 and a multiplier of 100, {0} becomes 25. Peroid mode also fills {1} with
            // the period.
            switch (skill.DescriptionVariable)
            {
                case (int) SkillDescriptionVariableMode.Peroid:
                    description = string.Format(originDescription,
                        dynamicSkillData.Power * skill.VariableDisplayMultiplier, dynamicSkillData.Peroid);
                    break;
                case (int) SkillDescriptionVariableMode.SinglePower:
                    description = string.Format(originDescription, dynamicSkillData.Power * skill.VariableDisplayMultiplier);
                    break;
                default:
                    description = originDescription;
                    break;
            }

            this.skillDescription.text = description;
        }
        else
        {
            Hero hero;
            if (DataCenter.Instance.HeroDic.TryGetValue(heroId, out hero))
            {
                // RowNumber indexes Skills, SkillName and SkillValues in parallel.
                int passiveSkillId = hero.Data.Skills[RowNumber];
                PassiveSkillTypeData passiveSkillData = DataCenter.PassiveSkillTypeDataDic[passiveSkillId];
                skillName.text = Localization.Get(hero.Data.SkillName[RowNumber]);
                skillDescription.text = string.Format(Localization.Get(passiveSkillData.Description),
                    hero.Data.SkillValues[RowNumber] * 100f);
                // The last row shows the level needed for the next evolve, for example (1 + 1) ×
                // 100 = 200 with one evolve and a required level of 100. The other rows show
                // SkillValues × 100, so 0.15 becomes 15.
                if (RowNumber == GameSetting.PassiveSkillCount-1)
                {
                    this.skillDescription.text = string.Format(
                        Localization.Get(passiveSkillData.Description),
                        (hero.EvolveCount+1) * GameSetting.HeroEvolveRequiredLevel);
                }
                else
                {
                    this.skillDescription.text = string.Format(
                        Localization.Get(passiveSkillData.Description),
                        hero.Data.SkillValues[RowNumber] * 100f);
                }

                // A row is unlocked when OwnedSkill has more entries than the row index. The last
                // row is also unlocked after at least one evolve.
                if (hero.OwnedSkill.Count > RowNumber || (RowNumber == (GameSetting.PassiveSkillCount-1) && hero.EvolveCount > 0))
                {
                    skillIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.PassiveSkillImages,
                        passiveSkillData.PopupIcon);
                    skillBg.color = hero.Data.SkillColor;
                    lockImage.gameObject.SetActive(false);
                }
                else
                {
                    skillIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.PassiveSkillImages,
                        "hero_skill_lock");
                    lockImage.gameObject.SetActive(true);
                    skillBg.color = Color.white;
                    // A locked last row shows the evolve level, and other rows show their entry in
                    // PassiveUnlockLevel.
                    if (RowNumber == (GameSetting.PassiveSkillCount - 1))
                    {
                        unlockLevel.text = Localization.Get("txt_level") + GameSetting.HeroEvolveRequiredLevel;
                    }
                    else
                    {
                        unlockLevel.text = Localization.Get("txt_level") + GameSetting.PassiveUnlockLevel[RowNumber];
                    }
                }
            }
        }
    }

    public override void UpdateProgressiveInformations()
    {
    }
}
