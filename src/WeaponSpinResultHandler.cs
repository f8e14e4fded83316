using System.Collections.Generic;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The spin result handler that also shows weapon draws: the drawn weapons' icons in the weapon result
/// menu. The weapon spin popup follows the result's showing and closing through the static events.
/// </summary>
public class WeaponSpinResultHandler : SpinResultHandler
{
    public static event MethodVoid OnShowResultPopup;
    public static event MethodVoid OnCloseResultPopup;

    [SerializeField]
    private Image[] weaponIcons;

    public static new WeaponSpinResultHandler Instance
    {
        get { return SceneInstance<SpinResultHandler>.Instance as WeaponSpinResultHandler; }
    }

    public void ShowLighting()
    {
        ShowSpotLight();
    }

    public void ShowResult(List<WeaponData> weapons)
    {
        SpriteReference sprites = Resources.Load<SpriteReference>("ImageDic/WeaponImages");
        weaponResultMenu.SetActive(true);
        for (int i = 0; i < weaponIcons.Length; i++)
        {
            weaponIcons[i].gameObject.SetActive(i < weapons.Count);
            if (i < weapons.Count)
            {
                weaponIcons[i].sprite = sprites.GetSpriteByName(WeaponListHandler.Instance.WeaponKey + weapons[i].Icon);
            }
        }
        SystemExtensions.SafeInvoke(OnShowResultPopup);
    }

    public override void Close()
    {
        base.Close();
        SystemExtensions.SafeInvoke(OnCloseResultPopup);
    }
}
