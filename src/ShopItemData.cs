using UnityEngine;

public class ShopItemData
{
	public ShopItemData() {}
    public int Id { get; set; }
    public string Name { get; set; }
    public string IconName { get; set; }
    public string Description { get; set; }

    public string Currency
	{
		set
		{
            try
            {
                // Case-insensitive parse of the shop currency text.
                this.CurrencyType = (ShopCurrency)System.Enum.Parse(typeof(ShopCurrency), value, true);

                // AppOnboard items are always handled as Video items.
                if (this.CurrencyType == ShopCurrency.AppOnboard)
                {
                    this.CurrencyType = ShopCurrency.Video;
                }
            }
            catch (System.ArgumentException)
            {
                // An unknown currency is treated as Gem, with no log.
                this.CurrencyType = ShopCurrency.Gem;
			}
		}
	}

    public ShopCurrency CurrencyType { get; private set; }
    public int Price { get; set; }
    public string DisplayPrice { get; set; }
    public bool IsConsumable { get; set; }
    public float Value { get; set; }
    public float ExtraValue { get; set; }
    public float ExtraValue2 { get; set; }
    public int FillVariable { get; set; }
    public string ProductId { get; set; }
    public string PromotionTag { get; set; }
    public int SortingOrder { get; set; }
    public bool Available { get; set; }
    public int PriceReference { get; set; }
}
