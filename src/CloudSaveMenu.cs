/*
 * Exposes itself through a static Instance set in Awake, and passes its two buttons on to the
 * cloud save manager's upload popup and saved-game fetch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using CalviNor;

public class CloudSaveMenu: MonoBehaviour
{
	
	public static CloudSaveMenu Instance;
	
	void Awake()
	{
		Instance = this;
	}

	public void OnCloudSaveUploadButtonPressed()
	{
		Singleton<PGCloudSavedGameManager>.Instance.SaveToCloudPopup();
	}

	public void OnCloudSaveDownloadButtonPressed()
	{
		Singleton<PGCloudSavedGameManager>.Instance.FetchSavedGames();
	}

}
