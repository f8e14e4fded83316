/*
 * Sets up one popup for two modes from its parameters. Offer mode shows an icon, a name, the video
 * group and a close cross; reward mode shows only a reward icon. The confirm button closes the
 * popup and then runs the supplied action. Calling Close in offer mode logs a Decline_Video event,
 * but the confirm button and BackAction call base.Close directly, so they skip that log.
 */
using UnityEngine;
using CalviNor;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;

public class FairyPopup : SimplePopup {

    [SerializeField]
    protected GameObject videoGroup;
    [SerializeField]
    protected Image icon;
    [SerializeField]
    protected TextMeshProUGUI effectName;
    [SerializeField]
    protected Text description;
    [SerializeField]
    protected Image rewardIcon;
    [SerializeField]
    protected TextMeshProUGUI buttonDescrption;
    [SerializeField]
    protected Button comfirmButton;
    [SerializeField]
    protected Button crossButton;

    protected bool isReward = false;

    protected override void InitPopup()
    {
        base.InitPopup();

        description.text = parameters[PopupProperty.Description].ToString();
        // The parameters must hold "isReward", a description and a confirm ButtonFormat; offer
        // mode also reads an image and "Name".
        isReward = (bool)parameters["isReward"];

        if (!isReward)
        {
            icon.sprite = (Sprite)parameters[PopupProperty.Image];
            effectName.text = parameters["Name"].ToString();
        }

        videoGroup.SetActive(!isReward);
        rewardIcon.gameObject.SetActive(isReward);

        ButtonFormat buttonObj = (ButtonFormat)parameters[PopupProperty.ConfirmButton];

        buttonDescrption.text = string.Concat(isReward ? string.Empty : "<sprite=3> ", Localization.Get(buttonObj.ButtonText));
        // Listeners are cleared first, so a reused popup does not also run an earlier action.
        comfirmButton.onClick.RemoveAllListeners();
        comfirmButton.onClick.AddListener(base.Close);
        comfirmButton.onClick.AddListener(buttonObj.ButtonAction.Invoke);

        crossButton.gameObject.SetActive(!isReward);
    }

    public override void Close()
    {
        base.Close();
        if (!isReward)
        {
            Dictionary<string, string> fairyRewardSkip = new Dictionary<string, string>();
            fairyRewardSkip.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.CurrentRound, 100));
            fairyRewardSkip.Add(PluginWrapper.CachedVideoReward.FlurryType, PluginWrapper.CachedVideoReward.Description);
            fairyRewardSkip.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
            PluginWrapper.Instance.LogFlurryEvent("Decline_Video", fairyRewardSkip);
        }
    }

    public override void BackAction()
    {
        // In reward mode Back acts like the confirm button, so the reward action still runs.
        if (isReward)
        {
            comfirmButton.onClick.Invoke();
        }
        else
        {
            base.Close();
        }
    }
}
