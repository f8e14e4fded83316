/*
 * Links each menu button to a menu panel by index, so menuButtons, menuAnimations and
 * buttonStyleSetters must follow the order of the MenuContent values. A switch fades out the
 * current panel, fades in the chosen one and marks its button active. HideMenu puts the state back
 * to Hiden. SwitchActiveSkillMenu toggles between hidden and the last menu shown. OnMenuSwitched
 * listeners get the current menu after each switch, and also after a repeated request for the same
 * menu.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using CalviNor.UIAnimation;

[System.Serializable]
public class MenuEvent : UnityEvent<MenuContent>
{
}

/// <summary>
/// Manage all menu buttons and their callback.
/// </summary>
public class MenuController : MonoBehaviour
{
    [SerializeField] private Button[] menuButtons;
    [SerializeField] private UITweenFadeCrossAnimation[] menuAnimations;
    [SerializeField] private ButtonStyleSetter[] buttonStyleSetters;
    [SerializeField] private MenuContent defaultMenu = MenuContent.Skill;
    [SerializeField] private MenuEvent OnMenuSwitched;
    [SerializeField] private MenuSwitcher menuSwitcher;

    /// <summary>
    /// Starting as Hiden makes the first switch in Start pass the change check, so the default menu
    /// is shown.
    /// </summary>
    private MenuContent currentMenu = MenuContent.Hiden;

    /// <summary>
    /// HideMenu does not clear this, which lets SwitchActiveSkillMenu reopen the last menu.
    /// </summary>
    private MenuContent previousMenu;

    public MenuContent CurrentMenu => this.currentMenu;

    public Button[] MenuButtons => this.menuButtons;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one stored.
    /// </summary>
    public static MenuController Instance;

    void Awake()
    {
        Instance = this;
    }

    #region MonoBehaviour

    private void Start()
    {
        for (int i = 0; i < this.menuButtons.Length; i++)
        {
            // Copies the index because all the lambdas would otherwise share the single loop
            // variable and see its final value.
            var index = i;
            this.menuButtons[i].onClick.AddListener(() => SwitchMenu(index));
        }

        var initIndex = (int) this.defaultMenu;
        // Only the default panel is active before the first switch runs.
        for (int i = 0; i < menuAnimations.Length; i++)
        {
            menuAnimations[i].gameObject.SetActive(i == initIndex);
        }
        SwitchMenu(this.defaultMenu);
    }

    #endregion

    public virtual void SwitchMenu(int menuIndex)
    {
        SwitchMenu((MenuContent) menuIndex);
        Singleton<SoundManager>.Instance.Play("MenuButtonClick");
    }

    public virtual void SwitchMenu(MenuContent menuName)
    {
        // Asking for the menu already shown skips the animations, but the event below still fires.
        if (menuName != this.currentMenu)
        {
            HideMenu();
            int index = (int) menuName;
            if (!menuAnimations[index].gameObject.activeSelf)
            {
                menuAnimations[index].gameObject.SetActive(true);
            }

            this.menuAnimations[index].FadeIn();
            this.buttonStyleSetters[index].SetStatus(ButtonStatus.Active);
            this.currentMenu = menuName;
            this.previousMenu = menuName;
        }

        this.OnMenuSwitched?.Invoke(currentMenu);

    }

    public virtual void SwitchToShopEffect()
    {
        menuSwitcher.Switch(0);
    }

    public virtual void HideMenu()
    {
        if (this.currentMenu != MenuContent.Hiden)
        {
            this.menuAnimations[(int) this.currentMenu].FadeOut();
            this.buttonStyleSetters[(int) this.currentMenu].SetStatus(ButtonStatus.Normal);
            this.currentMenu = MenuContent.Hiden;
        }
    }

    /// <summary>
    /// Toggles the menus: from hidden it reopens previousMenu, otherwise it hides the open one.
    /// </summary>
    public virtual void SwitchActiveSkillMenu()
    {
        if (this.currentMenu == MenuContent.Hiden)
        {
            this.SwitchMenu(previousMenu);
        }
        else
        {
            this.HideMenu();
        }
        
        this.OnMenuSwitched?.Invoke(currentMenu);
    }
}
