// Stand-in for Tacticsoft's TableView: a list that asks its data source for the rows and keeps a cell for every row (no viewport culling), with cells set aside for reuse by identifier.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfRowsForTableView(TableView tableView);

        TableViewCell GetCellForRowInTableView(TableView tableView, int row);
    }

    public class TableViewCell : MonoBehaviour
    {
        /// <summary>Cells with the same identifier are interchangeable for reuse.</summary>
        public virtual string reuseIdentifier { get { return GetType().Name; } }

        /// <summary>Called by the data source when the cell is given a row.</summary>
        public virtual void SetRowNumber(int rowNumber) { }
    }

    /// <summary>
    /// Setting the data source loads the rows on the next frame; ReloadData loads them at once: every shown cell is
    /// set aside (inactive, still under the table view), then the data source gives a cell for each row, which is
    /// placed under the table view in row order. GetReusableCell hands set-aside cells back to the data source.
    /// </summary>
    public class TableView : MonoBehaviour
    {
        readonly List<TableViewCell> rows = new List<TableViewCell>();
        readonly List<TableViewCell> reusable = new List<TableViewCell>();
        ITableViewDataSource source;
        bool reloadNeeded;
        float scroll;

        public ITableViewDataSource dataSource
        {
            get { return source; }
            set
            {
                source = value;
                reloadNeeded = true;
            }
        }

        /// <summary>The scroll offset from the top; every row is built, so it changes nothing that is shown.</summary>
        public float scrollY
        {
            get { return scroll; }
            set { scroll = Mathf.Max(0f, value); }
        }

        public void ReloadData()
        {
            reloadNeeded = false;
            foreach (TableViewCell cell in rows)
            {
                if (!cell) continue;
                cell.gameObject.SetActive(false);
                reusable.Add(cell);
            }
            rows.Clear();
            if (source == null) return;
            int count = source.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < count; row++)
            {
                TableViewCell cell = source.GetCellForRowInTableView(this, row);
                reusable.Remove(cell);
                cell.transform.SetParent(transform, false);
                cell.transform.SetSiblingIndex(row);
                cell.gameObject.SetActive(true);
                rows.Add(cell);
            }
        }

        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            TableViewCell cell = reusable.Find(c => c && c.reuseIdentifier == reuseIdentifier);
            if (cell != null) reusable.Remove(cell);
            return cell;
        }

        void Update()
        {
            if (reloadNeeded) ReloadData();
        }
    }
}
