using UnityEngine;

/// <summary>
/// The achievement list's images, loaded on first use and shared.
/// </summary>
public static class AchievementTableView
{
    private static SpriteReference sprites;

    public static SpriteReference Sprites
    {
        get
        {
            if (sprites == null)
            {
                sprites = Resources.Load<SpriteReference>("ImageDic/AchievementImages");
            }
            return sprites;
        }
    }
}
