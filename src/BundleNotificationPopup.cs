/*
 * Shows a countdown to the end of a bundle offer and can send the player to the shop. On the first
 * opening the end time is set to 72 hours from now and kept in the save as text, so later openings
 * count down to the same moment. The saved text is parsed back each time the popup initialises.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalviNor;

public class BundleNotificationPopup : SimplePopup
{
	[SerializeField]
	private CountDownTMPro timerText;
	private DateTime targetDate;
	private TableViewBase tableView;

	protected override void InitPopup()
	{
		if (GameSave.SubdollarEndDate == string.Empty)
		{
			// Stored with the "g" pattern, which holds only the short date and short time, so
			// seconds are dropped from the saved end.
			DateTime date = DateTime.Now.AddHours(72f);
			GameSave.SubdollarEndDate = date.ToString("g");
		}
		ParseDateTime(GameSave.SubdollarEndDate);
		timerText.FormatType = "countdownSimple";
		timerText.SetCountDown(targetDate, null, "0d 00:00:00");
		timerText.Play();
		base.InitPopup();
	}

	public override void Close()
	{
		base.Close();
	}

	public override void BackAction()
	{
		Close();
	}

	public void GoToStore()
	{
		MenuController.Instance.SwitchMenu(MenuContent.Shop);
		MenuController.Instance.SwitchToShopEffect();
        tableView = ScrollToTop("Menus/ShopMenu/ShopEffect");
		Close();

		Dictionary<string, string> articleParams = new Dictionary<string, string>();
		articleParams.Add("Current_Stage: ", PluginWrapper.Instance.FlurryParamRounding(DataCenter.Instance.CurrentStage.CurrentRound, 100));
		articleParams.Add("Prestige_Count: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.PrestigeTimes, 10));
		PluginWrapper.Instance.LogFlurryEvent("BundlePopup_Go_To_Store", articleParams);
	}

	private void ParseDateTime(string dateTime)
	{
		// If parsing fails, targetDate is left as DateTime.MinValue.
		DateTime.TryParse(dateTime, out targetDate);
		Debug.Log("BundleNotification: " + targetDate.ToString());
	}

	public TableViewBase ScrollToTop(string path)
	{
		TableViewBase tableBase = GameObject.Find(path).GetComponent<TableViewBase>();
		tableBase.TableViewScript.scrollY = 0f;
		return tableBase;
	}
}
