/*
 * Applies the current language's font and font size offset to a TextMeshPro label when
 * localization changes.
 */
using UnityEngine;
using TMPro;

[DisallowMultipleComponent]
public class TMProFontSetter : FontSetter
{
	[SerializeField] protected TextMeshProUGUI textField;
	public TextMeshProUGUI TextField
	{
		get
		{
			if(textField == null)
			{
				textField = GetComponent<TextMeshProUGUI>();
			}
			return textField;
		}
	}
	
	public override void OnLocalize()
	{
		SetFontSize();
		CalviNor.Localization.SetFont(TextField);
	}
	
	public override void SetFontSize()
	{
		// A baseFontSize of -1 means not yet captured. The first call records the original size,
		// so offsets never pile up: base 30 with offset -2 gives 28 on every call, not 26 on the
		// second.
		if(baseFontSize == -1)
		{
			// With auto-sizing on, the offset shifts the maximum size rather than the fixed size.
			isBestFit = TextField.enableAutoSizing;
			if(isBestFit)
			{
				baseFontSize = TextField.fontSizeMax;
			}
			else
			{
				baseFontSize = TextField.fontSize;
			}
		}
		if(isBestFit)
		{
			TextField.fontSizeMax = baseFontSize + CalviNor.Localization.instance.CurrentFontSizeOffset;
		}
		else
		{
			TextField.fontSize = baseFontSize + CalviNor.Localization.instance.CurrentFontSizeOffset;
		}
	}
}
