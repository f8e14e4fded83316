/*
 * Supplies the rows of a shop list, either effect items or in-app purchase items depending on
 * type. The row count and the cell prefab for each row follow the same flags, ShowSubdollar,
 * ActiveBundles and IsSecondJourney, which put up to three bundle rows in front of the effect
 * items. ShopCell reads its data with the same offsets. While enabled, the view listens for gem,
 * purchase and currency-display changes and refreshes or reloads its rows.
 */
using UnityEngine;
using Tacticsoft;

public class ShopTableView : TableViewBase
{
    [SerializeField]
    protected ShopType type = ShopType.Effect;

    /// <summary>
    /// Optional prefab used for rows whose item CheckIsPackageIAP reports as a package; if null,
    /// every item row uses tableViewCell.
    /// </summary>
    [SerializeField]
    protected GameTableViewCell shopIAPCell;

    /// <summary>
    /// Bundle prefabs; indexes 0 to 2 are placed by the rules in GetCellForRowInTableView.
    /// </summary>
    [SerializeField]
    protected GameTableViewCell[] bundleCells;

    /// <summary>
    /// Static sprite set shared by every shop view and cell, loaded from Resources on first access
    /// and reused afterwards.
    /// </summary>
    private static SpriteReference sprites;

    public static SpriteReference Sprites {
        get {
            if (sprites == null) {
                sprites = Resources.Load<SpriteReference>("ImageDic/ShopImages");
            }
            return sprites;
        }
    }

    protected override void OnEnable() {
        base.OnEnable();
        ActionController.OnPremiumCurrencyIncreased += OnGemUpdated;
        ActionController.OnStorePurchased += OnStorePurchased;
        // The SubDollarChange event can change how many leading bundle rows exist, so it triggers
        // a full data reload rather than a refresh of existing cells.
        EventManager.StartListening("SubDollarChange", Reload);
    }

    protected override void OnDisable() {
        base.OnDisable();
        ActionController.OnPremiumCurrencyIncreased -= OnGemUpdated;
        ActionController.OnStorePurchased -= OnStorePurchased;

        EventManager.StopListening("SubDollarChange", Reload);
    }

    private void Reload(object o) {
        tableViewScript.ReloadData();
    }

    /// <summary>
    /// More gems only change which items are affordable, so only the buyable state is refreshed.
    /// </summary>
    private void OnGemUpdated(long n) {
        UpdateProgressiveInformations();
    }

    /// <summary>
    /// A purchase can change purchased flags and prices, so both levels of refresh run.
    /// </summary>
    private void OnStorePurchased(int n) {
        UpdateInformations();
        UpdateProgressiveInformations();
    }

    /// <summary>
    /// Effect shops add one row per leading bundle: 1 for ShowSubdollar alone, 2 for active bundles
    /// on the second journey, 3 for both. Example: 10 effect items with all flags set give 13 rows.
    /// IAP shops always use IAPDic.Count.
    /// </summary>
    public override int GetNumberOfRowsForTableView(TableView tableView) {
        Debug.Log("Effect Size: " + DataCenter.EffectItemDic.Count);
        if (GameSave.ShowSubdollar) {
            if (PluginWrapper.Instance.ActiveBundles && GameSave.IsSecondJourney) {
                return (type == ShopType.Effect ? DataCenter.EffectItemDic.Count + 3 : DataCenter.IAPDic.Count);
            } else {
                return (type == ShopType.Effect ? DataCenter.EffectItemDic.Count + 1 : DataCenter.IAPDic.Count);
            }
        } else {
            if (PluginWrapper.Instance.ActiveBundles && GameSave.IsSecondJourney) {
                return (type == ShopType.Effect ? DataCenter.EffectItemDic.Count + 2 : DataCenter.IAPDic.Count);
            } else {
                return (type == ShopType.Effect ? DataCenter.EffectItemDic.Count : DataCenter.IAPDic.Count);
            }
        }
    }

    /// <summary>
    /// Each branch picks a prefab, reuses a pooled cell with its reuseIdentifier or instantiates a
    /// new one, and sets the row number so the cell can load its data.
    /// </summary>
    public override TableViewCell GetCellForRowInTableView(TableView tableView, int row) {
        GameTableViewCell cell, currentCell;
        int id;
        // The bundle layout applies only to effect shops; item rows subtract the number of leading
        // bundle rows to index EffectItemDic.
        if (PluginWrapper.Instance.ActiveBundles && type == ShopType.Effect && GameSave.IsSecondJourney) {
            if (!GameSave.ShowSubdollar) {
                if (row == 0) {
                    currentCell = bundleCells[0];
                } else if (row == 1) {
                    currentCell = bundleCells[1];
                } else if (shopIAPCell != null) {
                    id = DataCenter.ShopItemDic[DataCenter.EffectItemDic[row - 2].Id].Id;
                    if (SceneInstance<ActionController>.Instance.CheckIsPackageIAP(id)) {
                        currentCell = shopIAPCell;
                    } else {
                        currentCell = tableViewCell;
                    }
                } else {
                    currentCell = tableViewCell;
                }

                cell = tableView.GetReusableCell(currentCell.reuseIdentifier) as GameTableViewCell;

                if (cell == null) {
                    cell = Instantiate(currentCell);
                }
            } else {
                // With ShowSubdollar the third bundle prefab comes first, followed by bundles 0
                // and 1, so items start at row 3.
                if (row == 0) {
                    currentCell = bundleCells[2];
                } else if (row == 1) {
                    currentCell = bundleCells[0];
                } else if (row == 2) {
                    currentCell = bundleCells[1];
                } else if (shopIAPCell != null) {
                    id = DataCenter.ShopItemDic[DataCenter.EffectItemDic[row - 3].Id].Id;
                    if (SceneInstance<ActionController>.Instance.CheckIsPackageIAP(id)) {
                        currentCell = shopIAPCell;
                    } else {
                        currentCell = tableViewCell;
                    }
                } else {
                    currentCell = tableViewCell;
                }

                cell = tableView.GetReusableCell(currentCell.reuseIdentifier) as GameTableViewCell;

                if (cell == null) {
                    cell = Instantiate(currentCell);
                }
            }
            cell.SetRowNumber(row);
            return cell;
        }

        if (type == ShopType.Effect) {
            if (!GameSave.ShowSubdollar) {
                if (shopIAPCell != null) {
                    id = DataCenter.ShopItemDic[DataCenter.EffectItemDic[row].Id].Id;
                    if (SceneInstance<ActionController>.Instance.CheckIsPackageIAP(id)) {
                        currentCell = shopIAPCell;
                    } else {
                        currentCell = tableViewCell;
                    }
                } else {
                    currentCell = tableViewCell;
                }
            } else {
                // ShowSubdollar without the bundle layout gives a single leading bundle row, so
                // items start at row 1.
                if (row == 0) {
                    currentCell = bundleCells[0];
                } else if (shopIAPCell != null) {
                    id = DataCenter.ShopItemDic[DataCenter.EffectItemDic[row - 1].Id].Id;
                    if (SceneInstance<ActionController>.Instance.CheckIsPackageIAP(id)) {
                        currentCell = shopIAPCell;
                    } else {
                        currentCell = tableViewCell;
                    }
                } else {
                    currentCell = tableViewCell;
                }
            }

            cell = tableView.GetReusableCell(currentCell.reuseIdentifier) as GameTableViewCell;

            if (cell == null) {
                cell = Instantiate(currentCell);
            }
            cell.SetRowNumber(row);
            return cell;
        } else if (type == ShopType.IAP && PluginWrapper.Instance.CNYFeatureActive) {
            id = DataCenter.ShopItemDic[DataCenter.IAPDic[row].Id].Id;
            if (id == 23) {
                currentCell = bundleCells[0];
            } else if (id == 24) {
                currentCell = bundleCells[1];
            } else if (id == 25) {
                currentCell = bundleCells[2];
            } else {
                currentCell = tableViewCell;
            }
            cell = tableView.GetReusableCell(currentCell.reuseIdentifier) as GameTableViewCell;

            if (cell == null) {
                cell = Instantiate(currentCell);
            }
            cell.SetRowNumber(row);
            return cell;
        } else {
            if (shopIAPCell != null) {
                id = DataCenter.ShopItemDic[DataCenter.IAPDic[row].Id].Id;
                if (SceneInstance<ActionController>.Instance.CheckIsPackageIAP(id)) {
                    currentCell = shopIAPCell;
                } else {
                    currentCell = tableViewCell;
                }
            } else {
                currentCell = tableViewCell;
            }
            cell = tableView.GetReusableCell(currentCell.reuseIdentifier) as GameTableViewCell;

            if (cell == null) {
                cell = Instantiate(currentCell);
            }
            cell.SetRowNumber(row);
            return cell;
        }
    }
}
