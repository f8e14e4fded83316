/*
 * Lets the player edit a display name in a popup opened with a Hashtable of parameters. InitPopup
 * reads the event and the current name. PopupDidShow fills the input field and wires the buttons.
 * The OK handler then either reports a rejected name or closes and hands the new name to
 * FuelSDKUIManager.UpdateUserName.
 */
using UnityEngine;
using UnityEngine.UI;
using FuelSDKIntegration.UIManager;
using FuelSDKIntegration.Structures;
using System.Text.RegularExpressions;

public class EditYourNamePopup : CalviNor.SimplePopup
{
	[SerializeField]
	protected Button okButton;

	[SerializeField]
	protected Button cancelButton;

	[SerializeField]
	private InputField userNameInputField;

	private CalviNor.ButtonFormat bfConfirm;
	private CalviNor.ButtonFormat bfDismiss;

	private string userName = string.Empty;  
	private IgniteEvent localEventData = new IgniteEvent();

	protected override void InitPopup()
	{
		base.InitPopup();
		if (parameters.ContainsKey("eventData"))
		{
			localEventData = parameters["eventData"] as IgniteEvent;
		}
		if (parameters.ContainsKey("userName"))
		{
			 userName = parameters["userName"].ToString(); 
		}		
	}

	public override void PopupDidShow()
	{
		base.PopupDidShow();
        userNameInputField.text = userName;

        bfConfirm = (CalviNor.ButtonFormat)parameters[PopupProperty.ConfirmButton];
		// Listeners are cleared before adding, so showing the popup again does not stack duplicate
		// handlers.
		okButton.onClick.RemoveAllListeners();
		okButton.onClick.AddListener(ChangeNameCallback);

		bfDismiss = (CalviNor.ButtonFormat)parameters[PopupProperty.DismissButton];
		cancelButton.onClick.RemoveAllListeners();
		cancelButton.onClick.AddListener(base.Close);
		cancelButton.onClick.AddListener(bfDismiss.ButtonAction.Invoke);
	}

	
	/// <summary>
	/// Back acts like Cancel by invoking its listeners: close first, then the dismiss action.
	/// </summary>
	public override void BackAction()
	{
		cancelButton.onClick.Invoke();
	}

	void ChangeNameCallback()
	{
		string inputValue = this.userNameInputField.text;
		if (VerifyInput(inputValue))
		{
			FuelSDKUIManager.Instance.ShowNotAcceptedNamePopup(localEventData);
		}
		else
		{
			base.Close();			
			FuelSDKUIManager.Instance.UpdateUserName(localEventData, inputValue);
		}
	}

	/// <summary>
	/// Returns true when the text contains a match, and the caller treats true as rejection. \p{Cs}
	/// matches any surrogate code unit, so any character outside the Basic Multilingual Plane is
	/// rejected. For example, "Ann" gives false and is accepted.
	/// </summary>
	bool VerifyInput(string value)
    {
		Regex regexEmoji = new Regex(@"(\p{Cs}|\uD83C[\uDF00-\uDFFF]|\uD83D[\uDC00-\uDEFF]|\uD83E[\uDD10-\uDDC0]|[\u2600-\u27BF])");
		if (regexEmoji.IsMatch(value)) return true;
        return false;
    }
}
