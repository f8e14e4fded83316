/*
 * Adds the exclusive package's price text to a bundle notification popup when the popup
 * initializes.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class SubdollarPopup : BundleNotificationPopup
{
    [SerializeField]
    private Text price;

    protected override void InitPopup()
    {
        base.InitPopup();

        SetPrice();
    }

    private void SetPrice()
    {
        // The price is chosen in this order: the store-localized price for the product id, then
        // the localized free text when DisplayPrice is exactly "Free" (case-sensitive), and
        // otherwise the raw DisplayPrice.
        var subdollarPackage = DataCenter.ShopItemDic[ShopItemData.ExclusivePackage];

        if (DataCenter.ProductLocalPriceList.ContainsKey(subdollarPackage.ProductId))
        {
            price.text = DataCenter.ProductLocalPriceList[subdollarPackage.ProductId];
        }
        else if (subdollarPackage.DisplayPrice.Equals("Free"))
        {
            price.text = Localization.Get("txt_free");
        }
        else
        {
            price.text = subdollarPackage.DisplayPrice;
        }
    }
}
