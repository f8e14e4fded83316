using System;
using System.Collections;
using UnityEngine;

public class BundleButton : MonoBehaviour
{
	[SerializeField] private CountDownTMPro timerText;

	private DateTime targetDate;

	// Subscribed for the button's whole life, so a date received while it is hidden still reaches it.
	void Awake()
	{
		PluginWrapper.OnEventDateReceived += OnEventDateReceived;
	}

	void OnDestroy()
	{
		PluginWrapper.OnEventDateReceived -= OnEventDateReceived;
	}

	// Use this for initialization
	void Start ()
	{
		// The end date may still be empty here; the date then stays at its default and the
		// countdown ends at once and hides the button until a date is received.
		ParseDateTime(GameSave.EasterEventEndDate);
		timerText.FormatType = "countdownSimple";
		timerText.SetCountDown(targetDate, HideButton, "0d 00:00:00");
		timerText.Play();
	}

	/// <summary>
	/// A newly received date shows the button again and restarts the timer, which hides it when the
	/// date is reached.
	/// </summary>
	private void OnEventDateReceived()
	{
		if (GameSave.EasterEventEndDate != String.Empty)
		{
			Debug.Log("EVENT DATA RECIEVED. PARSING ENDDATE: " + GameSave.EasterEventEndDate);
			ParseDateTime(GameSave.EasterEventEndDate);
			gameObject.SetActive(true);
			timerText.FormatType = "countdown";
			timerText.SetCountDown(targetDate, HideButton, "0d 00:00:00");
			timerText.Play();
		}
		else
		{
			Debug.Log("GS_EasterEventEndDate: " + GameSave.EasterEventEndDate);
		}
	}

	public void OpenBundlePopup()
	{
		Hashtable propTable = new Hashtable();
		propTable[PopupProperty.Prefab] = SceneInstance<CalviNor.PopupManager>.Instance.GetPopupPrefab(PopupPrefab.TripleDpsPopup);
		SceneInstance<CalviNor.PopupManager>.Instance.ShowPopup(propTable);
	}

	/// <summary>
	/// A failed parse leaves targetDate at DateTime's default value.
	/// </summary>
	private DateTime ParseDateTime(string dateTime)
	{
		string dtToParse = dateTime;
		if (DateTime.TryParse(dtToParse, out targetDate))
		{
			return targetDate;
		}
		else
		{
			return targetDate;
		}
	}

	void HideButton()
	{
		gameObject.SetActive(false);
	}
}
