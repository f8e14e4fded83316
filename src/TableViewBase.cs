/*
 * Acts as the data source of a TableView: Start registers it, GetCellForRowInTableView reuses or
 * copies the cell prefab for each row, and the count of rows is left to subclasses. Each later
 * enable refreshes the cells currently under the table.
 */
using Tacticsoft;
using UnityEngine;

/// <summary>
/// Base of the game's table views: the data source of its TableView, giving a tableViewCell for each
/// row by default. Shown cells are refreshed when the table is shown again.
/// </summary>
public abstract class TableViewBase : MonoBehaviour, ITableViewDataSource
{
    [SerializeField]
    protected TableView tableViewScript;

    [SerializeField]
    protected GameTableViewCell tableViewCell;

    /// <summary>
    /// Set in Start; the first OnEnable runs before Start, so it skips the refresh and only
    /// re-enables refresh.
    /// </summary>
    private bool isStarted;

    public TableView TableViewScript
    {
        get { return tableViewScript; }
    }

    void Start()
    {
        isStarted = true;
        tableViewScript.dataSource = this;
    }

    protected virtual void OnEnable()
    {
        if (isStarted)
        {
            UpdateInformations();
            UpdateProgressiveInformations();
        }
    }

    protected virtual void OnDisable()
    {
    }

    public abstract int GetNumberOfRowsForTableView(TableView tableView);

    public virtual TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // A reusable cell that is missing, or is not a GameTableViewCell, gives null here, and a
        // new copy of the prefab is made.
        GameTableViewCell cell = tableView.GetReusableCell(tableViewCell.reuseIdentifier) as GameTableViewCell;
        if (cell == null)
        {
            cell = Instantiate(tableViewCell);
        }
        cell.SetRowNumber(row);
        return cell;
    }

    public void UpdateInformations()
    {
        // Without includeInactive, only active cells are found and refreshed.
        foreach (GameTableViewCell cell in tableViewScript.GetComponentsInChildren<GameTableViewCell>())
        {
            cell.UpdateInformations();
        }
    }

    public void UpdateProgressiveInformations()
    {
        foreach (GameTableViewCell cell in tableViewScript.GetComponentsInChildren<GameTableViewCell>())
        {
            cell.UpdateProgressiveInformations();
        }
    }
}
