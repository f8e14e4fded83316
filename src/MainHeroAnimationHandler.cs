using Spine.Unity;
using UnityEngine;

/// <summary>
/// The tapping hero's animations: idle, a swing on each tap, a jump attack on an upward swipe and
/// the active skills' animations. Its costume follows the saved selections; a long-distance
/// weapon makes it stand further back, play the "gun_" animations and fire the weapon's shot on
/// each swing.
/// </summary>
public class MainHeroAnimationHandler : MonoBehaviour
{
    private const string IdleAnimation = "idle";
    private const string AttackAnimation = "attack";
    private const string JumpAttackAnimation = "jump_attack";
    private const string LongDistancePrefix = "gun_";
    private const string ShotEffectPath = "Prefab/Effect/PassiveSkills/";
    private const float ShotDistance = 10f;

    private SkeletonAnimation animationController;
    private SpineCustomizationSetter customizationSetter;
    private Transform emitPoint;
    private string shotWeapon;
    private GameObject shotPath;
    private GameObject shotExplosion;
    private TargetlessLongDistanceEffect shot;

    public SkeletonAnimation AnimationController
    {
        get { return animationController; }
    }

    public int HeroSortingOrder
    {
        get { return animationController.GetComponent<MeshRenderer>().sortingOrder; }
    }

    public bool IsJumping { get; private set; }

    public bool IsLongDistanceMode { get; private set; }

    public void Activate(SkeletonAnimation animation)
    {
        animationController = animation;
        animationController.state.Complete += OnAnimationCompleted;

        customizationSetter = GetComponent<SpineCustomizationSetter>();
        if (customizationSetter == null)
        {
            customizationSetter = gameObject.AddComponent<SpineCustomizationSetter>();
        }
        customizationSetter.SetSkeletonRenderer(animation);

        // Shots fly from the hero to the right, towards the enemy.
        emitPoint = new GameObject("EmitPoint").transform;
        emitPoint.SetParent(transform, false);
        emitPoint.localRotation = Quaternion.Euler(0, 0, 180);

        RefreshCustomization();
    }

    /// <summary>
    /// Puts on the saved costume and takes the stand, animations and shot of the saved weapon.
    /// </summary>
    public void RefreshCustomization()
    {
        foreach (string customizationType in DataCenter.CustomizationContentHelperDic[0].Keys)
        {
            customizationSetter.SetAttachment(GameSave.GetSelectedCustomization(customizationType));
        }

        CustomizationContentData weapon;
        DataCenter.CustomizationContentDic.TryGetValue(GameSave.GetSelectedCustomization("weapon"), out weapon);
        IsLongDistanceMode = weapon != null && weapon.WeaponSystem == "long";
        transform.localPosition = IsLongDistanceMode ?
            GameController.MainHeroLongDistanceStandPositionL * GameController.SizeOffset : GameController.GetHeroPosition(0);
        SetShot(IsLongDistanceMode ? weapon : null);

        IsJumping = false;
        animationController.state.SetAnimation(0, AnimationName(IdleAnimation), true);
    }

    public void SetGeneralAttackAnimation()
    {
        PlayOnce(AttackAnimation);
        if (shot != null)
        {
            shot.Attack(false);
        }
    }

    /// <summary>
    /// IsJumping holds until the jump attack has played. The swipe's angle only starts it: the
    /// input takes swipes towards the enemy alone, and the jump always goes that way.
    /// </summary>
    public void SetJumpAttack(float angle)
    {
        PlayOnce(JumpAttackAnimation);
        IsJumping = true;
    }

    public void SetActiveSkillAnimation(string skillAnimation)
    {
        PlayOnce(skillAnimation);
    }

    private void PlayOnce(string animationName)
    {
        IsJumping = false;
        animationController.state.SetAnimation(0, AnimationName(animationName), false);
        animationController.state.AddAnimation(0, AnimationName(IdleAnimation), true, 0f);
    }

    private string AnimationName(string animationName)
    {
        return IsLongDistanceMode ? LongDistancePrefix + animationName : animationName;
    }

    private void OnAnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        if (state.GetCurrent(trackIndex).animation.Name == AnimationName(JumpAttackAnimation))
        {
            IsJumping = false;
        }
    }

    /// <summary>
    /// A weapon with a path effect gets its shot, made again only when the weapon changes.
    /// </summary>
    private void SetShot(CustomizationContentData weapon)
    {
        string mark = weapon != null && weapon.PathEffectName != "na" ? weapon.Mark : null;
        if (mark == shotWeapon)
        {
            return;
        }
        shotWeapon = mark;

        if (shot != null)
        {
            Destroy(shotPath);
            Destroy(shotExplosion);
            shot = null;
        }
        if (mark != null)
        {
            shotPath = (Resources.Load(ShotEffectPath + weapon.PathEffectName) as GameObject).ToInstantiate(transform);
            shotExplosion = (Resources.Load(ShotEffectPath + weapon.ExplosionName) as GameObject).ToInstantiate(transform);
            shot = new TargetlessLongDistanceEffect(0, emitPoint, shotPath, shotExplosion, 0, null, ShotDistance);
        }
    }
}
