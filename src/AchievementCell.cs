using UnityEngine;
using CalviNor;

/// <summary>
/// One row of the achievement list; the row number is the achievement id. The stars show the
/// level reached and the description the next target, or the last one once every level is reached.
/// </summary>
public class AchievementCell : GameTableViewCell
{
	[SerializeField]
	AchievementProgressBar progressBar = null;

	public override void UpdateInformations()
	{
		AchievementData data = DataCenter.AchievementsList[RowNumber];
		int level = GameSave.GetAchievementLevel(RowNumber);
		double target = data.Condition[Mathf.Min(level, data.Condition.Count - 1)];
		progressBar.SetProgress(level, string.Format(Localization.Get(data.Description), target.ToDecimalDisplay()));
	}

	public override void UpdateProgressiveInformations()
	{
	}

	public void OnCollectButtonClick()
	{
		ActionController.Instance.CollectAchievementReward(RowNumber);
	}
}
