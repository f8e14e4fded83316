using Tacticsoft;

/// <summary>
/// The customization popup's list: a row for each costume of the data files.
/// </summary>
public class CustomizationContentTableView : TableViewBase
{
    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
        return DataCenter.CustomizationContentDic.Count;
    }
}
