using TMPro;
using UnityEngine;

/// <summary>
/// A count-down shown in a TextMesh Pro text.
/// </summary>
public class CountDownTMPro : CountDownBase
{
    [SerializeField]
    private TextMeshProUGUI text;

    protected override void SetText(string value)
    {
        text.text = value;
    }
}
