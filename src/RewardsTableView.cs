/*
 * Data source for a table of reward rows. It stores the list of goods, reports its count as the
 * row count, and gives each row a reused or new RewardCell loaded with the matching good and the
 * row number.
 */
using System.Collections.Generic;
using FuelSDKIntegration.Structures;
using Tacticsoft;
using UnityEngine;

public class RewardsTableView : TableViewBase
{
    //------------------------------------------------------------------------
    // EDITOR VARIABLES
    //------------------------------------------------------------------------

    [SerializeField]
    protected RewardCell rewardCell;

    //------------------------------------------------------------------------
    // PRIVATE VARIABLES
    //------------------------------------------------------------------------

    private List<VirtualGoodData> listToShow;

    public void SetVirtualGoodsList(List<VirtualGoodData> vgList)
    {
        listToShow = new List<VirtualGoodData>();
        // The caller's list is kept by reference, so later changes to that list show up in the
        // table.
        listToShow = vgList;
    }

    //--------------------------------------------------------------------
    // TABLEVIEW METHODS
    //--------------------------------------------------------------------

    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
        if (listToShow != null)
        {
            return listToShow.Count;
        }
        // With no list set, the table has zero rows.
        return 0;
    }

    public override TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A cell with the template's reuse identifier is reused when one is available; otherwise a
        // copy of the template is instantiated.
        RewardCell cell = tableView.GetReusableCell(rewardCell.reuseIdentifier) as RewardCell;
        if (cell == null)
        {
            cell = Instantiate(rewardCell);
        }

        Debug.Log("   row : " + row + "   list count: " + listToShow.Count);

        // The cell gets the good and then the row number; it reads both in its next update.
        cell.SetVirtualGoodData(listToShow[row]);
        cell.SetRowNumber(row);

        return cell;
    }
}
