using UnityEngine;
using CalviNor;
using TMPro;

/// <summary>
/// The offline gold popup: a simple popup that also shows the gold earned while away ("Name").
/// </summary>
public class OfflinePopup : SimplePopup {

    [SerializeField]
    protected TextMeshProUGUI goldText;

    protected override void InitPopup()
    {
        base.InitPopup();
        goldText.text = parameters["Name"].ToString();
    }
}
