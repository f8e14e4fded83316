/*
 * Places heroes and the enemy on a fixed layout, picks the left or right container for each hero,
 * swaps stage sprites for a background level and preloads prefabs. SetStage applies a level's
 * sprites, frees unused assets, then loads upcoming heroes ahead of need.
 */
using UnityEngine;
using CalviNor;
using System.Collections.Generic;

public class GameController : SceneInstance<GameController>
{
    /// <summary>
    /// Scales the main hero and enemy positions; LeftHeroPosition entries are returned unscaled.
    /// </summary>
    public const float SizeOffset = 0.7812f;

    [SerializeField]
    private Transform leftContainer;
    [SerializeField]
    private Transform rightContainer;

    #region stage parts
    [SerializeField]
    private SpriteRenderer background;
    [SerializeField]
    private SpriteRenderer ground;
    [SerializeField]
    private SpriteRenderer[] baseStair;
    [SerializeField]
    private SpriteRenderer[] upStair;
    #endregion



    private void Awake()
    {
        instance = this;
    }
    private static readonly Vector3[] LeftHeroPosition = new Vector3[]{
        new Vector3(0.45f,-3.55f,-15),
        new Vector3(-0.57f,-3.55f,-15),
        new Vector3(-0.57f,-2.47f,-15),
        new Vector3(0.45f,-2.47f,-15),
        new Vector3(-0.57f,-1.35f,-15),
        new Vector3(0.45f,-1.35f,-15),
        new Vector3(-0.57f,-0.29f,-15),
        new Vector3(0.45f,-0.29f,-15),
        new Vector3(-0.57f,0.8f,-15),
        new Vector3(0.45f,0.8f,-15)
    };

    public static readonly Vector3 MainHeroPositionL = new Vector3(-0.81f, -0.1f, -15);
    public static readonly Vector3 MainHeroPositionR = new Vector3(0.81f, -0.1f, -15);
    public static readonly Vector3 MainHeroLongDistanceStandPositionL = new Vector3(-1.53f, -0.52f, -15);
    public static readonly Vector3 MainHeroLongDistanceStandPositionR = new Vector3(1.53f, -0.52f, -15);

    public static readonly Vector3 EnemyPosition = new Vector3(0.1536f, -1.46f, -1f);

    public static Vector3 GetHeroPosition(int id)
    {
        if (id == 0)
        {
            return MainHeroPositionL * SizeOffset;
        }
        
        // Ids after 0 fill rows of four: r is the row and c picks one of two slots, so ids 1 and 2
        // share index 0; id 5 gives r 1, c 0, index 2, (-0.57, -2.47). Ids 0 to 20 stay within the
        // ten entries.
        int r = (id - 1) / 4;
        int c = ((id - 1) % 4) / 2;

        int index = r * 2 + c;
        return LeftHeroPosition[index];
    }

    public static Vector3 GetEnemyPosition()
    {
        return EnemyPosition * SizeOffset;
    }

    public Transform GetHeroContainer(int id)
    {
        if (IsLeft(id))
        {
            return leftContainer;
        }
        else
        {
            return rightContainer;
        }
    }

    public static bool IsLeft(int id)
    {
        if (id == 0)
        {
            return true;
        }
        // Id 0 and odd ids go left, even ids right, so the two ids sharing a slot go to different
        // containers.
        return id % 2 == 0 ? false : true;
    }

    private const string bgKey = "bg_";
    private const string groundKey = "bg_ground_";
    private const string baseStairKey = "bg_stair_b_";
    private const string upStairKey = "bg_stair_a_";
    private void RefreshStageImage(SpriteReference spriteDic, int level)
    {
        // Names join a key with the level, e.g. level 3 reads bg_3; every stair renderer of a kind
        // gets the same sprite.
        background.sprite = spriteDic.GetSpriteByName(bgKey + level);
        ground.sprite = spriteDic.GetSpriteByName(groundKey + level);

        for (int i = 0; i < baseStair.Length; i++)
        {
            baseStair[i].sprite = spriteDic.GetSpriteByName(baseStairKey + level);
        }

        for (int i = 0; i < upStair.Length; i++)
        {
            upStair[i].sprite = spriteDic.GetSpriteByName(upStairKey + level);
        }
    }

    public void SetStage(int bgIndex)
    {
        SpriteReference sprite = (Resources.Load("Prefab/BG/BG" + bgIndex) as GameObject).GetComponent<SpriteReference>();

        RefreshStageImage(sprite, bgIndex);

        // Runs after the new sprites are assigned, so the previous stage's sprites are no longer
        // referenced and can be released.
        Resources.UnloadUnusedAssets();

        // Loads up to three heroes past the highest saved one, never beyond MaxHeroCount;
        // HighestHero 7 loads 8, 9 and 10.
        int heroID = GameSave.HighestHero + 1;
        for (int i = heroID; i <= GameSetting.MaxHeroCount && i <= (heroID + 2); i++)
        {
            Resources.Load("Prefab/Heroes/" + DataCenter.HeroDataDic[i].PrefabName);
        }
    }

    public static List<GameObject> GameObjectPool = new List<GameObject>();

    public static List<string> PreLoadList = new List<string>{
        "Prefab/Effect/Die_Effect",
        "Prefab/Effect/DamageEffectObject",
        "Prefab/Effect/WeakPointFocus",
        "Prefab/Enemies/E13"
    };

    public static void PreLoadForWholeGameUse()
    {
        for (int i = 0; i < PreLoadList.Count; i++)
        {
            // The static list keeps these prefabs referenced; each call appends again.
            GameObjectPool.Add(Resources.Load(PreLoadList[i]) as GameObject);
        }
    }
}
