using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The birthday picker of the popup it sits in: the player moves the day, month and year, and Done
/// hands the date to that popup's OnDateSelected.
/// </summary>
public class DateSelectionView : MonoBehaviour
{
    [SerializeField]
    private Text dateText;

    private DateTime date = DateTime.Today;

    public void Show()
    {
        UpdateDateText();
    }

    public void AddDays(int days)
    {
        date = date.AddDays(days);
        UpdateDateText();
    }

    public void AddMonths(int months)
    {
        date = date.AddMonths(months);
        UpdateDateText();
    }

    public void AddYears(int years)
    {
        date = date.AddYears(years);
        UpdateDateText();
    }

    public void Done()
    {
        gameObject.SetActive(false);
        transform.parent.SendMessage("OnDateSelected", date);
    }

    private void UpdateDateText()
    {
        dateText.text = string.Format("{0:00}-{1:00}-{2}", date.Day, date.Month, date.Year);
    }
}
