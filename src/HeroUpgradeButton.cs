/*
 * Multi-button offering 1, 10 or 100 hero levels at once, capped by MaxUpgradeLevel.
 * GetActiveButtonCount fills the level and price for each button. UpdateActiveButton uses those
 * arrays to toggle buttons and write their price tags.
 */
using UnityEngine;
using TMPro;
using CalviNor;

public class HeroUpgradeButton : MultiButton
{
    protected const int buttonSize = 3;
    [SerializeField]
    protected TextMeshProUGUI[] priceTags;
    protected double[] price = new double[buttonSize];
    protected int[] level = new int[buttonSize];

    public int id { get; set; }
    public int MaxUpgradeLevel { get; set; }

    /// <summary>
    /// Stops at the first unaffordable level, or just after the first level that reaches the cap.
    /// Example: cap 7 with everything affordable gives level 1, then 10 capped to 7, and returns 2.
    /// If level 1 is unaffordable, it returns 0.
    /// </summary>
    protected override int GetActiveButtonCount()
    {
        int i;
        bool enough = false;
        for (i = 0; i < buttonSize; i++)
        {
            level[i] = (int)Mathf.Pow(10, i);
            if (level[i] >= MaxUpgradeLevel)
            {
                level[i] = MaxUpgradeLevel;
                enough = true;
            }

            if (!DataCenter.Instance.CheckHeroPrice(id, level[i], out price[i]))
            {
                return i;
            }

            if (enough)
            {
                return i + 1;
            }
        }

        return i;
    }

    /// <summary>
    /// Button 0 is not toggled here, and price tags are written only from index 1, the 10 and 100
    /// options.
    /// </summary>
    protected override void UpdateActiveButton(int activeButton)
    {
		for (int i = 1; i < activeButton; i++)
		{
            buttons[i].SetApparenceActive(true);
        }
        for (int i = Mathf.Max(1, activeButton); i < showingButton; i++)
        {
            buttons[i].SetApparenceActive(false);
        }
        for (int i = 1; i < activeButton + 1 && i < buttons.Length; i++)
        {
            priceTags[i].text = "+" + level[i] + "\n" + price[i].ToDecimalDisplay();
        }
    }
}
