using UnityEngine;

/// <summary>
/// A hero's level and damage figures. Each kind of hero gives its own damage and price curves;
/// the damage after all modifiers is set from outside.
/// </summary>
public abstract class BaseHero
{
    private const string PelreRaEffectPath = "Prefab/Effect/DPSup_Effect";

    private GameObject pelreRaEffect;

    protected BaseHero(int id, int level, HeroData data)
    {
        Id = id;
        Level = level;
        Data = data;
    }

    public int Id { get; private set; }

    public int Level { get; private set; }

    public HeroData Data { get; private set; }

    public double BaseDamage { get; protected set; }

    public double NextBaseDamage { get; protected set; }

    public double BaseUpgradePrice { get; protected set; }

    public double Damage { get; protected set; }

    public double BossDamage { get; protected set; }

    public double DamageIncrease { get; protected set; }

    public abstract Vector3 Position { get; }

    public abstract Transform Body { get; }

    /// <summary>
    /// Takes the level from the save, then recomputes the figures that follow from it.
    /// </summary>
    public void UpdateLevel()
    {
        Level = GameSave.GetHeroLevel(Id);
        UpdateInfo();
    }

    public abstract void UpdateInfo();

    protected abstract double GetBaseDamage(int level);

    /// <summary>
    /// The total price of the next amount levels.
    /// </summary>
    public abstract double GetPrice(int amount);

    public abstract double GetPriceAtLevel(int targetLevel);

    /// <summary>
    /// How many levels the currency buys at once.
    /// </summary>
    public abstract int GetUpgradableLevel(double currency);

    /// <summary>
    /// Shows the toy bonus on the hero's body, once.
    /// </summary>
    public void AddPelreRaEffect()
    {
        if (pelreRaEffect == null)
        {
            pelreRaEffect = (Resources.Load(PelreRaEffectPath) as GameObject).ToInstantiate(Body);
        }
    }
}
