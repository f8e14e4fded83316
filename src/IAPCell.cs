/*
 * Shop cell for in-app purchases. The row index maps through IAPDic to a shop item, and an extra
 * tag with a message shows when PluginWrapper has a promotion for the product id.
 */
using UnityEngine;
using TMPro;
using CalviNor;

public class IAPCell : ShopCell
{
    [SerializeField]
    private GameObject extraTag;
    [SerializeField]
    private TextMeshProUGUI extraMessage;

    public override void UpdateInformations()
    {
        base.UpdateInformations();

        StoreBonus storeBonus;
        // Runs after the base fill, so data is already set for this row.
        if (PluginWrapper.Instance.IAPPromotion.TryGetValue(data.ProductId, out storeBonus))
        {
            extraTag.SetActive(true);
            extraMessage.text = storeBonus.Message;
        }
        else
        {
            extraTag.SetActive(false);
        }
    }

    protected override ShopItemData GetData(int index)
    {
        return DataCenter.ShopItemDic[DataCenter.IAPDic[index].Id];
    }
}
