/*
 * Drives a monster's Spine animations as a small state machine keyed by currentStatus. The
 * animation state's Complete event moves each clip to the next one. Attacks on the monster are
 * refused until its born clip has finished and again once it starts dying.
 */
using UnityEngine;
using Spine.Unity;

public class EnemyAnimationHandler : MonoBehaviour {
    protected SkeletonAnimation animationController;
    protected EnemyAnimations currentStatus;

    private bool isAllowAttack = true;

    public SkeletonAnimation AnimationController { get { return this.animationController; } }

    public void SetHandler(SkeletonAnimation animation) {
        isAllowAttack = false;
        animationController = animation;
        // Attacks stay blocked until the born clip completes and AnimationCompleted reopens them.
        animationController.state.Complete += AnimationCompleted;
        SetAnimation(EnemyAnimations.born);
    }

    public bool IsAllowAttack { get { return isAllowAttack; } }

    public void Hurt(AttackType type) {
        if(type != AttackType.Heroes && isAllowAttack) {
            if(currentStatus == EnemyAnimations.hurt) {
                // A hit during a hurt clip restarts it at double speed; the speed goes back to 1
                // when the hurt clip completes.
                animationController.timeScale = 2;
            }
            SetAnimation(EnemyAnimations.hurt);
        }
    }

    public void Die() {
        this.isAllowAttack = false;
        SetAnimation(EnemyAnimations.die);
        SceneInstance<SmokeHandler>.Instance.Play();
    }

    /// <summary>
    /// Born enables attacks, tells ActionController the monster is ready and loops idle; hurt
    /// returns to looping idle; die destroys the object; idle does nothing.
    /// </summary>
    protected void AnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount) {
        switch(currentStatus) {
            case EnemyAnimations.idle:
                break;
            case EnemyAnimations.hurt:
                animationController.timeScale = 1;
                SetAnimation(EnemyAnimations.idle, true);
                break;
            case EnemyAnimations.die:
                Destroy(gameObject);
                break;
            case EnemyAnimations.born:
                isAllowAttack = true;
                SceneInstance<ActionController>.Instance.MonsterReadyForFight();
                SetAnimation(EnemyAnimations.idle, true);
                break;
        }
    }

    protected void SetAnimation(EnemyAnimations animation, bool isLoop = false) {
        currentStatus = animation;
        animationController.state.SetAnimation(0, animation.ToString(), isLoop);
    }

    public void DestroyObject() {
        Destroy(gameObject);
    }
}
