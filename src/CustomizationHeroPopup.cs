/*
 * Previews hero costume pieces on a Spine skeleton and applies them to the main hero when the
 * popup closes. Opening refreshes the level and damage text, resets the preview to the saved
 * selection for each customization type, and works out whether the selected weapon is long-range.
 * SetCustomization attaches a piece to the preview, marks the customization as modified only for
 * unlocked items, and may play a preview animation. Close refreshes the main hero only if
 * something was modified, then resets the preview again. While enabled, the popup listens for main
 * hero damage updates to keep its numbers current.
 */
using UnityEngine;
using Spine.Unity;
using CalviNor;
using UnityEngine.UI;
using TMPro;

public class CustomizationHeroPopup : SimplePopup
{
    public static CustomizationHeroPopup Instance;

    [SerializeField]
    protected Text nameText;
    [SerializeField]
    protected Text lvText;
    [SerializeField]
    protected Text dpsText;
    [SerializeField]
    protected TextMeshProUGUI totalModifierText;
    [SerializeField]
    protected SpineCustomizationSetter spineSetter;
    [SerializeField]
    protected RectTransform effectContainer;

    protected bool previewLongDistanceMode = false;
    protected bool isModifiedCustomization = false;

    protected void Awake()
    {
        Instance = this;
    }

    public SpineCustomizationSetter SpineSetter
    {
        get { return spineSetter; }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Subscribed here and removed in OnDisable, so a disabled popup does not refresh its text
        // on damage updates.
        DataCenter.OnMainHeroDPSUpdated += OnMainHeroDPSUpdated;
    }

    void OnMainHeroDPSUpdated (double n)
    {
        UpdateInfo();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        DataCenter.OnMainHeroDPSUpdated -= OnMainHeroDPSUpdated;
    }

    protected override void InitPopup()
    {
        base.InitPopup();
        UpdateInfo();
        ResetPreviewCustomizationToSelected();
        DataCenter.Instance.Heman.MainHeroAnimation.RefreshCustomization();
    }

    public void ResetPreviewCustomizationToSelected()
    {
        // The type keys come from the entry at key 0 of the helper dictionary, and the saved
        // selection for each of those types is attached to the preview.
        foreach (string customizationType in DataCenter.CustomizationContentHelperDic[0].Keys)
        {
            SpineSetter.SetAttachment(GameSave.GetSelectedCustomization(customizationType));
        }

        string weaponKey = GameSave.GetSelectedCustomization("weapon");
        if (!string.IsNullOrEmpty(weaponKey))
        {
            CustomizationContentData data;
            if (DataCenter.CustomizationContentDic.TryGetValue(weaponKey, out data))
            {
                // Recomputed from the saved weapon here. SetCustomization only switches this flag
                // on, so it returns to the saved weapon's value on the next reset.
                previewLongDistanceMode = data.WeaponSystem == "long";
                if (data.Catergory == "weapon" && data.WeaponSystem == "long")
                {
                    previewLongDistanceMode = true;
                }
            }
            else
            {
                Debug.Log(GameSave.GetSelectedCustomization("weapon") + " not found!");
            }
        }
    }

    public void SetCustomization(CustomizationContentData data, bool isLockedItem)
    {
        if (!isLockedItem)
        {
            isModifiedCustomization = true;
        }

        if (data.Catergory == "weapon" && data.WeaponSystem == "long")
        {
            previewLongDistanceMode = true;
        }

        // This weapon, once owned, brings effect fx_07 into the save; a locked one is only previewed.
        if (data.Mark == "winter_1_weapon")
        {
            SpineSetter.SetAttachment(data.Mark);
            if (!isLockedItem)
            {
                GameSave.SetSelectedCustomization("effect", "fx_07");
            }
            Debug.Log("SELECTED EFFECT: " + GameSave.GetSelectedCustomization("effect"));
        }
        else if (data.Catergory == "weapon" && data.Mark != "winter_1_weapon" && GameSave.GetSelectedCustomization("effect") == "fx_07")
        {
            // Another weapon while fx_07 is the saved effect makes the preview show
            // "original_effect", but the saved effect is not changed here.
            SpineSetter.SetAttachment(data.Mark);
            SpineSetter.SetAttachment("original_effect");
            Debug.Log("Setting fx01");
        }
        else
        {
            SpineSetter.SetAttachment(data.Mark);
        }


        ChangeEffect();

        if (!isLockedItem)
        {
            SFXController.Instance.CustomizationSFX(data.Catergory);
        }
        else
        {
            SoundManager.Instance.Play("UIButtonClick");
        }
        
        // A value of "na" means no preview animation. Otherwise the named animation plays once on
        // track 0 and idle is queued to loop after it. In long-range mode both names get a "gun_"
        // prefix, so "wave" becomes "gun_wave" followed by "gun_idle".
        if (data.SetAnimationInPreview != "na")
        {
            SkeletonAnimation sa = SpineSetter.Skeleton as SkeletonAnimation;
            if (sa != null)
            {
                string setAnimationName = data.SetAnimationInPreview;
                string addAnimationName = "idle";
                if (previewLongDistanceMode)
                {
                    setAnimationName = "gun_" + setAnimationName;
                    addAnimationName = "gun_" + addAnimationName;
                }
                sa.state.SetAnimation(0, setAnimationName, false);
                sa.state.AddAnimation(0, addAnimationName, true, 0f);
            }
        }
    }

    public override void Close()
    {
        base.Close();
        // The main hero's animation is refreshed before the preview is reset to the saved
        // selections for the next opening.
        ApplyCustomization();
        ResetPreviewCustomizationToSelected();
    }

    public virtual void ApplyCustomization()
    {
        if (isModifiedCustomization)
        {
            DataCenter.Instance.Heman.MainHeroAnimation.RefreshCustomization();
            isModifiedCustomization = false;
        }
    }

    public virtual void UpdateInfo()
    {
        lvText.text = DataCenter.Instance.Heman.Level.ToString();
        dpsText.text = DataCenter.Instance.Heman.Damage.ToDecimalDisplay();
    }

    public void ChangeEffect()
    {
        // Spawns the costume-change effect inside effectContainer on each call, including previews
        // of locked items.
        GameObject effect = ReuseableObjectManager.Instantiate("Prefab/Effect/costume_up", effectContainer);
        effect.SetActive(true);
    }
}
