using System;

/// <summary>
/// The enemy being fought: one object that SetEnemy resets for each spawn. A hit lowers Hp and
/// plays the hurt animation; the hit that empties Hp kills it and drops its gold. A boss must
/// fall before its BossTimer runs out, or the boss fight fails.
/// </summary>
public class Enemy
{
    private const int SkeletorId = 40;
    private const int HordakId = 45;
    private const int BigDropCoinCount = 10;

    private double maxHp;

    public int Id { get; private set; }

    public string Name { get; private set; }

    public double Hp { get; private set; }

    public EnemyType Type { get; private set; }

    public EnemyStatus Status { get; private set; }

    public double GoldDropAmount { get; private set; }

    public EnemyAnimationHandler EnemyAnimation { get; set; }

    /// <summary>
    /// A new timer for each boss, running from the spawn; null before the first boss.
    /// </summary>
    public Timer BossTimer { get; private set; }

    public float HpPercentage
    {
        get { return (float)(Hp / maxHp); }
    }

    public bool IsSkeletor
    {
        get { return Id == SkeletorId; }
    }

    public bool IsHordak
    {
        get { return Id == HordakId; }
    }

    public void SetEnemy(int id, string name, double hp, EnemyType type, double gold)
    {
        StopBossChallenge();

        Id = id;
        Name = name;
        Hp = hp;
        maxHp = hp;
        Type = type;
        GoldDropAmount = gold;
        Status = EnemyStatus.Alive;

        if (type == EnemyType.Boss)
        {
            BossTimer = new Timer(DataCenter.Instance.BossTime);
            BossTimer.OnTimeIsUp += BossTimeIsUp;
            BossTimer.StartTimer();
        }
    }

    /// <summary>
    /// True when this hit killed the enemy. A dead enemy, or one still being born, takes no hits.
    /// </summary>
    public bool GotAttacked(double damage, AttackType type)
    {
        if (Status == EnemyStatus.Dead || !EnemyAnimation.IsAllowAttack)
        {
            return false;
        }

        Hp = Math.Max(0, Hp - damage);
        if (Hp > 0)
        {
            EnemyAnimation.Hurt(type);
            return false;
        }

        Status = EnemyStatus.Dead;
        StopBossChallenge();
        EnemyAnimation.Die();
        // A normal monster drops two or three coins, a chest or a boss ten; the gold is shared out.
        int coins = Type == EnemyType.Normal ? UnityEngine.Random.Range(2, 4) : BigDropCoinCount;
        SceneInstance<ActionController>.Instance.DropGold(GoldDropAmount, coins, true);
        return true;
    }

    /// <summary>
    /// Empties Hp, so the next hit of any damage kills.
    /// </summary>
    public void InstantlyKill()
    {
        Hp = 0;
    }

    public void StopBossChallenge()
    {
        if (BossTimer != null)
        {
            BossTimer.StopTimer();
        }
    }

    private void BossTimeIsUp(int timerId)
    {
        SceneInstance<ActionController>.Instance.FailToKillBoss();
    }
}
