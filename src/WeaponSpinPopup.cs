/*
 * Runs the weapon draw animation and result flow on top of SpinPopup. StartSpin is ignored while a
 * spin is playing. It draws the weapons, starts the spin animation, starts two timers and hides
 * the back button and description. The timers show the lighting and then the drawn results through
 * the result handler. Spine animation ends chain spin_1 into weapon_spin_2 and then into a looping
 * weapon_idle. The result handler's show and close events reset the idle pose and later unlock the
 * next spin.
 */
using Spine.Unity;
using CalviNor;
using System.Collections.Generic;
using UnityEngine;

public class WeaponSpinPopup : SpinPopup
{
    private const string weaponKey = "weapon_";

    [SerializeField]
    private GameObject weaponPrefab;

    private SpriteReference sprites;

    private List<WeaponData> weaponSpinResults = new List<WeaponData>();

    protected override void OnEnable()
    {
        base.OnEnable();
        if (sprites == null)
        {
            sprites = Resources.Load<SpriteReference>("ImageDic/WeaponImages");
        }

        // The handlers are subscribed to static events only while the popup is enabled, and
        // OnDisable removes them.
        WeaponSpinResultHandler.OnShowResultPopup += OnShowResultPopup;
        WeaponSpinResultHandler.OnCloseResultPopup += OnCloseResultPopup;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        WeaponSpinResultHandler.OnShowResultPopup -= OnShowResultPopup;
        WeaponSpinResultHandler.OnCloseResultPopup -= OnCloseResultPopup;
    }

    protected override void InitPopup()
    {
        base.InitPopup();
        SetAnimation(SpinOrkoAnimation.idle, true);
        // Resets bones and slots to the setup pose, so the popup starts at the setup pose before
        // idle plays.
        spinOrkoAnimator.Skeleton.SetBonesToSetupPose();
        spinOrkoAnimator.Skeleton.SetToSetupPose();
    }

    public override void PopupDidShow()
    {
        base.PopupDidShow();
        description.GetComponent<TMPro.TextMeshProUGUI>().text = Localization.Get("txt_spin_weapon");
    }

    public override void StartSpin()
    {
        if (!isPlaying)
        {
            isPlaying = true;

            Singleton<SoundManager>.Instance.Play("ArtifactDraw");

            // The results are drawn when the spin starts and held until the result timer hands
            // them to the result handler.
            weaponSpinResults = WeaponListHandler.Instance.DrawWeapon();
            SetAnimation(SpinOrkoAnimation.spin_1, false);

            spinResultTimer.Reset();
            spinResultTimer.StartTimer();
            lightingTimer.Reset();
            lightingTimer.StartTimer();

            backButton.SetActive(false);
            description.SetActive(false);
        }
    }

    protected override void ShowLighting(int timerId)
    {
        WeaponSpinResultHandler.Instance.ShowLighting();
    }

    protected override void ShowResult(int timerId)
    {
        WeaponSpinResultHandler.Instance.ShowResult(weaponSpinResults);
    }

    /// <summary>
    /// The empty default delegate lets the event be raised without a null check, even when nothing
    /// subscribes.
    /// </summary>
    public static event MethodVoid OnSetInitAnimComplete = delegate { };
    public void OnShowResultPopup()
    {
        OnSetInitAnimComplete();

        SetAnimation(SpinOrkoAnimation.idle, true);
    }

    public void OnCloseResultPopup()
    {
        backButton.SetActive(true);
        description.SetActive(true);
        // isPlaying is cleared only here, so StartSpin stays blocked until the result popup
        // closes.
        isPlaying = false;
    }

    protected override void AnimationEnd(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        // The switch treats the finished track index as the animation type that played on it. Ends
        // of weapon_idle and of any other type are ignored.
        SpinOrkoAnimation type = (SpinOrkoAnimation)trackIndex;
        switch (type)
        {
            case SpinOrkoAnimation.weapon_idle:
                break;

            case SpinOrkoAnimation.spin_1:
                SetAnimation(SpinOrkoAnimation.weapon_spin_2, false);
                break;

            case SpinOrkoAnimation.weapon_spin_2:
                SetAnimation(SpinOrkoAnimation.weapon_idle, true);
                break;
        }
    }

}
