/*
 * Fills one store entry with an icon, name and price. It shows a bonus tag only when the product
 * id has an IAP promotion entry, and it forwards clicks as a purchase of the stored package id.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorePopupCell : MonoBehaviour
{
    [SerializeField]
    private Text name;

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text price;

    [SerializeField]
    private GameObject extraTag;

    [SerializeField]
    private TMPro.TextMeshProUGUI extraMessage;

    /// <summary>
    /// -1 marks a cell that Set has not filled yet, and OnClick ignores clicks in that state.
    /// </summary>
    private int id = -1;

    public void Set(int id, Sprite icon, string name, string price, string productId)
    {
        this.id = id;
        this.icon.sprite = icon;
        // Resizes the icon to the new sprite's pixel size, so entries with differently sized icons
        // keep their proportions.
        this.icon.SetNativeSize();
        this.name.text = name;
        this.price.text = price;

        StoreBonus iapBonus;
        bool isExistIAPBonus = PluginWrapper.Instance.IAPPromotion.TryGetValue(productId, out iapBonus);
        if (isExistIAPBonus)
        {
            extraTag.SetActive(true);
            extraMessage.text = iapBonus.Message;
        }
        else
        {
            extraTag.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (id != -1)
            SceneInstance<ActionController>.Instance.PurchasePackage(id);
    }
}
