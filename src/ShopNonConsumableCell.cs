/*
 * Shop cell for non-consumable items, with all behaviour inherited from ShopCell.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class ShopNonConsumableCell : ShopCell {

}
