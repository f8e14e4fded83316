/*
 * Adds a timer icon to the auto-save toggle and sets it before the base logic runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class CloudSaveMenuAutoSave : AutoSaveButton 
{
	[SerializeField] Sprite timerEnabled = null;
	[SerializeField] Sprite timerDisabled = null;
	[SerializeField] Image timer = null;

	protected override void AutoSaveDisabled(bool loggedInSocial)
	{
		timer.sprite = timerDisabled;
		base.AutoSaveDisabled(loggedInSocial);
	}

	/// <summary>
	/// If the user is not signed in, the base method calls the overridden AutoSaveDisabled, so the
	/// icon ends up as timerDisabled.
	/// </summary>
	protected override void AutoSaveEnabled(bool loggedInSocial)
	{
		timer.sprite = timerEnabled;
		base.AutoSaveEnabled(loggedInSocial);
	}
}
