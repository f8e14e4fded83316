/*
 * Drives the settings screen by forwarding button and toggle handlers to PluginWrapper,
 * SoundManager, VoiceOverController, popups and web views. Start caches two ImageSetters for each
 * of the music, sfx, voice-over and notification buttons and paints them from GameSave. After
 * that, each toggle handler keeps its pair in step with the new setting. The update and event tab
 * sprites swap between blue and gray, and when SettingPopup raises whatsNewClosed they return to
 * the update tab.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using CalviNor;

public class SettingMenu : MonoBehaviour {
	#region obj to customize 
	[SerializeField] SettingPopup settingPopup;
	[SerializeField] GameObject musicButton;
	[SerializeField] GameObject sfxButton;
	[SerializeField] GameObject voButton;
	[SerializeField] GameObject notificationButton;
	[SerializeField] Toggle musicToggle;
	[SerializeField] Toggle sfxToggle;
	[SerializeField] Toggle voToggle;
	[SerializeField] Image eventButtonImage;
	[SerializeField] Image updateButtonImage;
	[SerializeField] Sprite blueButton;
	[SerializeField] Sprite grayButton;
	#endregion

	/// <summary>
	/// Each button has its own ImageSetter plus the one on its first child, and every path gives
	/// both the same status. They are assigned in setButtonsOnStart, so they are null until Start
	/// has run.
	/// </summary>
	ImageSetter musicButtonImage;
	ImageSetter musicButtonStop;
	ImageSetter sfxButtonImage;
	ImageSetter sfxButtonStop;
	ImageSetter voButtonImage;
	ImageSetter voButtonStop;
	ImageSetter notificationButtonImage;
	ImageSetter notificationButtonStop;

	#region inner method 
	/// <summary>
	/// The ImageSetter fields are filled first, because ToggleMusic, ToggleSfx and ToggleVO use
	/// them as soon as they are called.
	/// </summary>
	void Start() {
		setButtonsOnStart();

		musicToggle.isOn = GameSave.MusicOn;
		sfxToggle.isOn = GameSave.SfxOn;
		voToggle.isOn = GameSave.VoiceOverOn;
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while the
	/// component is active, so re-enabling does not stack calls.
	/// </summary>
	void OnEnable() {
		settingPopup.whatsNewClosed += WhatsNewClosed;
	}

	void OnDisable() {
		settingPopup.whatsNewClosed -= WhatsNewClosed;
	}
	#endregion

	#region plugin wrapper
	public void ShowCustomerSupport(){
		PluginWrapper.Instance.ShowCustomerSupport();
	}

	public void ShowPrivacyPolicy(){
		PluginWrapper.Instance.ShowPrivacyPolicy();
	}

	public void ShowMoreApps(){
		PluginWrapper.Instance.ShowMoreApps();
	}


	public void ShowTutorial(){
		PluginWrapper.Instance.ShowTutorial();
	}

	public void RestorePurchase(){
		PluginWrapper.Instance.PurchaseRestore();
	}

	public void ShowStory(){
		StartCoroutine(LoadOpeningScene());
	}

	public void ShowFBPage(){
		PluginWrapper.Instance.ShowFBPage();
	}

	/// <summary>
	/// LoadSceneAsync with only a name uses single mode, which replaces the current scene. The
	/// choice between the two opening scenes depends on whether the player is on the first journey.
	/// </summary>
	private IEnumerator LoadOpeningScene() {
		string openingSceneName = GameSave.IsFirstJourney ? "opening" : "opening 2";

		yield return SceneManager.LoadSceneAsync(openingSceneName);
	}
	#endregion

	/// <summary>
	/// Sets the language used at runtime, saves it so it persists, and refreshes the plugin's news
	/// links for the same language.
	/// </summary>
	public void ChangeLanguages(string language){
		Localization.language = language;
		GameSave.GameLanguage = language;
		PluginWrapper.Instance.SetNewsLinks (language);
	}

	/// <summary>
	/// Whatever SoundManager does with the flag, the icon pair becomes Normal for on and Deactive
	/// for off. ToggleSfx and ToggleVO follow the same pattern.
	/// </summary>
	public void ToggleMusic(bool isOn) {
		SoundManager.Instance.ToggleMusic(isOn);
		if (isOn) {
			musicButtonImage.SetStatus(ButtonStatus.Normal);
			musicButtonStop.SetStatus(ButtonStatus.Normal);
		} else {
			musicButtonImage.SetStatus(ButtonStatus.Deactive);
			musicButtonStop.SetStatus(ButtonStatus.Deactive);
		}
	}

	public void ToggleSfx(bool isOn) {
		SoundManager.Instance.ToggleSFX(isOn);
		if (isOn) {
			sfxButtonImage.SetStatus(ButtonStatus.Normal);
			sfxButtonStop.SetStatus(ButtonStatus.Normal);
		} else {
			sfxButtonImage.SetStatus(ButtonStatus.Deactive);
			sfxButtonStop.SetStatus(ButtonStatus.Deactive);
		}
	}

	public void ToggleVO(bool isOn) {
		VoiceOverController.Instance.ToggleVO(isOn);
		if (isOn) {
			voButtonImage.SetStatus(ButtonStatus.Normal);
			voButtonStop.SetStatus(ButtonStatus.Normal);
		} else {
			voButtonImage.SetStatus(ButtonStatus.Deactive);
			voButtonStop.SetStatus(ButtonStatus.Deactive);
		}
	}

	/// <summary>
	/// Turning notifications off happens at once. Turning them on goes through the math gate popup,
	/// and the icons and the saved flag change only inside the delegate it is given, so the setting
	/// stays off until that callback runs.
	/// </summary>
	public void ToggleNotification() {
		if (GameSave.NotificationOn) {
			notificationButtonImage.SetStatus(ButtonStatus.Deactive);
			notificationButtonStop.SetStatus(ButtonStatus.Deactive);
			GameSave.NotificationOn = false;
		} else {
			SceneInstance<PopupManager>.Instance.HandleShowMathGatePopup(delegate {
				notificationButtonImage.SetStatus (ButtonStatus.Normal);
				notificationButtonStop.SetStatus (ButtonStatus.Normal);
				GameSave.NotificationOn = true;
			});
		}
	}

	/// <summary>
	/// Each of the four buttons must have at least one child, because GetChild(0) throws otherwise.
	/// That first child must carry the stop overlay's ImageSetter.
	/// </summary>
	void setButtonsOnStart(){
		musicButtonImage = musicButton.GetComponent<ImageSetter>();
		musicButtonStop = musicButton.transform.GetChild(0).GetComponent<ImageSetter>();
		sfxButtonImage = sfxButton.GetComponent<ImageSetter>();
		sfxButtonStop = sfxButton.transform.GetChild(0).GetComponent<ImageSetter>();
		voButtonImage = voButton.GetComponent<ImageSetter>();
		voButtonStop = voButton.transform.GetChild(0).GetComponent<ImageSetter>();
		notificationButtonImage = notificationButton.GetComponent<ImageSetter>();
		notificationButtonStop = notificationButton.transform.GetChild(0).GetComponent<ImageSetter>();

		if(GameSave.MusicOn){
			musicButtonImage.SetStatus(ButtonStatus.Normal);
			musicButtonStop.SetStatus(ButtonStatus.Normal);
		}
		else {
			musicButtonImage.SetStatus(ButtonStatus.Deactive);
			musicButtonStop.SetStatus(ButtonStatus.Deactive);
		}

		if(GameSave.SfxOn){
			sfxButtonImage.SetStatus(ButtonStatus.Normal);
			sfxButtonStop.SetStatus(ButtonStatus.Normal);
		}
		else {
			sfxButtonImage.SetStatus(ButtonStatus.Deactive);
			sfxButtonStop.SetStatus(ButtonStatus.Deactive);
		}

		if(GameSave.VoiceOverOn){
			voButtonImage.SetStatus(ButtonStatus.Normal);
			voButtonStop.SetStatus(ButtonStatus.Normal);
		}
		else {
			voButtonImage.SetStatus(ButtonStatus.Deactive);
			voButtonStop.SetStatus(ButtonStatus.Deactive);
		}

		if(GameSave.NotificationOn){
			notificationButtonImage.SetStatus(ButtonStatus.Normal);
			notificationButtonStop.SetStatus(ButtonStatus.Normal);
		}
		else {
			notificationButtonImage.SetStatus(ButtonStatus.Deactive);
			notificationButtonStop.SetStatus(ButtonStatus.Deactive);
		}
	}

	public void ShowNews(){
		PluginWrapper.Instance.ShowNews();
	}

	/// <summary>
	/// Does nothing while offline, so the tab highlight changes only when a web view is actually
	/// shown. Blue marks the active tab, and OpenEventWebview does the reverse.
	/// </summary>
	public void OpenUpdateWebview() {
		if (PluginWrapper.Instance.IsNetworkAvailable) {
			SettingUIWebView.Instance.ShowUpdateWebview ();
			updateButtonImage.sprite = blueButton;
			eventButtonImage.sprite = grayButton;
		}
	}

	public void OpenEventWebview() {
		if (PluginWrapper.Instance.IsNetworkAvailable) {
			SettingUIWebView.Instance.ShowEventWebview ();
			updateButtonImage.sprite = grayButton;
			eventButtonImage.sprite = blueButton;
		}
	}

	/// <summary>
	/// Restores the default highlight, with the update tab blue and the event tab gray.
	/// </summary>
	public void WhatsNewClosed() {
		updateButtonImage.sprite = blueButton;
		eventButtonImage.sprite = grayButton;
	}

	public void ShareToFacebook()
	{
		SocialMenu.Instance.ShowFacebookSharePopup();
	}
}
