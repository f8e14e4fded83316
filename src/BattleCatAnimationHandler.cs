/*
 * Moves a Spine-animated helper in from beyond the right screen edge and has it attack on a fixed
 * period while active. SetAlive subscribes to the timer through the base class, plays the forward
 * clip and starts a timed slide into place. Each Attack step then queues the next one a period
 * later and calls ShadowCloneAttack. SetDie unsubscribes, plays the backward clip and slides the
 * transform back to its off-screen point.
 */
using UnityEngine;
using Spine.Unity;
using CalviNor;

/// <summary>
/// The properties of time to walk in & walk out
/// </summary>
public struct FadeCrossStep {
    /// <summary>
    /// Total length of the step's timer in seconds; for the walk-in it also sets the wait before
    /// the first attack.
    /// </summary>
    public float Duration { get; private set; }
    /// <summary>
    /// Seconds into the step timer before the slide begins.
    /// </summary>
    public float DelayTime { get; private set; }
    /// <summary>
    /// Seconds into the step timer when the slide reaches its end point. If equal to DelayTime, the
    /// transform jumps to the end. If earlier, Vector3.Lerp clamps to the start, so it never moves.
    /// </summary>
    public float EndTime { get; private set; }

    public FadeCrossStep(float duration, float delayTime, float endTime) {
        Duration = duration;
        DelayTime = delayTime;
        EndTime = endTime;
    }
}

public class BattleCatAnimationHandler : AutoAnimationHandler {
    /// <summary>
    /// World units past the right-center screen coordinate where the helper waits off screen.
    /// </summary>
    protected const float outDistance = 2.5f;
    protected enum AnimationsName {
        backward,
        forward,
        attack,
        attack2
    }

    protected FadeCrossStep comeStep;
    protected FadeCrossStep leaveStep;
    protected float attackDuration;
    protected float attack2Duration;
    protected float skillDuration;

    protected Transform animationTransform;
    protected SkeletonAnimation animationController;
    protected readonly Vector3 position = new Vector3(0.73f, -0.16f, 0f);
    protected Vector3 fadeInPosition;

    int attackCount = 0;
    protected float multiplier = 1f;
    protected float animationTimeScale = 1f;

    /// <summary>
    /// attackCount cycles 0 to 5, and the looping attack clip is restarted only at 0, so one
    /// restart covers six attack calls.
    /// </summary>
    protected int childAttackInAnimation = 6;
    private Vector3 moveFrom, moveTo;
    private float movingFromTime, stopAtTime, progress;

    /// <summary>
    /// Places the transform off screen at construction: the right edge plus outDistance, at the
    /// rest height, which is where the first FadeIn starts.
    /// </summary>
    public BattleCatAnimationHandler(int id, float attackDuration, float attack2Duration, FadeCrossStep comeStep, FadeCrossStep leaveStep, SkeletonAnimation controller) : base(id, attackDuration) {
        this.attackDuration = attackDuration;
        this.attack2Duration = attack2Duration;
        this.comeStep = comeStep;
        this.leaveStep = leaveStep;
        animationController = controller;
        animationTransform = controller.transform;

        var fadePosition = SceneInstance<InGameCoordinate>.Instance.GetCoordinate(Horizontal.Right, Vertical.Center);
        fadeInPosition = new Vector3(fadePosition.x + outDistance, position.y);
        animationTransform.localPosition = fadeInPosition;
    }

    public void StartEffect(float skillDuration) {
        this.skillDuration = skillDuration;
        attackCount = 0;
        SetAlive();
    }

    /// <summary>
    /// Clamps the period to at least 0.1 s and raises the damage multiplier to make up for it. A
    /// frequency of 0.05 gives attackFrequency 0.1 and multiplier 2: half as many hits, each
    /// counting double. At 0.1 or above, the multiplier is 1.
    /// </summary>
    public void SetAlive(float frequency) {
        attackFrequency = Mathf.Max(0.1f, frequency);
        multiplier = attackFrequency / frequency;
        SetAlive();
    }

    public override void SetAlive() {
        base.SetAlive();
        // The Idle step sets countDown to the walk-in duration, so the first attack fires only
        // after the helper has arrived.
        ExecuteAnimation(HeroAnimation.Idle);
        FadeIn();
    }

    public override void SetDie() {
        base.SetDie();
        // Dead only plays the backward clip; nothing more is queued, because base.SetDie already
        // removed the timer subscription.
        ExecuteAnimation(HeroAnimation.Dead);
        FadeOut();
    }

    protected override void Attack() {
        SceneInstance<ActionController>.Instance.ShadowCloneAttack(multiplier);
    }

    protected override void ExecuteAnimation(HeroAnimation animation) {
        switch(animation) {
            case HeroAnimation.Idle:
                animationController.timeScale = 1f;
                SetAnimation(AnimationsName.forward, false);
                countDown = comeStep.Duration;
                nextStep = HeroAnimation.Attack;
                break;
            case HeroAnimation.Attack:
                // Speeds the clip so one attack animation fits one period: attackDuration 0.6 with
                // attackFrequency 0.3 gives time scale 2.
                animationController.timeScale = attackDuration / attackFrequency;
                if(attackCount == 0) {
                    SetAnimation(AnimationsName.attack, true);
                }
                // Adds the period instead of setting it, so time overshot on this tick carries
                // over: a countDown of -0.02 with period 0.3 becomes 0.28.
                countDown += attackFrequency;
                nextStep = HeroAnimation.Attack;
                Attack();
                attackCount = (attackCount + 1) % childAttackInAnimation;
                break;
            case HeroAnimation.Dead:
                animationController.timeScale = 1f;
                SetAnimation(AnimationsName.backward, false);
                break;
            default:
                break;
        }
    }

    protected virtual void SetAnimation(AnimationsName animationName, bool isLoop = false) {
        // Plays on track 0, replacing what that track was playing; the enum member's name has to
        // match a clip name in the skeleton.
        animationController.state.SetAnimation(0, animationName.ToString(), isLoop);
    }

    protected virtual void FadeIn() {
        moveFrom = fadeInPosition;
        moveTo = position;
        movingFromTime = comeStep.DelayTime;
        stopAtTime = comeStep.EndTime;
        Timer t = new Timer(comeStep.Duration);
        t.OnCounting += Moving;
        t.StartTimer();
    }

    protected virtual void FadeOut() {
        moveFrom = animationTransform.localPosition;
        moveTo = fadeInPosition;
        movingFromTime = leaveStep.DelayTime;
        stopAtTime = leaveStep.EndTime;
        Timer t = new Timer(leaveStep.Duration);
        t.OnCounting += Moving;
        t.StartTimer();
    }

    /// <summary>
    /// Called on each tick of the step timer with the time left and the total. With DelayTime 0.2,
    /// EndTime 0.7 and 0.45 s elapsed, progress is (0.45 - 0.2) / 0.5 = 0.5, halfway along.
    /// </summary>
    protected virtual void Moving(float remainTime, float totalTime) {
        var executedTime = totalTime - remainTime;
        // Moves only inside the window between DelayTime and EndTime of the step; before it the
        // position holds, and a tick past EndTime puts it at the end.
        if(executedTime > movingFromTime) {
            progress = Mathf.Min(1f, (executedTime - movingFromTime) / (stopAtTime - movingFromTime));
            animationTransform.localPosition = Vector3.Lerp(moveFrom, moveTo, progress);
        }
    }
}
