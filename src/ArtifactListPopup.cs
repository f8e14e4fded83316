using CalviNor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list of every artifact with the collection count ("info"). SelectedArtifactId is the
/// artifact whose page is open, -1 for none.
/// </summary>
public class ArtifactListPopup : SimplePopup
{
    public static int SelectedArtifactId = -1;

    [SerializeField]
    private Text info;

    protected override void InitPopup()
    {
        base.InitPopup();

        info.text = parameters["info"].ToString();
    }
}
