/*
 * Each constant is the Resources path of a SpriteReference asset; GetSprite loads that asset and
 * asks it for a sprite by name.
 */
using UnityEngine;

/// <summary>
/// The shared sprite sets under Resources/ImageDic, named by their paths.
/// </summary>
public static class SpriteReferenceManager
{
    public const string ActiveSkillIcon = "ImageDic/ActiveSkillIcon";
    public const string ActiveSkillMenuIcon = "ImageDic/ActiveSkillMenuIcon";
    public const string ArtifactImages = "ImageDic/ArtifactImages";
    public const string DailyBonus = "ImageDic/DailyBonus";
    public const string FairyIconImage = "ImageDic/FairyIconImage";
    public const string HeroTableView = "ImageDic/HeroTableView";
    public const string PassiveSkillImages = "ImageDic/PassiveSkillImages";

    public static Sprite GetSprite(string spriteSet, string spriteName)
    {
        // An unknown name gets a blank one-pixel sprite named after it, which the set then keeps
        // and returns again.
        return Resources.Load<SpriteReference>(spriteSet).GetSpriteByName(spriteName);
    }
}
