using Tacticsoft;
using UnityEngine;

/// <summary>
/// Specific TableView for the main hero and active skill menu.
/// </summary>
public class MainHeroTableView : TableViewBase
{
    /// <summary>
    /// Two fixed rows come before the skills: customization at row 0 and the main hero at row 1.
    /// </summary>
    public const int CustomCellCount = 2;
    [SerializeField] protected GameTableViewCell mainHeroCell;
    [SerializeField] protected GameTableViewCell customizationCell;
    [SerializeField] protected GameTableViewCell pelreraCell;


    protected int pelrera;
    protected int pelreraRow;
    
    #region Monobehaviour

    protected override void OnEnable()
    {
        base.OnEnable();
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
        PluginWrapper.OnReceivedCargo += OnReceivedCargo;
        // Called directly so pelrera and pelreraRow are set before the first row query, not
        // only when cargo arrives.
        OnReceivedCargo();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
        PluginWrapper.OnReceivedCargo -= OnReceivedCargo;
    }

    protected void OnReceivedCargo()
    {
        // Adds one extra row only when the pelrera is enabled.
        pelrera = PluginWrapper.Instance.EnablePelreRa ? 1 : 0;
        // The pelrera row comes right after the last skill row, e.g. 5 skills gives row 7.
        pelreraRow = DataCenter.Instance.ActiveSkillList.Count + CustomCellCount;
    }

    private void OnMainCurrencyIncreased(double n)
    {
        // Refreshes affordability on visible cells whenever coins rise.
        UpdateProgressiveInformations();
    }

    #endregion

    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
        return DataCenter.Instance.ActiveSkillList.Count + CustomCellCount + pelrera;
    }

    public override TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        Debug.Log("Row: " + row);
        GameTableViewCell cell;
        switch (row)
        {
            case 0:
                cell = tableView.GetReusableCell(customizationCell.reuseIdentifier) as GameTableViewCell;
                if (cell == null)
                {
                    cell = Instantiate(customizationCell);
                }

                break;
            case 1:
                cell = tableView.GetReusableCell(mainHeroCell.reuseIdentifier) as GameTableViewCell;
                if (cell == null)
                {
                    cell = Instantiate(mainHeroCell);
                }

                break;
            // Rows from 2 up to the pelrera row use the default skill cell prefab.
            default:
                if (row == pelreraRow)
                {
                    cell = tableView.GetReusableCell(pelreraCell.reuseIdentifier) as GameTableViewCell;
                    if (cell == null)
                    {
                        cell = Instantiate(pelreraCell);
                    }
                }
                else
                {
                    cell = tableView.GetReusableCell(tableViewCell.reuseIdentifier) as GameTableViewCell;
                    if (cell == null)
                    {
                        cell = Instantiate(tableViewCell);
                    }
                }

                break;
        }

        // Set on reused cells as well, since a recycled cell may have shown another row.
        cell.SetRowNumber(row);
        return cell;
    }
}
