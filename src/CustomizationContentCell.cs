using System.Linq;
using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One costume of the customization popup: its name, and its price while it is locked. A tap previews it and, once
/// it is unlocked, chooses it: the choice is saved and put on when the popup closes. Unlock buys it for its price.
/// </summary>
public class CustomizationContentCell : GameTableViewCell
{
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text priceText;

    private CustomizationContentData data;

    private bool IsLocked
    {
        get { return !DataCenter.Instance.HemanCustomization[data.SaveCode]; }
    }

    public override void UpdateInformations()
    {
        data = DataCenter.CustomizationContentDic.Values.ElementAt(RowNumber);
        nameText.text = Localization.Get(data.Name);
    }

    public override void UpdateProgressiveInformations()
    {
        priceText.text = IsLocked ? data.Cost.ToString() : string.Empty;
    }

    public void OnClick()
    {
        CustomizationHeroPopup.Instance.SetCustomization(data, IsLocked);
        if (!IsLocked)
        {
            GameSave.SetSelectedCustomization(data.Catergory, data.Mark);
        }
    }

    public void Unlock()
    {
        // Refused, with nothing charged, while the price isn't met.
        if (SceneInstance<ActionController>.Instance.UnlockCustomization(data))
        {
            UpdateProgressiveInformations();
        }
    }
}
