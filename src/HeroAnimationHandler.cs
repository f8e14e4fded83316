using System.Collections.Generic;
using CalviNor;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// A hired hero's fight on the shared game timer. After AttackPeroidOffset it attacks every
/// AttackFrequency seconds, cycling through its AnimationCount attacks; each hit lands
/// AttackHitTime into the swing, at once or when its ranged effect arrives, and deals that many
/// seconds of the hero's damage. A dead hero stops until DeadTimer runs out or it is revived.
/// </summary>
public class HeroAnimationHandler : AutoAnimationHandler
{
    private const string EffectPath = "Prefab/Effect/PassiveSkills/";

    public static bool UniqueSkillExecuting { get; private set; }

    private readonly HeroData data;
    private readonly SkeletonAnimation animationController;
    private readonly Dictionary<int, LongDistanceEffect> longDistanceAttacks = new Dictionary<int, LongDistanceEffect>();
    private int attackIndex;
    private bool isHitPending;

    public HeroAnimationHandler(HeroData data, SkeletonAnimation animationController) : base(data.Id, data.AttackFrequency[0])
    {
        this.data = data;
        this.animationController = animationController;
        DeadTimer = new Timer(data.Id, 0);
        DeadTimer.OnTimeIsUp += OnDeadTimeIsUp;
    }

    public Timer DeadTimer { get; private set; }

    public SkeletonAnimation AnimationController
    {
        get { return animationController; }
    }

    public bool IsAlive
    {
        get { return isActivated; }
    }

    /// <summary>
    /// Starts fighting, or stays dead for the rest of a death saved with the game.
    /// </summary>
    public void Activate()
    {
        float deadTime = GameSave.GetHeroDeadTime(id);
        if (deadTime > 0)
        {
            Die(deadTime);
        }
        else
        {
            SetAlive();
        }
    }

    public void AddLongDistanceAttack(int index, Transform emitPoint, GameObject pathEffect, GameObject explosionEffect, float duration)
    {
        longDistanceAttacks[index] = new LongDistanceEffect(index, emitPoint, pathEffect, explosionEffect, duration, Hit);
    }

    public override void SetAlive()
    {
        base.SetAlive();
        ExecuteAnimation(HeroAnimation.Idle);
    }

    public void Die(float deadTime)
    {
        SetDie();
        ExecuteAnimation(HeroAnimation.Dead);
        DeadTimer.Reset(deadTime);
        DeadTimer.StartTimer();
    }

    public void Revive()
    {
        DeadTimer.StopTimer();
        SetAlive();
        SceneInstance<ActionController>.Instance.HeroRevived(id);
    }

    private void OnDeadTimeIsUp(int timerId)
    {
        Revive();
    }

    /// <summary>
    /// The unique skill's effect plays on the hero; HitTime later its hit shows on the enemy and
    /// strikes, and HitDuration after that another hero's unique skill may start.
    /// </summary>
    public void UniqueSkill(int heroId)
    {
        UniqueSkillExecuting = true;
        ShowEffect(data.UniqueSkillPrefab, animationController.transform.position, data.HitTime);

        Timer hitTimer = new Timer(heroId, data.HitTime);
        hitTimer.OnTimeIsUp += UniqueSkillHit;
        hitTimer.StartTimer();
    }

    private void UniqueSkillHit(int heroId)
    {
        ShowEffect(data.HitPrefab, GameController.GetEnemyPosition(), data.HitDuration);
        SceneInstance<ActionController>.Instance.HeroUniqueAttack(heroId);

        Timer endTimer = new Timer(heroId, data.HitDuration);
        endTimer.OnTimeIsUp += UniqueSkillEnd;
        endTimer.StartTimer();
    }

    private void UniqueSkillEnd(int heroId)
    {
        UniqueSkillExecuting = false;
    }

    private void ShowEffect(string effectName, Vector3 position, float time)
    {
        GameObject effect = ReuseableObjectManager.Instantiate(EffectPath + effectName, position, Quaternion.identity);
        AutoDeactivater deactivater = effect.GetComponent<AutoDeactivater>();
        if (deactivater == null)
        {
            deactivater = effect.AddComponent<AutoDeactivater>();
        }
        deactivater.Set(null, time);
        deactivater.Play();
    }

    protected override void ExecuteAnimation(HeroAnimation animation)
    {
        switch (animation)
        {
            case HeroAnimation.Idle:
                SetAnimation(HeroAnimation.Idle, true);
                isHitPending = false;
                countDown = data.AttackPeroidOffset;
                nextStep = HeroAnimation.Attack;
                break;
            case HeroAnimation.Attack:
                // Each attack takes two steps: the swing starts, then its hit lands. Adding to the
                // countdown keeps the rhythm when a tick comes late.
                if (!isHitPending)
                {
                    SetAnimation(HeroAnimation.Attack, false);
                    animationController.state.AddAnimation(0, HeroAnimation.Idle.ToString().ToLower(), true, data.AttackDuration[attackIndex]);
                    countDown += data.AttackHitTime[attackIndex];
                    isHitPending = true;
                }
                else
                {
                    int index = attackIndex;
                    countDown += data.AttackFrequency[index] - data.AttackHitTime[index];
                    attackIndex = (attackIndex + 1) % data.AnimationCount;
                    isHitPending = false;

                    LongDistanceEffect effect;
                    if (longDistanceAttacks.TryGetValue(index, out effect))
                    {
                        effect.Attack();
                    }
                    else
                    {
                        Hit(index);
                    }
                }
                break;
            case HeroAnimation.Dead:
                SetAnimation(HeroAnimation.Dead, false);
                break;
        }
    }

    private void Hit(int index)
    {
        SceneInstance<ActionController>.Instance.HeroAttack(id, data.AttackFrequency[index]);
    }

    /// <summary>
    /// The skeleton's animations are named after HeroAnimation in lower case.
    /// </summary>
    private void SetAnimation(HeroAnimation animation, bool isLoop)
    {
        animationController.state.SetAnimation(0, animation.ToString().ToLower(), isLoop);
    }
}
