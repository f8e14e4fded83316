using UnityEngine;
using CalviNor;

/// <summary>
/// Applies the current language's font and font size offset to a text field, again on each
/// language change. baseFontSize is -1 until the authored size is read.
/// </summary>
public abstract class FontSetter : MonoBehaviour
{
	protected float baseFontSize = -1;
	protected bool isBestFit;

	protected virtual void OnEnable()
	{
		Localization.LocalizeUpdate += OnLocalize;
		OnLocalize();
	}

	protected virtual void OnDisable()
	{
		Localization.LocalizeUpdate -= OnLocalize;
	}

	public abstract void OnLocalize();

	public abstract void SetFontSize();
}
