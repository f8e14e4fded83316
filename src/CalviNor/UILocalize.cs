/*
 * Localize variant that writes localized strings into a legacy UI Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
	[RequireComponent(typeof(Text))]
	public class UILocalize : Localize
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

		protected override void TextSetter()
		{
			// Checks the raw field, so text is only set once it is assigned in the Inspector or
			// filled by reading TextField.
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
