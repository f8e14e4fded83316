/*
 * Shows an event bundle as a table cell with two price labels: discountedPrice holds the bundle's
 * own price, and price holds a comparison price that, for bundles 23 and 24, comes from another
 * product in PriceReferenceDic. Purchase state is tracked only for bundle 25, through
 * GameSave.PurchasedBundleCNY2018. Start and UpdatePrice read that flag to lock the button and
 * pick the caption, and OnPurchaseSuccess sets it when BundlePurchaseSuccess reports id 25.
 * UpdatePrice loads data and must run before GetPrice or OnButtonClick use it.
 */
using UnityEngine;
using System.Collections.Generic;
using CalviNor;
using TMPro;
using UnityEngine.UI;

public class EventBundleCell : GameTableViewCell

{
    /// <summary>
    /// Looked up in ShopItemDic; only the value 25 takes part in purchase locking.
    /// </summary>
    [SerializeField] private int bundleId;
    [SerializeField] private TextMeshProUGUI discountedPrice;
    [SerializeField] private Text price;
    [SerializeField] private Button button;
    [SerializeField] private Sprite lockButtonImage;
    [SerializeField] private TextMeshProUGUI buttonText;

    /// <summary>
    /// Assigned only when UpdatePrice finds bundleId in ShopItemDic; otherwise it keeps its earlier
    /// value.
    /// </summary>
    private ShopItemData data;
    private Dictionary<int, string> descDic = new Dictionary<int, string>();

    public string customReuseId = string.Empty;

    private void OnEnable()
    {
        EventManager.StartListening("BundlePurchaseSuccess", OnPurchaseSuccess);
    }

    private void OnDisable()
    {
        EventManager.StopListening("BundlePurchaseSuccess", OnPurchaseSuccess);
    }

    public override void UpdateInformations()
    {
        UpdatePrice();
    }

    public override void UpdateProgressiveInformations()
    {
        UpdatePrice();
    }

    public void Start()
    {
        if (GameSave.PurchasedBundleCNY2018 && bundleId == 25)
        {
            DeactivateBundleButton(bundleId);
        }

        UpdatePrice();
    }

    /// <summary>
    /// Fills discountedPrice from the local store price of the bundle's own product, falling back
    /// to DisplayPrice, then picks the comparison price for the price label.
    /// </summary>
    private void GetPrice()
    {
        foreach(ShopItemData each in DataCenter.PriceReferenceDic)
        {
            Debug.Log("Price Reference Dic: " + data.ProductId);
        }

        if (DataCenter.ProductLocalPriceList.ContainsKey(data.ProductId))
        {
            discountedPrice.text = DataCenter.ProductLocalPriceList[data.ProductId];
            Debug.Log("discounted price text: "+ DataCenter.ProductLocalPriceList[data.ProductId]);
        }
        else
        {
            discountedPrice.text = data.DisplayPrice;
        }

        // Each id branch also needs its reference price in the local list; otherwise the chain
        // falls through to the final else, e.g. id 23 with no local price for PriceReferenceDic[2]
        // shows data.DisplayPrice.
        if(data.Id == 23 && DataCenter.ProductLocalPriceList.ContainsKey(DataCenter.PriceReferenceDic[2].ProductId))
        {
            price.text = DataCenter.ProductLocalPriceList[DataCenter.PriceReferenceDic[2].ProductId];
            Debug.Log(data.Id + ", discounted price text: " + DataCenter.ProductLocalPriceList[DataCenter.PriceReferenceDic[2].ProductId]);

        }
        else if(data.Id == 24 && DataCenter.ProductLocalPriceList.ContainsKey(DataCenter.PriceReferenceDic[3].ProductId))
        {
            price.text = DataCenter.ProductLocalPriceList[DataCenter.PriceReferenceDic[3].ProductId];
            Debug.Log(data.Id + ", discounted price text: " + DataCenter.ProductLocalPriceList[DataCenter.PriceReferenceDic[3].ProductId]);

        }
        else if(data.Id == 25 && DataCenter.ProductLocalPriceList.ContainsKey(data.ProductId))
        {
            price.text = DataCenter.ProductLocalPriceList[data.ProductId];
        }
        else
        {
            price.text = data.DisplayPrice;
        }
        
    }

    public virtual void OnButtonClick()
    {
        SceneInstance<ActionController>.Instance.PurchasePackage(data.Id);
    }

    /// <summary>
    /// Ids other than 25 are ignored here, so no other event bundle is saved or locked by this
    /// event.
    /// </summary>
    private void OnPurchaseSuccess(object id)
    {
        if((int)id == 25)
        {
            GameSave.PurchasedBundleCNY2018 = true;
            DeactivateBundleButton((int)id);
        }
    }

    /// <summary>
    /// Checks bundleId again, so cells showing other bundles keep their button active.
    /// </summary>
    private void DeactivateBundleButton(int id)
    {
        if (bundleId == id)
        {
            button.image.sprite = lockButtonImage;
            button.interactable = false;
            button.GetComponentInChildren<TextMeshProUGUI>().text = Localization.Get("txt_purchased");
        }
    }

    public override string reuseIdentifier
    {
        get
        {
            return GetType().Name + customReuseId;
        }
    }

    private void UpdatePrice()
    {
        if (DataCenter.ShopItemDic.ContainsKey(bundleId))
        {
            data = DataCenter.ShopItemDic[bundleId];

            GetPrice();

            // The caption uses the same flag-and-id test as Start, so the text matches the locked
            // state.
            if (GameSave.PurchasedBundleCNY2018 && bundleId == 25)
            {
                buttonText.text = Localization.Get("txt_purchased");
            }
            else
            {
                buttonText.text = Localization.Get("txt_shop_item_purchase");
            }
        }
    }
}
