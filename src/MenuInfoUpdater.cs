/*
 * Keeps the top status line up to date, showing tap damage and the main currency with an icon. It
 * also swaps between the base menu and the control buttons when a menu switch reports the
 * MenuContent. While the base menu is showing, it listens to the damage and currency events and
 * refreshes on each one. When a menu opens, it drops those listeners.
 */
using CalviNor.UIAnimation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI for status text etc.. on top of the screen.
/// </summary>
public class MenuInfoUpdater : MonoBehaviour
{
    [SerializeField] private Text battleInfoText;
    [SerializeField] private Text currencyInfoText;
    [SerializeField] private Image currencyIcon;
    [SerializeField] private UITweenFadeCrossAnimation baseMenu;
    [SerializeField] private UITweenFadeCrossAnimation[] controlButtons;
    [SerializeField] private Sprite[] currencyIcons;

    public static MenuInfoUpdater Instance;
    /// <summary>
    /// The icon changes only when the type differs from this field. A first call with the enum's
    /// default value therefore leaves the icon as it was set in the scene.
    /// </summary>
    private Currency currentCurrency;

    void Awake()
    {
        Instance = this;
    }

    public void UpdateMainMenuInfo(string battleInfo, string currencyInfo, Currency type)
    {
        this.battleInfoText.text = battleInfo;
        this.currencyInfoText.text = currencyInfo;
        if (this.currentCurrency != type)
        {
            this.currentCurrency = type;
            // currencyIcons is indexed by the Currency value.
            this.currencyIcon.sprite = this.currencyIcons[(int) type];
            this.currencyIcon.SetNativeSize();
        }
    }

    public void OnMenuSwitched(MenuContent menu)
    {
        if (menu == MenuContent.Hiden)
        {
            baseMenu.FadeIn();
            // Calls the Unity handlers directly: showing the base menu refreshes the text and
            // subscribes, and hiding it unsubscribes.
            OnEnable();
            for (int i = 0; i < controlButtons.Length; i++)
            {
                controlButtons[i].FadeOut();
            }
        }
        else
        {
            baseMenu.FadeOut();
            OnDisable();
            for (int i = 0; i < controlButtons.Length; i++)
            {
                controlButtons[i].FadeIn();
            }
        }
    }
    

    /// <summary>
    /// The double argument is ignored. It only lets the method subscribe to both events.
    /// </summary>
    protected void UpdateMainMenuInfo(double data)
    {
        UpdateMainMenuInfo("Tap Damage " + DataCenter.Instance.Heman.Damage.ToDecimalDisplay(), DataCenter.Instance.MainCurrency.ToDecimalDisplay(), Currency.Coin);
    }

    private void OnEnable()
    {
        UpdateMainMenuInfo(0);
        DataCenter.OnMainHeroDPSUpdated += UpdateMainMenuInfo;
        ActionController.OnMainCurrencyIncreased += UpdateMainMenuInfo;
    }

    private void OnDisable()
    {
        DataCenter.OnMainHeroDPSUpdated -= UpdateMainMenuInfo;
        ActionController.OnMainCurrencyIncreased -= UpdateMainMenuInfo;
    }
}
