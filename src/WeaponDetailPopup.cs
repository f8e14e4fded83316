/*
 * Shows a weapon's level, damage modifier and owning hero, together with icons and evolution
 * frames. OnEnable loads the two shared sprite dictionaries once, and InitPopup then reads the
 * parameters and calls SetFrame once for the weapon and once for the hero.
 */
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

public class WeaponDetailPopup : SimplePopup
{
    private int iconId = -1;
    private int id = -1;

    private const string weaponKey = "weapon_";
    private const string heroKey = "icon_hero_";

    [SerializeField]
    private Text weaponLevel;
    [SerializeField]
    private Text damageModifier;
    [SerializeField]
    private Text heroName;

    [SerializeField]
    private Image weaponIcon;

    [SerializeField]
    private Image heroIcon;

    [SerializeField]
    private Image weaponFrame;

    [SerializeField]
    private Image heroFrame;

    /// <summary>
    /// These fields are static, so every instance shares the sprites loaded by the first OnEnable.
    /// </summary>
    public static SpriteReference weaponSprites;
    public static SpriteReference heroSprites;

    protected override void OnEnable()
    {
        base.OnEnable();

        if (weaponSprites == null)
        {
            weaponSprites = Resources.Load<SpriteReference>("ImageDic/WeaponImages");
        }
        
        if (heroSprites == null)
        {
            heroSprites = Resources.Load<SpriteReference>("ImageDic/HeroTableView");
        }
    }

    protected override void InitPopup()
    {
        base.InitPopup();
        weaponLevel.text = parameters["weaponLevel"].ToString();
        damageModifier.text = parameters["damageModifier"].ToString();
        heroName.text = parameters["heroName"].ToString();

        // iconId picks the sprites in both dictionaries, while id is the key for the saved weapon
        // level and the hero evolve count.
        iconId = (int)parameters["iconId"];
        id = (int)parameters["id"];

        // For example, an iconId of 5 looks up "weapon_5" and "icon_hero_5".
        weaponIcon.sprite = weaponSprites.GetSpriteByName(weaponKey + iconId);
        heroIcon.sprite = heroSprites.GetSpriteByName(heroKey + iconId);

        SetFrame(weaponSprites, weaponFrame, "Weapon");
        SetFrame(heroSprites, heroFrame, "Hero");
    }

    public override void Close()
    {
        base.Close();
    }

    protected void SetFrame(SpriteReference imageDic, Image frameImage, string type)
    {
        switch(type)
        {
            case "Weapon":
                // Walks the EvolveLevel thresholds from the highest down. The first threshold met
                // above index 0 picks its EvolveLevelFrame and stops. For example, with thresholds
                // {1,10,20} and level 12, index 1 wins. If only index 0 is met, the plain
                // "weapon_frame" is used. If no threshold is met, the frame keeps its previous
                // sprite.
                for (int i = GameSetting.EvolveLevel.Length - 1; i >= 0; i--)
                {
                    if (GameSave.GetWeaponLevel(id) >= GameSetting.EvolveLevel[i])
                    {
                        if (i == 0)
                        {
                            frameImage.sprite = Resources.Load<SpriteReference>("ImageDic/WeaponImages").GetSpriteByName("weapon_frame");
                        }
                        else
                        {
                            frameImage.sprite = imageDic.GetSpriteByName(GameSetting.EvolveLevelFrame[i]);
                            break;
                        }
                    }
                }
                break;

            case "Hero":
                for (int i = GameSetting.EvolveLevel.Length - 1; i >= 0; i--)
                {
                    // Unlike the weapon branch, the hero branch uses EvolveLevelFrame[0] for the
                    // lowest tier.
                    if (GameSave.GetHeroEvolveCount(id) >= GameSetting.EvolveLevel[i])
                    {
                        frameImage.sprite = imageDic.GetSpriteByName(GameSetting.EvolveLevelFrame[i]);
                        break;
                    }
                }
                break;
        }

        // Runs after either branch, so the image takes the native size of whichever frame sprite
        // it now holds.
        frameImage.SetNativeSize();
    }
}
