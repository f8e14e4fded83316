/*
 * Shows and toggles the auto-save setting. OnEnable restores it from GameSave and each click flips
 * it. Enabling works only for an authenticated social user, and otherwise falls back to the
 * disabled state with a sign-in message.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using CalviNor;

public class AutoSaveButton : MonoBehaviour {
	[SerializeField] GameObject check;
	[SerializeField] Text autosaveText;

	void OnEnable()
	{
		if(GameSave.AutoSaveEnabled)
			AutoSaveEnabled(Social.localUser.authenticated);
		else
			AutoSaveDisabled(Social.localUser.authenticated);
	}

	public void OnAutoSaveClicked()
	{
		if(GameSave.AutoSaveEnabled)
			AutoSaveDisabled(Social.localUser.authenticated);
		else
			AutoSaveEnabled(Social.localUser.authenticated);
	}

	/// <summary>
	/// Virtual so that subclasses can add visuals, and the fallback call also goes through any
	/// override.
	/// </summary>
	protected virtual void AutoSaveEnabled(bool loggedInSocial)
	{
		if (loggedInSocial == true)
		{
			GameSave.AutoSaveEnabled = true;
			check.SetActive(true);
			autosaveText.text = Localization.Get("txt_autosave_enabled");
		}
		else
		{
			AutoSaveDisabled(false);
		}
	}

	protected virtual void AutoSaveDisabled(bool loggedInSocial)
	{
		GameSave.AutoSaveEnabled = false;
		check.SetActive(false);

		if(loggedInSocial == true)
			autosaveText.text = Localization.Get("txt_autosave_disabled");
		else
			autosaveText.text = Localization.Get("txt_autosave_disabled_social_google");
	}
}
