/*
 * Models the player's main hero, which deals tap and weak-point damage and has its own price and
 * damage curves. Unlike Hero, its price for several levels comes from a closed-form expression, so
 * GetUpgradableLevel finds the affordable count by bisection. SetAnimationHandler must run before
 * Position or Body is read.
 */
using UnityEngine;
using System;

public class MainHero : BaseHero
{
    public MainHero(int id, int level, HeroData data) : base(id, level, data)
    {
        UpdateInfo();
    }

    public double WeakPointDamage { get; set; }

    public MainHeroAnimationHandler MainHeroAnimation { get; private set; }

    public Transform HeroTransform { get; private set; }

    public override Vector3 Position {
        get 
        {
            return MainHeroAnimation.AnimationController.transform.position;
        }
    }

    public override Transform Body { get { return HeroTransform; } }

    public void SetAnimationHandler(MainHeroAnimationHandler handler)
    {
        MainHeroAnimation = handler;
        HeroTransform = handler.AnimationController.transform;

        if (GameSave.GetPelreRaDamageModifier(Id) > 0)
        {
            AddPelreRaEffect();
        }
    }

    public void SetDamage(double damage, double bossDamage, double weakPointDamage, double increase)
    {
        Damage = damage;
        BossDamage = bossDamage;
        WeakPointDamage = weakPointDamage;
        DamageIncrease = increase;
    }

    public override void UpdateInfo()
    {
        BaseUpgradePrice = GetPriceAtLevel(Level + 1);
        BaseDamage = GetBaseDamage(Level);
        NextBaseDamage = GetBaseDamage(Level + 1);
    }

    protected override double GetBaseDamage(int level)
    {
        double weakPoint = 2;//Double the damage every 50 level for the hero
        // level/50 is integer division, so damage doubles at each 50-level step: level 120 gets a
        // factor of 4.
        return level * Math.Pow(1.05, level) * Math.Pow(weakPoint, Mathf.Round(level / 50));
    }

    public override double GetPrice(int amount)
    {
        // A single level uses the stored next-level price. More levels use the closed form over
        // start = Level + 1 and end = start + amount; Level 10 with amount 5 gives 11 and 16.
        if (amount == 1)
        {
            return BaseUpgradePrice;
        }
        int start = Level + 1;
        int end = start + amount;
        return 13.5135 * (Math.Exp(0.07139 * end) * (end - 12.5135) -Math.Exp(0.07139 * start) * (start - 12.5135));
    }

    public override double GetPriceAtLevel(int targetLevel)
    {
        // The leading multiplier uses the current Level, not targetLevel.
        return (Level + 2) * Math.Pow(1.074, targetLevel);
    }

    public override int GetUpgradableLevel(double currency)
    {
        if (currency < BaseUpgradePrice)
        {
            return 0;
        }

        // lower starts at 1, which the check above shows is affordable. Each step halves the gap:
        // lower moves up when GetPrice(mid) fits within currency, and upper moves down otherwise.
        // The loop stops once the two are adjacent.
        int upper = (int)Math.Ceiling(currency / BaseUpgradePrice);
        int lower = 1;

        while (upper - lower > 1)
        {
            int mid = (upper + lower) / 2;
            if (GetPrice(mid) > currency)
            {
                upper = mid;
            }
            else
            {
                lower = mid;
            }
        }
        Debug.Log("Upgradable: " + lower);
        return lower;
    }
}
