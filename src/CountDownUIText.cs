using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A count-down shown in a UI Text.
/// </summary>
public class CountDownUIText : CountDownBase
{
    [SerializeField]
    private Text text;

    protected override void SetText(string value)
    {
        text.text = value;
    }
}
