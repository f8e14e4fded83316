/*
 * Shows one day of the daily reward track: its 1-based day label, icon and quantity, a today or
 * tomorrow tag, and a lock overlay for days already claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;

public class DailyRewardCell : MonoBehaviour
{
	[SerializeField]TextMeshProUGUI dayText;
	[SerializeField]TextMeshProUGUI quantityText;
	[SerializeField]Image lockBG;
	[SerializeField]Image rewardIcon;
	[SerializeField]Text status;

	int index = -1;
	public void SetIndex(int index)
	{
		// An index with no reward data leaves the cell's display unchanged.
		this.index = index;
		
		DailyRewardData data = null;
		if (!DataCenter.DailyRewardDataDic.TryGetValue(index, out data))
			return;

		int claimedCount = SceneInstance<DailyRewardHandler>.Instance.GetCurrentDailyRewardIndex();

		dayText.GetComponent<TMProLocalize>().Set("txt_daily_bonus_reward_day", index + 1);
		
		rewardIcon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.DailyBonus, string.Format("day_{0}", index + 1));

		float quantity = SceneInstance<DailyRewardHandler>.Instance.GetDailyRewardQuantity(index);

		// Percentage rewards show the quantity times 100 with a percent sign, so 0.5 shows 50%.
		if(data.VariableFormat == "Percentage")
			quantityText.GetComponent<TMProLocalize>().Set(data.ShortDesc, ((quantity*100) + "%"));
		else
			quantityText.GetComponent<TMProLocalize>().Set(data.ShortDesc, quantity);
		
		// Today is the next unclaimed day while a reward is ready, and otherwise the day just
		// claimed. With 3 claimed and a reward ready, index 3 is today and 4 is tomorrow. If no
		// reward is ready, index 2 is today and 3 is tomorrow.
		int currentClaim = claimedCount + (SceneInstance<DailyRewardHandler>.Instance.IsDailyRewardReady ? 0 : -1);
		if(index == currentClaim)
		{
			if(!status.gameObject.activeSelf)
				status.gameObject.SetActive(true);
			
			status.text = Localization.Get("txt_daily_bonus_today");
		}
		else if(index == currentClaim +1)
		{
			if(!status.gameObject.activeSelf)
				status.gameObject.SetActive(true);
		
			status.text = Localization.Get("txt_daily_bonus_tomorrow");
		}
		else
		{
			if(status.gameObject.activeSelf)
			status.gameObject.SetActive(false);
		}

		lockBG.gameObject.SetActive(index < claimedCount);
	}
}
