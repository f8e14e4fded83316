/*
 * Gives the skill list its row count from the static SelectedHeroId: id 0 gets ActiveSkillCount
 * rows, and every other id gets PassiveSkillCount.
 */
using Tacticsoft;
using UnityEngine;

public class HeroPassiveSkillTableView : TableViewBase
{
    public static int SelectedHeroId { get; set; }

    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
		return SelectedHeroId == 0 ? GameSetting.ActiveSkillCount : GameSetting.PassiveSkillCount;
    }

    public void Reload()
    {
        tableViewScript.ReloadData();
    }
}
