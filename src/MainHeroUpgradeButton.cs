/*
 * Extends MultiButton for the hero upgrade. It counts the affordable tiers of 1, 10 and 100 levels
 * and writes their prices on the extra buttons.
 */
using UnityEngine;

public class MainHeroUpgradeButton : MultiButton
{
    [SerializeField] protected TMPro.TextMeshProUGUI[] priceTags;
    protected double[] price = new double[3];

    protected override int GetActiveButtonCount()
    {
        // Checks 1, 10 and 100 levels in turn and stops at the first one that is not affordable.
        // For example, if 1 and 10 are affordable but 100 is not, it returns 2. It also fills
        // price[i] for later labels.
        for (int i = 0; i < 3; i++)
        {
            if (!DataCenter.Instance.CheckMainHeroPrice((int) Mathf.Pow(10f, i), out price[i]))
            {
                return i;
            }
        }

        return 3;
    }

    protected override void UpdateActiveButton(int activeButton)
    {
        base.UpdateActiveButton(activeButton);
        // Button 0 is skipped. With activeButton 2, buttons 1 and 2 get "+10" and "+100", each
        // above its price.
        for (int i = 1; i < activeButton + 1 && i < buttons.Length; i++)
        {
            priceTags[i].text = "+" + ((int) Mathf.Pow(10f, i)).ToString() + "\n" + price[i].ToDecimalDisplay();
        }
    }

    protected override void HideExtraButtons()
    {
        base.HideExtraButtons();
    }
}
