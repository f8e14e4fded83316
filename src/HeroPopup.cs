using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hero's detail popup: the hero's name, level, damage, description and weapon line from the
/// parameters, under the title "title" (the masters' title when none is given). Id is the hero's id.
/// </summary>
public class HeroPopup : SimplePopup
{
    [SerializeField]
    private Text heroName;
    [SerializeField]
    private Text level;
    [SerializeField]
    private Text damage;
    [SerializeField]
    private Text weaponDescription;
    [SerializeField]
    private Image icon;

    public int Id { get; set; }

    protected Text Title
    {
        get { return titleText; }
    }

    protected override void InitPopup()
    {
        base.InitPopup();

        Id = (int)parameters["id"];
        Title.text = parameters.ContainsKey("title") ? parameters["title"].ToString() : Localization.Get("txt_master");
        SetText(heroName, "name");
        SetText(level, "lv");
        SetText(damage, "dps");
        SetText(descriptionText, "description");
        SetText(weaponDescription, "weaponDesc");
        if (parameters.ContainsKey("icon"))
        {
            icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.HeroTableView, parameters["icon"].ToString());
        }
    }

    private void SetText(Text text, string key)
    {
        text.text = parameters.ContainsKey(key) ? parameters[key].ToString() : string.Empty;
    }
}
