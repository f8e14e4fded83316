/*
 * Applies the current language's font and font size offset to a legacy UI Text when localization
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
[DisallowMultipleComponent]
public class UIFontSetter : FontSetter
{
	[SerializeField] protected Text textField;
	public Text TextField
	{
		get
		{
			if(textField == null)
			{
				textField = GetComponent<Text>();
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
		// -1 marks the base size as not yet captured, so each call adds the offset to the original
		// size: a base of 24 with an offset of 2 stays at 26 on repeat calls.
		if(baseFontSize == -1)
		{
			// Best-fit labels keep their size in resizeTextMaxSize, so that limit is the one that
			// gets offset.
			isBestFit = TextField.resizeTextForBestFit;
			if(isBestFit)
			{
				baseFontSize = TextField.resizeTextMaxSize;
			}
			else
			{
				baseFontSize = TextField.fontSize;
			}
		}
		if(isBestFit)
		{
			// Text sizes are integers, so the stored base is cast before the offset is added.
			TextField.resizeTextMaxSize = (int)baseFontSize + CalviNor.Localization.instance.CurrentFontSizeOffset;
		}
		else
		{
			TextField.fontSize = (int)baseFontSize + CalviNor.Localization.instance.CurrentFontSizeOffset;
		}
	}
}
