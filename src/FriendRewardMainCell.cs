/*
 * Tracks progress toward two friend rewards, counted from GameSave.CollectedFriendNumber: the main
 * reward first, then the special reward. UpdateCell derives the current goal, the text, the
 * collect button state and the bar fill. It runs on enable and on every
 * "FriendCodeRewardCollected" event. collectRewards unlocks each tier the count qualifies for and
 * then refreshes.
 */
using CalviNor;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;

public class FriendRewardMainCell : GameTableViewCell
{
	[SerializeField]
	private Button collectButton;
	[SerializeField]
	private TextMeshProUGUI progressNum;
	[SerializeField]
	private FriendRewardProgress progressBar;
    [SerializeField]
    private TextMeshProUGUI desc;

    /// <summary>
    /// Reads as unlocked if the saved flag is set or customization entry 79 is owned. The setter
    /// writes only the saved flag.
    /// </summary>
    public bool FriendMainRewardUnlocked
    {
        get { return GameSave.FriendMainRewardUnlocked || DataCenter.Instance.HemanCustomization[79]; }
        set
        {
            GameSave.FriendMainRewardUnlocked = value;
        }
    }
	void OnEnable()
	{
		EventManager.StartListening("FriendCodeRewardCollected", UpdateCell);
		UpdateCell(null);
    }

    void OnDisable()
	{
		EventManager.StopListening("FriendCodeRewardCollected", UpdateCell);

    }

	public override void UpdateInformations()
	{

    }

    public override void UpdateProgressiveInformations()
    {
		
    }

    public void UpdateCell(object result)
	{

		int receivedFriendCount = GameSave.CollectedFriendNumber;
		// Collecting is possible when either tier's requirement is met and that tier is not yet
		// unlocked.
		bool canCollect = (receivedFriendCount >= GameSetting.FriendMainRewardRequirement && !FriendMainRewardUnlocked)||(receivedFriendCount>=GameSetting.FriendSpecialRewardRequirement&&!GameSave.FriendSpecialRewardUnlocked);
		int goal;
		// The goal moves to the special requirement once the main reward is unlocked.
		if (FriendMainRewardUnlocked)
		{
            goal = GameSetting.FriendSpecialRewardRequirement;
        }
		else
		{
			goal = GameSetting.FriendMainRewardRequirement;
        }
		

        if (canCollect)
		{
			desc.text = CalviNor.Localization.Get("txt_collect_reward");
		}else if (FriendMainRewardUnlocked && GameSave.FriendSpecialRewardUnlocked)
		{
			desc.text = CalviNor.Localization.Get("txt_friend_outfit_unlocked");
        }
		else
		{
			// Example: goal 5 and count 3 shows 2 friends remaining.
			desc.text = string.Format(CalviNor.Localization.Get("txt_until_next_reward"), goal-receivedFriendCount);
		}

		collectButton.interactable = canCollect;
		// Example: count 3 of goal 5 fills the bar to 0.6 and shows "3/5". Count 7 clamps to a
		// full bar and "5/5".
		progressBar.UpdateContent(Mathf.Clamp01((float)receivedFriendCount / goal));
		progressNum.text = string.Format("{0}/{1}", Mathf.Min(goal, receivedFriendCount), goal);
	}

	public void collectRewards()
	{
		// The special tier needs the main tier to be unlocked already, and it is checked first. So
		// a single call with enough friends for both tiers unlocks only the main tier, and the
		// refresh leaves the button collectable for the special tier.
		if(GameSave.CollectedFriendNumber >= GameSetting.FriendSpecialRewardRequirement && !GameSave.FriendSpecialRewardUnlocked && FriendMainRewardUnlocked)
        {
			UnlockCustomizationSet(GameSetting.FriendSpecialRewardSetId);
			GameSave.FriendSpecialRewardUnlocked = true;
        }
		if (GameSave.CollectedFriendNumber >= GameSetting.FriendMainRewardRequirement && !FriendMainRewardUnlocked)
		{
			UnlockCustomizationSet(GameSetting.FriendMainRewardSetId);
			FriendMainRewardUnlocked = true;
		}
			UpdateCell(null);
    }

	/// <summary>
	/// Unlocks, free through ActionController, every customization entry with this set id that is
	/// not owned yet.
	/// </summary>
	private void UnlockCustomizationSet(int setId)
    {
        List<CustomizationContentData> newItems = new List<CustomizationContentData>();
        foreach (var c in DataCenter.CustomizationContentDic)
            if (!DataCenter.Instance.HemanCustomization[c.Value.SaveCode] && c.Value.SetID == setId && !DataCenter.Instance.HemanCustomization[c.Value.SaveCode])
            {
                SceneInstance<ActionController>.Instance.UnlockCustomizationFree(c.Value);
            }
    }
}
