/*
 * Describes one shop item: texts, price, value fields, product id and sort order, alongside named
 * integer constants 0 to 25. The Currency setter turns a currency name into CurrencyType, the only
 * property derived rather than stored as given.
 */
using UnityEngine;

public class ShopItemData
{
    public const int CoinRain = 0;
    public const int SkipStage = 1;
    public const int AutoTap = 2;
    public const int GuardianShield = 3;
    public const int TimeMachine = 4;
    public const int ExtendedTime = 5;
    public const int KeyRain = 6;
    public const int AdsBlocker = 7;
    public const int DPSUp = 8;
    public const int FirstPurchase = 9;
    public const int Purchase5Dollars = 10;
    public const int Purchase10Dollars = 11;
    public const int Purchase30Dollars = 12;
    public const int Purchase100Dollars = 13;
    public const int GoldUp = 14;
    public const int DPSPermanentUp = 15;
    public const int KeyUp = 16;
    public const int GoldRain = 17;
    public const int GemRain = 18;
    public const int KeyRain100 = 19;
    public const int HellStarterPackage = 20;
    public const int HellAdvanceStarterPackage = 21;
    public const int ExclusivePackage = 22;
    public const int StarterPackage = 23;
    public const int StarterPackagePlus = 24;
    public const int PowerBundle = 25;
    
	public ShopItemData() {}
    public int Id { get; set; }
    public string Name { get; set; }
    public string IconName { get; set; }
    public string Description { get; set; }

    public string Currency
	{
		set
		{
            // Matching ignores case. AppOnboard is stored as Video, so no item keeps AppOnboard as
            // its type. An unknown name is not logged and becomes Gem, as does null, whose
            // ArgumentNullException is an ArgumentException.
            try
            {
                this.CurrencyType = (ShopCurrency)System.Enum.Parse(typeof(ShopCurrency), value, true);

                if (this.CurrencyType == ShopCurrency.AppOnboard)
                {
                    this.CurrencyType = ShopCurrency.Video;
                }
            }
            catch (System.ArgumentException)
            {
                this.CurrencyType = ShopCurrency.Gem;
			}
		}
	}

    public ShopCurrency CurrencyType { get; private set; }
    public int Price { get; set; }
    /// <summary>
    /// DisplayPrice is text kept apart from the integer Price.
    /// </summary>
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
