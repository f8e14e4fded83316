/*
 * Lists friend-code rewards below one fixed main reward row. Row 0 uses mainRewardCell and later
 * rows use the shared cell prefab. Each row gets RowNumber row minus extraCells, so the first
 * reward is index 0 and the main cell gets -1. count holds the last row total and stays -1 until
 * the table first asks for it.
 */
using System;
using UnityEngine;
using TMPro;

public class FriendCodeTableView : TableViewBase
{
	private const int extraCells = 1;
	[SerializeField] private GameTableViewCell mainRewardCell;

	protected int count = -1;

	protected override void OnEnable()
	{
		base.OnEnable();
		// Reloads and scrolls to the top only when the reward count has changed since the last
		// query.
		if (count != -1 && count != PlayFabHelper.PlayFabRewardList.Count + extraCells)
		{
			tableViewScript.ReloadData();
			tableViewScript.scrollY = 0;
		}
		
		PlayFabManager.OnFriendListUpdated += OnFriendListUpdated;
	}

	protected override void OnDisable()
	{
		PlayFabManager.OnFriendListUpdated -= OnFriendListUpdated;
	}

	void OnFriendListUpdated(object result)
	{
		count = PlayFabHelper.PlayFabRewardList.Count;
		tableViewScript.ReloadData();
		tableViewScript.scrollY = 0;
	}

	public override int GetNumberOfRowsForTableView (Tacticsoft.TableView tableView)
	{
		// The cached count includes the extra row, as does the comparison above.
		count = PlayFabHelper.PlayFabRewardList.Count+extraCells;
		return count;
	}

	public override Tacticsoft.TableViewCell GetCellForRowInTableView (Tacticsoft.TableView tableView, int row)
	{
		GameTableViewCell cell = null;
		switch(row)
		{
			case 0:
				cell = tableView.GetReusableCell(mainRewardCell.reuseIdentifier) as GameTableViewCell;
				if (cell == null)
				{
					cell = Instantiate(mainRewardCell);
					// The main cell is filled in only when it is first created, and a reused main
					// cell keeps its content.
					cell.gameObject.GetComponent<FriendRewardMainCell>().UpdateCell(null);
				}
			break;

			default:
				cell = tableView.GetReusableCell(tableViewCell.reuseIdentifier) as GameTableViewCell;
				if (cell == null)
				{
					cell = Instantiate(tableViewCell);
				}
				break;
		}
		cell.SetRowNumber(row - extraCells);
		return cell;
	}
}
