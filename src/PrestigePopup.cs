/*
 * Fills a prestige popup with localized text when it initialises: the time-travel potion count,
 * one line per indexed data parameter, and an unlock condition naming a required level and hero.
 * The button image shows whether time travel is unlocked. Scrolling is switched on once the popup
 * has shown and off when it closes. Confirming starts a prestige only while time travel is
 * unlocked.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class PrestigePopup : SimplePopup
{
    [SerializeField] private TMPro.TextMeshProUGUI[] dataTexts;
    [SerializeField] private Text conditionText;
    [SerializeField] private TMPro.TextMeshProUGUI potionText;
    [SerializeField] private ScrollRectHandler scrollRectHandler;
    [SerializeField] private ImageSetter buttonImageSetter;
    protected override void InitPopup()
    {
        base.InitPopup();

        if (potionText != null)
        {
            potionText.text = 
                string.Format(
                    Localization.Get("txt_time_travel_potion"), "<sprite=7> " + DataCenter.Instance.TimeTravelPotion);
        }

        // The array length decides which keys are read, so parameters must hold "data0" up to one
        // less than the count; with three texts that means "data0", "data1" and "data2".
        for (int i = 0; i < dataTexts.Length; i++)
        {
            dataTexts[i].text = "<sprite=2> " + parameters["data" + i].ToString();
        }

        if (conditionText != null)
        {
            // Both format strings receive the required level first and the localized hero name
            // second.
            string text = 
                GameSave.IsSecondJourney ? 
                Localization.Get("txt_prestige_unlock_desc_2nd") : Localization.Get("txt_prestige_unlock_desc");

            conditionText.text =
                string.Format(text, GameSetting.PrestigeRequirementLevel,
                Localization.Get(DataCenter.HeroDataDic[GameSetting.PrestigeRequirementMinHeroId].Name));
        }

        if (buttonImageSetter != null)
        {
            buttonImageSetter.SetUIActive(DataCenter.Instance.CheckIsTimeTravelUnlocked());
        }
    }

    public override void PopupDidShow()
    {
        base.PopupDidShow();
        if (scrollRectHandler != null)
            scrollRectHandler.SetEnable(true);
    }

    public override void Close()
    {
        base.Close();

        if (scrollRectHandler != null)
            scrollRectHandler.SetEnable(false);
    }

    /// <summary>
    /// Time travel is checked again at press time, so the call does nothing while it is still
    /// locked.
    /// </summary>
    public virtual void Comfirm()
    {
        if (DataCenter.Instance.CheckIsTimeTravelUnlocked())
        {
            SceneInstance<ActionController>.Instance.Prestige();
        }
    }
}
