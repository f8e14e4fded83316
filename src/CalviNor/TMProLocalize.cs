/*
 * Localize variant that writes localized strings into a TextMeshPro text on the same object.
 */
using TMPro;
using UnityEngine;

namespace CalviNor
{
	[RequireComponent(typeof(TextMeshProUGUI))]
	public class TMProLocalize : Localize
	{
		[SerializeField] protected TextMeshProUGUI textField;
		public TextMeshProUGUI TextField
		{
			get
			{
				if (textField == null)
				{
					textField = GetComponent<TextMeshProUGUI>();
				}
				return textField;
			}
		}

		protected override void TextSetter()
		{
			// Uses the field, not the TextField property, so nothing is written until the field is
			// assigned or TextField has been read once.
			if(textField)
			{
				Localization.SetText(key, ref textField);
			}
		}

		protected override void TextSetterWithParameters()
		{
			if(textField)
			{
				Localization.SetTextWithParameters(key, ref textField, parameters);
			}
		}
	}
}
