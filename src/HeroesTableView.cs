/*
 * Heroes table. Outside the second journey it adds row 0, built from a separate weapon-cell
 * prefab, ahead of the hero rows. While enabled it listens to ActionController's static hero and
 * currency events and to "GestureEffectUpdate". Each event maps to the base's information refresh,
 * progressive refresh, or both.
 */
using Tacticsoft;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class HeroesTableView : TableViewBase
{
    /// <summary>
    /// Looked up again on each access and used by HeroCell for locked skill slots.
    /// </summary>
    public static Sprite LockSkillSprite
    {
        get { return SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, "s_skillicon_lock"); }
    }

    [SerializeField]
    protected GameTableViewCell weaponCell;

    protected override void OnEnable()
    {
        base.OnEnable();
        ActionController.OnHeroPurchased += OnHeroPurchased;
        ActionController.OnMainCurrencyIncreased += OnMainCurrencyIncreased;
        ActionController.OnHeroDead += OnHeroLifeChanged;
        ActionController.OnHeroRevived += OnHeroLifeChanged;
        EventManager.StartListening("GestureEffectUpdate", GestureEffectUpdate);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        ActionController.OnHeroPurchased -= OnHeroPurchased;
        ActionController.OnMainCurrencyIncreased -= OnMainCurrencyIncreased;
        ActionController.OnHeroDead -= OnHeroLifeChanged;
        ActionController.OnHeroRevived -= OnHeroLifeChanged;
        EventManager.StopListening("GestureEffectUpdate", GestureEffectUpdate);
    }

    protected virtual void GestureEffectUpdate(object message)
    {
        // The message must be a string or the cast throws.
        Debug.Log((string)message);
        UpdateInformations();
    }

    /// <summary>
    /// Death or revival changes both the static display and the button action, so both refreshes
    /// run.
    /// </summary>
    protected void OnHeroLifeChanged(int n)
    {
        UpdateInformations();
        UpdateProgressiveInformations();
    }

    /// <summary>
    /// A currency gain changes only affordability and prices.
    /// </summary>
    protected void OnMainCurrencyIncreased(double n)
    {
        UpdateProgressiveInformations();
    }

    protected void OnHeroPurchased(int n)
    {
        UpdateInformations();
    }

    public override int GetNumberOfRowsForTableView(TableView tableView)
    {
        // Example: with MaxHeroCount 30 there are 31 rows outside the second journey, because of
        // the weapon row.
        return GameSave.IsSecondJourney ? GameSetting.MaxHeroCount : (GameSetting.MaxHeroCount + 1);
    }

    public override TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        GameTableViewCell heroCell;
        // Each prefab is reused through its own reuseIdentifier, and a new instance is made only
        // when no reusable cell is available.
        if (row == 0 && !GameSave.IsSecondJourney)
        {

            heroCell = tableView.GetReusableCell(weaponCell.reuseIdentifier) as GameTableViewCell;

            if (heroCell == null)
            {
                heroCell = GameObject.Instantiate(weaponCell);
            }
        }
        else
        {
            heroCell = tableView.GetReusableCell(tableViewCell.reuseIdentifier) as GameTableViewCell;
            if (heroCell == null)
            {
                heroCell = GameObject.Instantiate(tableViewCell);
            }
        }


        // Setting the row triggers the cell's own refreshes.
        heroCell.SetRowNumber(row);
        return heroCell;
    }
}
