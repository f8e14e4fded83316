/*
 * Shows a newly received special artifact by id. While no special artifact has been counted yet,
 * confirming switches to a second panel instead of closing; otherwise confirming closes. Close
 * puts the first panel back if the second is showing, so the next opening starts there.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

public class GetSpecialArtifactPopup : SimplePopup
{
    [SerializeField]
    private GameObject artifactIconObject;
    [SerializeField]
    private GameObject secondPopupObject;
    [SerializeField]
    private Image mainImage;
    [SerializeField]
    private ArtifactIcon artifactIcon;
    [SerializeField]
    private Button confirmButton;
    [SerializeField]
    private Text desc;


    int id = -1;

    protected override void InitPopup()
    {
        base.InitPopup();

        id = (int)parameters["id"];
        ArtifactData data = DataCenter.ArtifactDataDic[id];
        artifactIcon.SetIcon(data, true);

        confirmButton.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(Close);
    }

    public override void PopupDidShow()
    {
        base.PopupDidShow();

        // The count is checked before the increment below, so only a showing with the count still
        // below 1 routes confirm to NextPopup.
        if (GameSave.SpecialArtifactCount < 1)
        {
            confirmButton.onClick.RemoveAllListeners();
            confirmButton.onClick.AddListener(NextPopup);
        }

        // Artifact id 44 gets its own description text.
        if (id == 44) {
            desc.text = Localization.Get("txt_get_special_artifact_popup_desc_3");
        }
        else {
            desc.text = Localization.Get("txt_get_special_artifact_popup_desc");
        }
        GameSave.SpecialArtifactCount++;
    }

    void NextPopup()
    {
        artifactIconObject.SetActive(false);
        secondPopupObject.SetActive(true);
    }

    public override void Close()
    {
        if(secondPopupObject.activeSelf)
        {
            secondPopupObject.SetActive(false);
            artifactIconObject.SetActive(true);
        }
        base.Close();
    }

    void AddArtifact()
    {
        ActionController.Instance.GiftArtifact(id);
        GameSave.SpecialArtifactCount++;
    }
}
