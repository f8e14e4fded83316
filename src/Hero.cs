/*
 * Models a purchasable helper hero: its price per level, its damage at a level, how many upgrades
 * it can afford and its evolution count. It also gives access to its on-screen animation once one
 * is attached. Prices grow by 1.075 per level and include the artifact upgrade cost modifier.
 * Damage uses one of two formulas, chosen by GameSave.IsFirstJourney, and scales with EvolveCount.
 * Activate must be called before members that read HeroAnimation are used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hero : BaseHero
{
    public bool IsAvaliable;
    //Hero's specific info
    public List<int> OwnedSkill = new List<int>();
    public Hero(int id, int level, HeroData data):base(id,level, data)
    {
        // EvolveCount is loaded before UpdateInfo because GetBaseDamage reads it.
        EvolveCount = GameSave.GetHeroEvolveCount(id);
        UpdateInfo();
    }

    public int EvolveCount { get; protected set; }

    public HeroAnimationHandler HeroAnimation { get; private set; }

    /// <summary>
    /// A hero with no attached handler counts as dead.
    /// </summary>
    public bool IsAlive
    {
        get
        {
            if (IsAvaliable)
            {
                return HeroAnimation.IsAlive;
            }
            return false;
        }
    }

    public float DeadTime
    {
        get
        {
            if (HeroAnimation != null && HeroAnimation.DeadTimer.IsCounting)
            {
                return HeroAnimation.DeadTimer.RemainTime;
            }
            return 0;
        }
    }

    public override Vector3 Position
    {
        get {
            if (IsAvaliable)
            {
                return HeroAnimation.AnimationController.transform.position;
            }
            return Vector3.zero;
        }
    }

    public override Transform Body {
        get {
            return HeroAnimation.AnimationController.transform;
            
        }
    }

    public void Activate(HeroAnimationHandler handler)
    {
        HeroAnimation = handler;
        IsAvaliable = true;
        
        // The pelrera effect is attached only once a handler exists, since it is applied to the
        // hero's body.
        if (GameSave.GetPelreRaDamageModifier(Id) > 0)
        {
            AddPelreRaEffect();
        }
    }
    
    public void UniqueSkillAttack()
    {
        if (IsAlive)
        {
            HeroAnimation.UniqueSkill(Id);
        }
    }

    public void SetDamage(double damage, double bossDamage, double increase)
    {
        Damage = damage;
        BossDamage = bossDamage;
        DamageIncrease = increase;
    }

    public override void UpdateInfo()
    {
        BaseUpgradePrice = GetPriceAtLevel(Level + 1);
        BaseDamage = GetBaseDamage(Level);
        NextBaseDamage = GetBaseDamage(Level + 1);
    }

    /// <summary>
    /// Both formulas multiply by EvolveMultiplier^EvolveCount, by 2500 for each evolution after the
    /// first, and by 0.2 for each id above 9, so id 11 gets a factor of 0.04. The first-journey
    /// formula gives 0 at level 0, because 1.075^0 − 1 is 0.
    /// </summary>
    protected override double GetBaseDamage(int level) {
        if (GameSave.IsFirstJourney)
        {
            return Data.InitCost * Math.Pow(0.9718, level) * (Math.Pow(1.075, level) - 1)
              * Math.Pow(GameSetting.EvolveMultiplier, EvolveCount)
              * Math.Pow(2500.0, Math.Max(0, EvolveCount - 1)) * Math.Pow(0.2, Math.Max(0, Id - 9)) * 4;
        }
        else
        {
            if (level == 0)
                return 0;
            double weakPoint = 1.26529459197873;
            // level/10 is integer division, so this factor steps up every 10 levels: level 25
            // gives weakPoint squared.
            double weakPointNum = Math.Pow(weakPoint, level/10);

            return Data.InitCost * weakPointNum * Math.Pow(0.9718, level) * Math.Pow(1.05, level)
              * Math.Pow(GameSetting.EvolveMultiplier, EvolveCount)
              * Math.Pow(2500.0, Math.Max(0, EvolveCount - 1)) * Math.Pow(0.2, Math.Max(0, Id - 9)) * 4;
        }
    }

    /// <summary>
    /// Saves the new count and recomputes price and damage. MaxLevel also rises by
    /// HeroEvolveRequiredLevel, since it derives from EvolveCount.
    /// </summary>
    public virtual void Evolve()
    {
        EvolveCount++;
        GameSave.SetHeroEvolveCount(Id, EvolveCount);
        UpdateInfo();
    }

    /// <summary>
    /// Ten times the price of the highest level allowed before the next evolution.
    /// </summary>
    public double EvolveCost { get { return GetPriceAtLevel(MaxLevel) * 10; } }

    public int MaxLevel
    {
        get { return (EvolveCount + 1) * GameSetting.HeroEvolveRequiredLevel; }
    }

    /// <summary>
    /// duration is taken off the running dead timer, so time spent offline counts toward revival.
    /// </summary>
    public void OfflineRevive(int duration)
    {
        if (IsAvaliable && !IsAlive)
        {
            HeroAnimation.DeadTimer.ReduceCountTime(duration);
        }
    }

    public void Die(float deadTime)
    {
        HeroAnimation.Die(deadTime);
    }

    public override double GetPrice(int amount)
    {
        // for formula to calulate the total price for x amount of upgrades...
        // https://www.wolframalpha.com/input/?i=sum+a+*+1.075%5E(k+%2B+calc+-+1),+k%3D1+to+n
        // BaseUpgradePrice already carries the artifact upgrade cost modifier.
        return BaseUpgradePrice * (1 - Math.Pow(1.075, amount)) / (1 - 1.075);
    }

    public override double GetPriceAtLevel(int targetLevel)
    {
        return Data.InitCost * Math.Pow(1.075, (targetLevel - 1)) * (1 + DataCenter.Instance.ArtifactEffect.UpgradeCostModifier);
    }

    public override int GetUpgradableLevel(double currency)
    {
        if (currency < BaseUpgradePrice)
        {
            return 0;
        }

        // Inverts the price sum above to get the levels affordable, then caps them so the level
        // does not pass MaxLevel.
        return Mathf.Min(MaxLevel - Level, ((int) (Math.Log(1 - currency * (1 - 1.075) / BaseUpgradePrice) / Math.Log(1.075))));
    }
}
