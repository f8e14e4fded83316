/*
 * Runs an action on a fixed period while active. SetAlive subscribes Update to the in-game timer
 * tick, and SetDie removes it. The isActivated flag keeps the handler from subscribing twice. Each
 * tick lowers countDown. When it reaches zero, ExecuteAnimation runs with nextStep, which by
 * default resets the countdown to attackFrequency and calls the overridable Attack.
 */
using CalviNor;

public class AutoAnimationHandler {
    protected bool isActivated = false;
    protected int id;
    protected float attackFrequency;
    protected float countDown;
    protected HeroAnimation nextStep;

    public AutoAnimationHandler(int id, float attackFrequency) {
        this.id = id;
        this.attackFrequency = attackFrequency;
    }

    public virtual void SetAlive() {
        if(!isActivated) {
            isActivated = true;
            InGameTimer.OnCounterUpdate += Update;
        }
    }

    public virtual void SetDie() {
        if(isActivated) {
            InGameTimer.OnCounterUpdate -= Update;
            isActivated = false;
        }
    }

    protected virtual void Attack() {
        
    }

    protected virtual void ExecuteAnimation(HeroAnimation animation) {
        countDown = attackFrequency;
        Attack();
    }

    protected virtual void Update(float deltaTime) {
        if(isActivated) {
            countDown -= deltaTime;
            if(countDown <= 0) {
                ExecuteAnimation(nextStep);
            }
        }
    }
}
