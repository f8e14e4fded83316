/*
 * Collects the player's birthday. The date picker reports a chosen date, which is cached and
 * shown, and the confirm button is then enabled. Confirming stores the birthday in the save,
 * passes the result of ValidateDateByStandardCOPPA(13) on the cached date to the plugin wrapper's
 * age policy, and closes the popup with InitGame's EnterGame as the close callback. The confirm
 * button starts deactivated, and EnterGame does nothing until OnDateSelected has run.
 */
using UnityEngine;
using TMPro;

public class BirthdayPopup : MonoBehaviour
{
    [SerializeField]
    protected DateSelectionView datePicker;
    [SerializeField]
    protected TextMeshProUGUI selectedDateText;
    [SerializeField]
    protected ImageSetter confirmButton;
    [SerializeField]
    protected GeneralPopupAnimation popupAnimation;

    bool isEnteredValidBirthday;
    string cachedBirthday;
    System.DateTime cachedDate;

    void Start()
    {
        confirmButton.SetStatus(ButtonStatus.Deactive);
    }

    public void Show()
    {
        popupAnimation.Show();
    }

    public void SelectDate()
    {
        if (!datePicker.gameObject.activeSelf)
        {
            datePicker.gameObject.SetActive(true);
        }
        datePicker.Show();
    }

    public void OnDateSelected(System.DateTime dt)
    {
        isEnteredValidBirthday = true;
        cachedDate = dt;
        cachedBirthday = dt.ToString();
        confirmButton.SetStatus(ButtonStatus.Normal);
        // Shown as day-month-year with a two-digit day and month, so 5 March 2001 reads
        // "05-03-2001".
        selectedDateText.text = string.Format("{0:00}-{1:00}-{2}", dt.Day, dt.Month, dt.Year);
    }

    public void EnterGame()
    {
        if (isEnteredValidBirthday)
        {
            GameSave.IsValidBirthday = true;
            GameSave.PlayerBirthday = cachedBirthday;
            PluginWrapper.Instance.SetAgePolicyByCOPPA(cachedDate.ValidateDateByStandardCOPPA(13));
            popupAnimation.Close(SceneInstance<InitGame>.Instance.EnterGame);
        }
    }

    public void ShowTerm()
    {
        PluginWrapper.Instance.ShowTermsOfService();
    }

    public void ShowPrivacyPolicy()
    {
        PluginWrapper.Instance.ShowPrivacyPolicy();
    }
}
