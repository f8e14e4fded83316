/*
 * Shows one shop bundle as a reusable table cell. UpdatePrice looks up the ShopItemData for the
 * serialized bundleId, fills the gem, bonus, relic and price labels, and sets the button caption
 * from the purchase flag saved in GameSave. A click asks ActionController to buy data.Id. While
 * enabled, the cell listens for BundlePurchaseSuccess, saves the flag for the reported id, and
 * locks the button only on the cell whose bundleId matches that id.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TMPro;
using CalviNor;

public class BundleCell : GameTableViewCell

{
    [SerializeField] private TextMeshProUGUI amountPremium;
    [SerializeField] private TextMeshProUGUI amountBonus1;
    [SerializeField] private TextMeshProUGUI amountBonus2;
    /// <summary>
    /// Key into DataCenter.ShopItemDic and into the GameSave purchase flag, set per cell in the
    /// inspector; it is also compared with the id carried by BundlePurchaseSuccess.
    /// </summary>
    [SerializeField] private int bundleId;
    [SerializeField] private Text price;
    [SerializeField] private Button button;
    [SerializeField] private Sprite lockButtonImage;
    [SerializeField] private TextMeshProUGUI buttonText;

    /// <summary>
    /// Stays null until UpdatePrice finds bundleId in ShopItemDic; GetPrice and OnButtonClick read
    /// it, so they depend on that lookup having succeeded.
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

    /// <summary>
    /// Locks an already bought bundle before the labels are filled, so a saved purchase shows as
    /// bought the first time the cell is displayed.
    /// </summary>
    public void Start()
    {
        if(GameSave.GetSheRaStarterBundlePurchased(bundleId))
        {
            Debug.Log("GameSave Purchased: " + bundleId);
            DeactivateBundleButton(bundleId);
        }
        UpdatePrice();
    }

    private void GetPrice()
    {
        // A local store price keyed by product id takes priority over the static DisplayPrice.
        if (DataCenter.ProductLocalPriceList.ContainsKey(data.ProductId))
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
    /// Every enabled cell receives the event, and each one saves the flag for the reported id, but
    /// DeactivateBundleButton changes only the cell whose bundleId equals that id.
    /// </summary>
    private void OnPurchaseSuccess(object id)
    {
        GameSave.SetSheRaStarterBundlePurchased((int)id, true);
        DeactivateBundleButton((int)id);
    }

    private void DeactivateBundleButton(int id)
    {
        if (bundleId == id)
        {
            button.image.sprite = lockButtonImage;
            button.interactable = false;
            button.GetComponentInChildren<TextMeshProUGUI>().text = Localization.Get("txt_purchased");
        }
    }

    /// <summary>
    /// Type name plus the optional suffix: a BundleCell with suffix "B" gives "BundleCellB", so
    /// variants of the same class get distinct identifiers.
    /// </summary>
    public override string reuseIdentifier
    {
        get
        {
            return GetType().Name + customReuseId;
        }
    }

    private void UpdatePrice()
    {
        // If bundleId is missing, no label changes and data keeps its previous value.
        if (DataCenter.ShopItemDic.ContainsKey(bundleId))
        {
            data = DataCenter.ShopItemDic[bundleId];
            amountPremium.text = string.Format(Localization.Get("txt_num_gems"), data.Value.ToString());
            // Only the two starter packages name a bonus; any other bundle shows a bare "+".
            if (bundleId == ShopItemData.HellStarterPackage)
            {
                amountBonus1.text =  "+" +Localization.Get("txt_event_bundle_heman");
            }
            else if(bundleId == ShopItemData.HellAdvanceStarterPackage)
            {
                amountBonus1.text = "+"+ Localization.Get("txt_event_bundle_manefaces");
            }
            else
            {
                amountBonus1.text = "+";
            }
            amountBonus2.text = string.Format(Localization.Get("txt_num_relics"), data.ExtraValue2.ToString());

            GetPrice();

            if (GameSave.GetSheRaStarterBundlePurchased(bundleId))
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
