using CalviNor;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The fight's passing effects: floating damage and coin texts, the hero death effect, skill hits
/// and the shadow clone that fights beside the heroes.
/// </summary>
public class BattleEffect : SceneInstance<BattleEffect>
{
    private const string TextEffectPath = "Prefab/Effect/DamageEffectObject";
    private const string DieEffectPath = "Prefab/Effect/Die_Effect";
    private const string SkillEffectPath = "Prefab/Effect/ActiveSkills/";
    private const float EffectLifeTime = 1f;

    [SerializeField] private SkeletonAnimation shadowCloneAnimation;
    [SerializeField] private float shadowCloneAttackDuration = 0.5f;
    [SerializeField] private float shadowCloneAttack2Duration = 0.5f;
    [SerializeField] private float shadowCloneWalkTime = 1f;

    private BattleCatAnimationHandler shadowClone;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Made on first use: it walks in from beyond the screen's right edge.
    /// </summary>
    public BattleCatAnimationHandler ShadowClone
    {
        get
        {
            if (shadowClone == null)
            {
                FadeCrossStep walk = new FadeCrossStep(shadowCloneWalkTime, 0, shadowCloneWalkTime);
                shadowClone = new BattleCatAnimationHandler(ActiveSkillData.ShadowClone, shadowCloneAttackDuration,
                    shadowCloneAttack2Duration, walk, walk, shadowCloneAnimation);
            }
            return shadowClone;
        }
    }

    /// <summary>
    /// count texts of the damage, larger for a critical hit.
    /// </summary>
    public void GenerateDamageEffect(double damage, bool isCritical, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GetTextEffect().Play(damage.ToDecimalDisplay(), isCritical);
        }
    }

    public void GenerateDamageEffect(double damage, Vector3 from, Vector3 to, int fontSize, int count)
    {
        for (int i = 0; i < count; i++)
        {
            GetTextEffect().Play(damage.ToDecimalDisplay(), from, to, fontSize);
        }
    }

    public void GenerateCoinTextEffect(double coin, Vector3 position)
    {
        GetTextEffect().PlayFrom(GameSetting.CoinUnit + coin.ToDecimalDisplay(), false, position);
    }

    public void HeroDieEffect(int heroId)
    {
        Hero hero;
        // -1 means no hero died.
        if (DataCenter.Instance.HeroDic.TryGetValue(heroId, out hero))
        {
            ShowEffect(DieEffectPath, hero.Position);
        }
    }

    /// <summary>
    /// The hit of the instant kill, Retribution's, on the enemy.
    /// </summary>
    public void InstantlyKillHitEffect()
    {
        ShowEffect(SkillEffectPath + DataCenter.ActiveSkillDataDic[ActiveSkillData.Retribution].ExtraEffect, GameController.GetEnemyPosition());
    }

    public void PointToEffect(string effectName, Vector3 position)
    {
        ShowEffect(SkillEffectPath + effectName, position);
    }

    private FloatInEffect GetTextEffect()
    {
        return ReuseableObjectManager.Instantiate(TextEffectPath, TextEffectContainer.Instance.transform).GetComponent<FloatInEffect>();
    }

    private void ShowEffect(string path, Vector3 position)
    {
        GameObject effect = ReuseableObjectManager.Instantiate(path, position, Quaternion.identity);
        effect.transform.SetParent(transform, true);
        AutoDeactivater deactivater = effect.GetComponent<AutoDeactivater>();
        if (deactivater == null)
        {
            deactivater = effect.AddComponent<AutoDeactivater>();
        }
        deactivater.Set(null, EffectLifeTime);
        deactivater.Play();
    }
}
