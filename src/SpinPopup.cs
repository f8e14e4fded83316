using CalviNor;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The artifact draw, and the base of the weapon draw. StartSpin buys an artifact and plays Orko's
/// spin; lightingTimer then brings the result's lighting and spinResultTimer the result, through
/// SpinResultHandler. Once the result is confirmed the popup can draw again. Each animation plays on
/// the track of its SpinOrkoAnimation value, so AnimationEnd reads the track as the animation.
/// </summary>
public class SpinPopup : SimplePopup
{
    [SerializeField]
    protected GameObject backButton;
    [SerializeField]
    protected GameObject description;
    [SerializeField]
    protected SkeletonGraphic spinOrkoAnimator;
    [SerializeField]
    protected float lightingTime = 1.5f;
    [SerializeField]
    protected float spinResultTime = 2f;

    protected Timer lightingTimer;
    protected Timer spinResultTimer;
    protected bool isPlaying;

    private ArtifactData artifact;

    protected virtual void Awake()
    {
        lightingTimer = new Timer(lightingTime);
        lightingTimer.OnTimeIsUp += ShowLighting;
        spinResultTimer = new Timer(spinResultTime);
        spinResultTimer.OnTimeIsUp += ShowResult;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        spinOrkoAnimator.AnimationState.Complete += AnimationEnd;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        spinOrkoAnimator.AnimationState.Complete -= AnimationEnd;
        lightingTimer.StopTimer();
        spinResultTimer.StopTimer();
    }

    protected override void InitPopup()
    {
        base.InitPopup();
        SetAnimation(SpinOrkoAnimation.idle, true);
    }

    public virtual void StartSpin()
    {
        if (!isPlaying)
        {
            artifact = SceneInstance<ActionController>.Instance.PurchaseArtifact();
            if (artifact != null)
            {
                isPlaying = true;
                Singleton<SoundManager>.Instance.Play("ArtifactDraw");
                SetAnimation(SpinOrkoAnimation.spin_1, false);

                spinResultTimer.Reset();
                spinResultTimer.StartTimer();
                lightingTimer.Reset();
                lightingTimer.StartTimer();

                backButton.SetActive(false);
                description.SetActive(false);
                SceneInstance<SpinResultHandler>.Instance.OnSpinEnd += OnSpinEnd;
            }
        }
    }

    protected virtual void ShowLighting(int timerId)
    {
        SceneInstance<SpinResultHandler>.Instance.ShowSpotLight();
        SceneInstance<SpinResultHandler>.Instance.ShowLighting(artifact);
    }

    protected virtual void ShowResult(int timerId)
    {
        SceneInstance<SpinResultHandler>.Instance.ShowResult(artifact);
    }

    protected virtual void AnimationEnd(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if ((SpinOrkoAnimation)trackIndex == SpinOrkoAnimation.spin_1)
        {
            SetAnimation(SpinOrkoAnimation.idle, true);
        }
    }

    protected void SetAnimation(SpinOrkoAnimation animation, bool loop)
    {
        spinOrkoAnimator.AnimationState.SetAnimation((int)animation, animation.ToString(), loop);
    }

    /// <summary>
    /// The result was confirmed.
    /// </summary>
    private void OnSpinEnd()
    {
        SceneInstance<SpinResultHandler>.Instance.OnSpinEnd -= OnSpinEnd;
        SceneInstance<SpinResultHandler>.Instance.Close();
        backButton.SetActive(true);
        description.SetActive(true);
        isPlaying = false;
    }
}
