/*
 * Shows today's daily reward and lets the player claim it, reading all reward state from the
 * scene's DailyRewardHandler. Enabling refreshes the cells, description, icon and collect button,
 * and subscribes to the handler's availability event; disabling unsubscribes. When a reward
 * becomes available the button is refreshed, but the text and icon are rebuilt only if the reward
 * index changed or no reward was marked available. A successful claim plays an icon transition and
 * a floating copy of the reward description, then refreshes the information.
 */
using UnityEngine;
using CalviNor;
using UnityEngine.UI;

public class DailyRewardPopup : SimplePopup
{
    [SerializeField]
    private DailyRewardCellGroup cellGroup;
    [SerializeField]
    private Button collectButton;
    [SerializeField]
    private Text todayRewardDesc;
    [SerializeField]
    private FloatInEffect effect;
    [SerializeField]
    private Image todayRewardIcon;
    [SerializeField]
    private ZoomFadeTransition todayRewardIconTransition;

    bool isRewardAvaliable = false;
    /// <summary>
    /// Index of the reward whose description is shown; it is -1 until UpdateInformations first
    /// runs.
    /// </summary>
    int currentReward = -1;
    string currentRewardDes = string.Empty;

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateInformations();
        UpdateRewardImage();
        if (SceneInstance<DailyRewardHandler>.Instance != null)
        {
            SceneInstance<DailyRewardHandler>.Instance.OnDailyRewardAvaliable += OnDailyRewardAvaliable;
        }
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        if (SceneInstance<DailyRewardHandler>.Instance != null)
        {
            SceneInstance<DailyRewardHandler>.Instance.OnDailyRewardAvaliable -= OnDailyRewardAvaliable;
        }
    }

    protected void OnDailyRewardAvaliable()
    {
        UpdateCollectButton();
        if (currentReward != SceneInstance<DailyRewardHandler>.Instance.GetCurrentDailyRewardIndex() || !isRewardAvaliable)
        {
            isRewardAvaliable = true;
            UpdateInformations();
            UpdateRewardImage();
        }
    }

    protected void UpdateRewardImage()
    {
        // Sprite names are one-based, so reward index 0 maps to "icon_day_1".
        todayRewardIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.DailyBonus, 
            string.Format("icon_day_{0}", SceneInstance<DailyRewardHandler>.Instance.GetCurrentDailyRewardIndex() + 1));
    }

    public void UpdateInformations()
    {
        cellGroup.UpdateCells();
        currentReward = SceneInstance<DailyRewardHandler>.Instance.GetCurrentDailyRewardIndex();

        DailyRewardData data = null;
        // With no data for this index, the description and the collect button keep their previous
        // state.
        if (!DataCenter.DailyRewardDataDic.TryGetValue(currentReward, out data))
        {
            return;
        }

        float rewardVar = SceneInstance<DailyRewardHandler>.Instance.GetDailyRewardQuantity(currentReward);
        // Percentage rewards are scaled by 100 before formatting, so a quantity of 0.25 shows as
        // "25%"; other rewards insert the raw number.
        if (data.VariableFormat == "Percentage")
        {
            currentRewardDes = string.Format(Localization.Get(data.Desc), 
                (rewardVar * 100f) + "%");
        }
        else {
            currentRewardDes = string.Format(Localization.Get(data.Desc),
                rewardVar);
        }
        todayRewardDesc.text = currentRewardDes;

        UpdateCollectButton();
    }

    public void RewardImageTransition()
    {
    }

    protected void UpdateCollectButton()
    {
        bool isRewardReady = SceneInstance<DailyRewardHandler>.Instance.IsDailyRewardReady;
        // Both the look and the clickability of the button follow IsDailyRewardReady.
        collectButton.GetComponent<ImageSetter>().SetUIActive(isRewardReady);
        collectButton.interactable = isRewardReady;
    }

    public void ClaimDailyReward()
    {
        bool isClaimSuccess = SceneInstance<DailyRewardHandler>.Instance.ClaimDailyReward();
        if (isClaimSuccess)
        {
            isRewardAvaliable = false;

            todayRewardIconTransition.PlayTransition(SpriteReferenceManager.GetSprite(SpriteReferenceManager.DailyBonus, 
                string.Format("icon_day_{0}", SceneInstance<DailyRewardHandler>.Instance.GetCurrentDailyRewardIndex() + 1)));

            // The effect is moved and activated before Play, and it floats the cached description
            // from the button up one world unit.
            effect.transform.position = collectButton.transform.position;
            if (!effect.gameObject.activeSelf)
            {
                effect.gameObject.SetActive(true);
            }
            effect.Play(currentRewardDes, collectButton.transform.position, collectButton.transform.position + new Vector3(0f, 1f), 16);
            UpdateInformations();
        }
    }
}
