using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of every artifact with the collection count ("info"): an icon per artifact, locked when
/// not owned; a tap opens that artifact's page. SelectedArtifactId is the artifact whose page is
/// open, -1 for none.
/// </summary>
public class ArtifactListPopup : SimplePopup
{
    public static int SelectedArtifactId = -1;

    [SerializeField]
    private Text info;
    [SerializeField]
    private ArtifactIcon iconPrefab;
    [SerializeField]
    private Transform iconGroup;
    [SerializeField]
    private ArtifactListItemUpdate page;

    protected override void InitPopup()
    {
        base.InitPopup();

        info.text = parameters["info"].ToString();
        foreach (ArtifactData data in DataCenter.ArtifactDataDic.Values)
        {
            ArtifactIcon icon = Instantiate(iconPrefab, iconGroup, false);
            icon.SetIcon(data);
            icon.ButtonAction.AddListener(page.UpdatePage);
        }
    }
}
