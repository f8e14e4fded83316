using UnityEngine;

namespace CalviNor
{
	/// <summary>
	/// Keeps a text field showing the text of its key, with optional format parameters, and
	/// refreshes it whenever the language changes. Subclasses write into their own field type.
	/// </summary>
	public class Localize : MonoBehaviour
	{
		[SerializeField] protected string key;
		protected object[] parameters;

		public string Key
		{
			get { return key; }
			set { Set(value); }
		}

		protected virtual void OnEnable()
		{
			Localization.LocalizeUpdate += UpdateText;
			UpdateText();
		}

		protected virtual void OnDisable()
		{
			Localization.LocalizeUpdate -= UpdateText;
		}

		public void Set(string key, params object[] parameters)
		{
			this.key = key;
			this.parameters = parameters;
			UpdateText();
		}

		private void UpdateText()
		{
			if (parameters != null && parameters.Length > 0)
			{
				TextSetterWithParameters();
			}
			else
			{
				TextSetter();
			}
		}

		protected virtual void TextSetter()
		{
		}

		protected virtual void TextSetterWithParameters()
		{
		}
	}
}
