/*
 * Shows a popup with two cross-fading pages: a main page at index 0 with damage and collection
 * text, and a weapon list at index 1 with a grid of weapon icons. InitPopup builds any missing
 * icons, fills the text from the caller's parameters and opens the page that the caller picked.
 * Once the show tween ends, PopupDidShow turns scrolling on and refreshes every icon's lock, frame
 * and level. The initOnWeaponPage flag sets both the back button and BackAction: a popup opened
 * straight onto the weapon list closes on back instead of going back to the main page.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections.Generic;
using CalviNor;
using CalviNor.UIAnimation;

public class WeaponListPopup : HeroPopup
{
    #region Private Variables

    [SerializeField] RectTransform content;
    [SerializeField] ScrollRect scrollView;
    [SerializeField] UITweenFadeCrossAnimation[] pageAnimation;
    [SerializeField] GridLayoutGroup weaponIconGroup;
    [SerializeField] GameObject iconPrefab;
    [SerializeField] GameObject backButton;
    [SerializeField] TextMeshProUGUI damageDescText;
    [SerializeField] TextMeshProUGUI damageModifierText;
    [SerializeField] Text collectionLevelText;
    [SerializeField] GameObject weaponbutton; //Added for MD-26

    public static int SelectedWeaponId = -1;
    /// <summary>
    /// Static, so all instances share it. It is loaded on the first OnEnable, and
    /// GenerateWeaponIcon depends on it being set already.
    /// </summary>
    public static SpriteReference sprites;
    /// <summary>
    /// Weapon ids whose icons already exist. GenerateWeaponIcon runs again from ShowWeaponList, and
    /// this list stops it from making the same icons twice.
    /// </summary>
    protected List<int> iconList = new List<int>();

    bool initOnWeaponPage;

    /// <summary>
    /// Index into pageAnimation of the visible page. It starts at 0, so an initial SwitchPage(0)
    /// runs no fades.
    /// </summary>
    int pageIndex;

    #endregion

    #region MonoBehaviours

    protected override void OnEnable()
    {
        base.OnEnable();
        if (sprites == null)
        {
            sprites = Resources.Load<SpriteReference>("ImageDic/WeaponImages");
        }
    }

    #endregion

    #region Methods

    protected override void InitPopup()
    {
        base.InitPopup();

        GenerateWeaponIcon();

        // This key is read without a ContainsKey check, unlike the optional text keys below, so
        // callers must always pass it as a boxed bool.
        initOnWeaponPage = (bool)parameters["WeaponPage"];

        if (parameters.ContainsKey("DamageDescription"))
        {
            damageDescText.text = parameters["DamageDescription"].ToString();
        }

        if (parameters.ContainsKey("DamageModifier"))
        {
            damageModifierText.text = parameters["DamageModifier"].ToString();
        }

        if (parameters.ContainsKey("CollectionLevel"))
        {
            collectionLevelText.text = parameters["CollectionLevel"].ToString();
        }

        // initOnWeaponPage is set before this call because SwitchPage reads it to decide whether
        // to show the back button.
        if (initOnWeaponPage)
        {
            SwitchPage(1);
        }
        else
        {
            SwitchPage(0);
        }
    }

    /// <summary>
    /// Call when popup tween finish.
    /// </summary>
    public override void PopupDidShow()
    {
        base.PopupDidShow();

        // Enable scrollview once the popup animation tween has finished
        scrollView.enabled = true;

        // This runs after InitPopup, so with a collection level of 0 it replaces any
        // DamageDescription that the caller passed.
        if (GameSave.WeaponCollectionLevel == 0)
        {
            damageDescText.text = Localization.Get("txt_no_weapon_set");
        }
        // Lazy update icons.
        RefreshIcons();

        // Hide Weapon button in Journey 2 //Added MD-26
        if (GameSave.IsSecondJourney)
        {
            weaponbutton.SetActive(false);
        }
        
    }

    public override void Close()
    {
        // Scrolling stays off until the next PopupDidShow, which matches the start-of-tween state.
        scrollView.enabled = false;
        initOnWeaponPage = false;
        base.Close();
    }

    protected void GenerateWeaponIcon()
    {
        // Treats weapon ids as running from 1 to Count: with 3 entries it looks up ids 1, 2 and 3.
        for (int index = 1; index < DataCenter.WeaponDataDic.Count + 1; index++)
        {
            WeaponData wpnData = DataCenter.WeaponDataDic[index];

            // Create weapon icon if not created yet
            if (!iconList.Contains(index))
            {

                GameObject iconObj = Instantiate(iconPrefab, this.transform.position, this.transform.rotation);
                WeaponListIcon weaponIcon = iconObj.GetComponent<WeaponListIcon>();
                // Passing false keeps local transform values, so the grid layout alone places the
                // icon. Scale is then set back to 1.
                iconObj.transform.SetParent(weaponIconGroup.transform, false);
                iconObj.transform.name = "Weapon" + index;
                weaponIcon.Id = index;
                weaponIcon.Type = "weapon";
                iconObj.transform.localScale = new Vector3(1, 1, 1);

                // The sprite name is the handler's WeaponKey prefix joined to the weapon's icon
                // name.
                weaponIcon.SetIconImage(sprites.GetSpriteByName(WeaponListHandler.Instance.WeaponKey + wpnData.Icon));
                weaponIcon.SetLockImage(sprites.GetSpriteByName("icon_hero_lock"));
                weaponIcon.SetLock();
                weaponIcon.SetWeaponFrame();
                weaponIcon.SetLevelText();

                iconList.Add(index);
            }
        }
    }

    private void RefreshIcons()
    {
        // The true argument also picks up icons on inactive objects, so hidden icons are refreshed
        // as well.
        WeaponListIcon[] icons = weaponIconGroup.gameObject.GetComponentsInChildren<WeaponListIcon>(true);
        foreach (WeaponListIcon icon in icons)
        {
            icon.SetLock();
            icon.SetWeaponFrame();
            icon.SetLevelText();
        }
    }

    public void Back()
    {
        Title.text = Localization.Get("txt_master");
        if (Id == -1) Id = 1;
        SwitchPage(0);
    }

    public void ShowWeaponList()
    {
        SwitchPage(1);
        // The page switches first. Generation then adds only ids that are not yet in iconList.
        GenerateWeaponIcon();
        Title.text = Localization.Get("txt_weapon_upgrades");
    }

    private void SwitchPage(int index)
    {
        // Asking for the current page skips the fades, but the back button update and the click
        // sound still run.
        if (index != pageIndex)
        {
            if (!pageAnimation[index].gameObject.activeSelf)
            {
                pageAnimation[index].gameObject.SetActive(true);
            }
            pageAnimation[index].FadeIn();
            pageAnimation[pageIndex].FadeOut();
            pageIndex = index;
        }

        // The back button appears only on the weapon list when it was reached from the main page.
        if (pageIndex == 1 && !initOnWeaponPage)
        {
            backButton.SetActive(true);
        }
        else
        {
            backButton.SetActive(false);
        }

        Singleton<SoundManager>.Instance.Play("UIButtonClick");
    }

    public override void BackAction()
    {
        // Goes back to the main page with the same steps as Back. In every other case, such as a
        // popup opened straight onto the weapon list, it falls through to the base back handling.
        if (pageIndex != 0 && !initOnWeaponPage)
        {
            Title.text = Localization.Get("txt_master");
            if (Id == -1) Id = 1;
            SwitchPage(0);
        }
        else
        {
            base.BackAction();
        }
    }

    #endregion // Methods
}
