using Tacticsoft;
using UnityEngine;

/// <summary>
/// The achievement list, a row per achievement. The achievements' levels are worked out from the
/// statistics each time the list opens. Its images are loaded on first use and shared.
/// </summary>
public class AchievementTableView : TableViewBase
{
    private static SpriteReference sprites;

    public static SpriteReference Sprites
    {
        get
        {
            if (sprites == null)
            {
                sprites = Resources.Load<SpriteReference>("ImageDic/AchievementImages");
            }
            return sprites;
        }
    }

    protected override void OnEnable()
    {
        StatisticsHandler.Instance.UpdateAchievementLevels();
        base.OnEnable();
        ActionController.OnAchievementRewardCollected += OnAchievementRewardCollected;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ActionController.OnAchievementRewardCollected -= OnAchievementRewardCollected;
    }

    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
        return DataCenter.AchievementsList.Count;
    }

    void OnAchievementRewardCollected(int id)
    {
        UpdateInformations();
    }
}
