using UnityEngine;

namespace CalviNor
{
	/// <summary>
	/// Keeps one tutorial step on screen at a time: a step showing hides the one before it, a tap on
	/// the step's button hides the step, and a hidden step is switched off.
	/// </summary>
	public class TutorialManager : Singleton<TutorialManager>
	{
		[SerializeField] protected Transform targetCanvasTransform;

		protected TutorialEntry currentEntry;

		/// <summary>
		/// The canvas under which steps look for the objects they switch on and off.
		/// </summary>
		public Transform TargetCanvasTransform
		{
			get { return targetCanvasTransform; }
		}

		public void TutorialWillShow(TutorialEntry entry)
		{
			if (currentEntry != null && currentEntry != entry)
			{
				currentEntry.Hide();
			}
			currentEntry = entry;
		}

		public void TutorialDidShow(TutorialEntry entry)
		{
		}

		public void TutorialButtonOnClick(TutorialEntry entry)
		{
			entry.Hide();
		}

		public void TutorialWillHide(TutorialEntry entry)
		{
		}

		public void TutorialDidHide(TutorialEntry entry)
		{
			if (currentEntry == entry)
			{
				currentEntry = null;
			}
			entry.gameObject.SetActive(false);
		}
	}
}
