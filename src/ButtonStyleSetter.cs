/*
 * Applies one button status to every ImageSetter in its list. The bool overload maps true to
 * Normal and false to Deactive.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ImageSetter))]
public class ButtonStyleSetter : MonoBehaviour
{
	[SerializeField]
	ImageSetter[] imageSetters;

	public void SetStatus(ButtonStatus status)
	{
		for(int i = 0; i < imageSetters.Length; i++)
		{
			imageSetters[i].SetStatus(status);
		}
	}

	public void SetStatus(bool isOn)
	{
		if (isOn)
			SetStatus(ButtonStatus.Normal);
		else
			SetStatus(ButtonStatus.Deactive);
	}
}
