using System.Collections;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One weapon in the weapon list: its icon, or the lock while the weapon is not drawn yet, its level
/// and the frame its level has reached (GameSetting.EvolveLevel, as in the weapon detail popup). Its button
/// opens the weapon detail popup; a weapon belongs to the hero of its id.
/// </summary>
public class WeaponListIcon : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private Image lockImage;

    [SerializeField]
    private Image frame;

    [SerializeField]
    private Text levelText;

    public int Id { get; set; }

    public string Type { get; set; }

    public void SetIconImage(Sprite sprite)
    {
        icon.sprite = sprite;
    }

    public void SetLockImage(Sprite sprite)
    {
        lockImage.sprite = sprite;
    }

    public void SetLock()
    {
        bool locked = GameSave.GetWeaponLevel(Id) == 0;
        lockImage.gameObject.SetActive(locked);
        icon.gameObject.SetActive(!locked);
    }

    public void SetLevelText()
    {
        levelText.text = Localization.Get("txt_level") + ". " + GameSave.GetWeaponLevel(Id);
    }

    public void ShowDetail()
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = Resources.Load("Prefab/Popup/WeaponDetailPopup") as GameObject;
        table["weaponLevel"] = Localization.Get("txt_level") + ". " + GameSave.GetWeaponLevel(Id);
        table["damageModifier"] = "+" + GameSave.GetWeaponModifier(Id).ToPercentage();
        table["heroName"] = Localization.Get(DataCenter.HeroDataDic[Id].Name);
        table["iconId"] = DataCenter.WeaponDataDic[Id].Icon;
        table["id"] = Id;
        // Over the weapon list it was opened from.
        SceneInstance<PopupManager>.Instance.ShowPopup(table);
    }

    public void SetWeaponFrame()
    {
        int level = GameSave.GetWeaponLevel(Id);
        int index = GameSetting.EvolveLevel.Length - 1;
        while (index > 0 && level < GameSetting.EvolveLevel[index])
        {
            index--;
        }
        frame.sprite = Resources.Load<SpriteReference>("ImageDic/WeaponImages")
            .GetSpriteByName(index == 0 ? "weapon_frame" : GameSetting.EvolveLevelFrame[index]);
    }
}
