/*
 * Counts down to the end date saved in GameSave, and asks MainUIController to hide the button when
 * the timer ends.
 */
using UnityEngine;
using TMPro;
using CalviNor;
using System;

public class SubdollarButton : MonoBehaviour {
	#region obj to customize

	[SerializeField] CountDownTMPro timerText;

	#endregion

	DateTime targetDate;
	
	void Start(){
		ParseDateTime (GameSave.SubdollarEndDate);
		timerText.FormatType = "countdownSimple";
		timerText.SetCountDown(targetDate, SceneInstance<MainUIController>.Instance.HideSubdollarButton, "0d 00:00:00");
		timerText.Play();
	}

	/// <summary>
	/// TryParse writes straight into targetDate, so if the string is malformed the field is left at
	/// DateTime.MinValue. Both paths return that field.
	/// </summary>
	private DateTime ParseDateTime(string dateTime) {
		string text = dateTime;
		if(DateTime.TryParse(text, out targetDate)) {
			return targetDate;
		}
		return targetDate;
	}
}
