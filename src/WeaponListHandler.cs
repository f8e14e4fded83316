using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalviNor;
using UnityEngine;

/// <summary>
/// The weapon draw. A draw spends one weapon point a weapon, up to GameSetting.WeaponDrawLimit
/// weapons, each picked by the weapons' Probability from the saved weapon seed, which then moves on.
/// A weapon drawn again levels up and adds its Modifier to its hero's damage; the collection level is
/// the number of complete sets, the lowest weapon level.
/// </summary>
public class WeaponListHandler : Singleton<WeaponListHandler>
{
    public string WeaponKey
    {
        get { return "weapon_"; }
    }

    public void ShowSpinPopup()
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = Resources.Load("Prefab/Popup/WeaponSpinPopup") as GameObject;
        SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(table, SceneInstance<SpinResultHandler>.Instance.SpinAnimationContainer);
    }

    public List<WeaponData> DrawWeapon()
    {
        List<WeaponData> weapons = new List<WeaponData>(DataCenter.WeaponDataDic.Values);
        List<WeaponData> drawn = new List<WeaponData>();
        int count = Mathf.Min(DataCenter.Instance.WeaponPoint, GameSetting.WeaponDrawLimit);
        for (int i = 0; i < count; i++)
        {
            WeaponData data = DataCenter.WeaponDataDic[Calculation.GetRandomIdInSet(weapons, GameSave.WeaponRandomSeed)];
            GameSave.WeaponRandomSeed++;
            GameSave.SetWeaponLevel(data.Id, GameSave.GetWeaponLevel(data.Id) + 1);
            GameSave.SetWeaponModifier(data.Id, GameSave.GetWeaponModifier(data.Id) + data.Modifier);
            DataCenter.Instance.HeroWeaponLevelUp(data.Id);
            drawn.Add(data);
        }
        SceneInstance<ActionController>.Instance.GainWeaponPoints(-count);

        int collectionLevel = weapons.Min(weapon => GameSave.GetWeaponLevel(weapon.Id));
        if (collectionLevel != GameSave.WeaponCollectionLevel)
        {
            GameSave.WeaponCollectionLevel = collectionLevel;
            DataCenter.Instance.UpdateAllHeroDamage();
        }

        // The button that opens the draw goes once the points are spent.
        if (count > 0 && DataCenter.Instance.WeaponPoint == 0)
        {
            SceneInstance<MainUIController>.Instance.HideWeaponButton();
        }
        return drawn;
    }
}
