using UnityEngine;

/// <summary>
/// The tutorial's state and images. IsTutorial is the save's tutorial flag: while it is on, the fairy,
/// the daily reward button and the offline bonus wait.
/// </summary>
public static class TutorialController
{
    private static SpriteReference sprites;

    public static bool IsTutorial
    {
        get { return GameSave.IsTutorial; }
    }

    public static SpriteReference Sprites
    {
        get
        {
            if (sprites == null)
            {
                sprites = Resources.Load<SpriteReference>("ImageDic/TutorialImages");
            }
            return sprites;
        }
    }
}
