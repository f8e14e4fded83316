using SimpleJSON;
using UnityEngine;

namespace CalviNor
{
	/// <summary>
	/// One tutorial step on screen, set up from its JSON node; it reports its show, hide and button
	/// tap to the TutorialManager.
	/// </summary>
	public abstract class TutorialEntry : MonoBehaviour
	{
		public abstract void SetData(JSONNode data);
		public abstract void Show();
		public abstract void HandleShowAnimation();
		public abstract void Hide();
		public abstract void HandleHideAnimation();
		public abstract void ButtonOnClick();
	}
}
