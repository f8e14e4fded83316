/*
 * Fills the artifact detail page for ArtifactListPopup.SelectedArtifactId each time the object is
 * enabled. Nothing changes when the id is -1 or is missing from DataCenter.ArtifactDataDic. Owned
 * artifacts show their saved level and current effect values. Unowned ones show a black icon,
 * level 1 and the data's initial values as a preview.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CalviNor;

public class ArtifactListItemUpdate : MonoBehaviour
{
    [SerializeField]
    private Text artifactName;
    [SerializeField]
    private TextMeshProUGUI lv;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text mainEffect;
    [SerializeField]
    private Text sideEffect;
    [SerializeField]
    private Text story;

    private void OnEnable()
    {
        UpdatePage();
    }

    public void UpdatePage()
    {
        ArtifactData data;
        if (ArtifactListPopup.SelectedArtifactId != -1)
        {
            if (DataCenter.ArtifactDataDic.TryGetValue(ArtifactListPopup.SelectedArtifactId, out data))
            {
                artifactName.text = Localization.Get(data.Name);
                icon.sprite = SpriteReferenceManager.GetSprite(SpriteReferenceManager.ArtifactImages, data.SpinIconName);
                // Spin icons differ in size, so the image takes the sprite's own pixel size.
                icon.SetNativeSize();
                story.text = Localization.Get(data.Story);
                int level = GameSave.GetArtifactLevel(data.Id);
                if (level > 0)
                {
                    icon.color = Color.white;
                    ArtifactEffect effect = DataCenter.Instance.ArtifactEffect.GetArtifactEffect(data.Id);
                    lv.text = string.Format(Localization.Get("txt_level") + ". <#1A89FF>{0}</color>", level);
                    // A "Percentage" value is multiplied by 100 before rounding to two places, so
                    // a main effect of 0.125 shows as 12.5. Any other format shows as is, in the
                    // description's {0} slot.
                    mainEffect.text = string.Format(Localization.Get(data.Description), (effect.MainEffect * (data.VariableFormat.Equals("Percentage") ? 100 : 1)).Round(2));
                    sideEffect.text = string.Format("+{0} {1}", Localization.Get("txt_all_damage"), effect.DamageEffect.ToPercentage());
                }
                else
                {
                    // A black tint turns the icon into a silhouette for an artifact that is not
                    // owned yet.
                    icon.color = Color.black;
                    lv.text = string.Format(Localization.Get("txt_level") + ". <#1A89FF>{0}</color>", 1);
                    mainEffect.text = string.Format(Localization.Get(data.Description), (data.InitValue * (data.VariableFormat.Equals("Percentage") ? 100 : 1)).Round(2));
                    sideEffect.text = string.Format("+{0} {1}", Localization.Get("txt_all_damage"), data.SideEffectValue.ToPercentage());
                }

            }
        }
    }
}
