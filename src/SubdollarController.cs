/*
 * Decides at startup whether to offer the subdollar item, shows its button with a 72-hour
 * deadline, and retires the offer once the deadline passes. GameSave flags carry this state across
 * sessions: ShowSubdollar marks an active offer and HaveShownSubdollar2 keeps it from coming back.
 */
using CalviNor;
using System;
using UnityEngine;

public class SubdollarController : MonoBehaviour
{
    public static SubdollarController Instance;
    private DateTime targetDate;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        InGameTimer.TimeLowUpdateEvent += EndSubdollar;
    }

    private void OnDisable()
    {
        InGameTimer.TimeLowUpdateEvent -= EndSubdollar;
    }

    private void Start()
    {
        CheckShouldShow();
    }

    private void CheckShouldShow()
    {
        // The multiplier must equal exactly 1f, so any other value keeps the offer hidden.
        if (GameSave.HighestRound > 10 && !GameSave.HaveShownSubdollar2 && GameSave.StoreDPSPermanentMultiplierSubdollar == 1f)
        {
            GameSave.ShowSubdollar = true;
            ShowSubdollar();
            Debug.Log("CheckShouldShow");
        }
        else
        {
            GameSave.ShowSubdollar = false;
        }
    }

    public void ShowSubdollar()
    {
        if (GameSave.ShowSubdollar)
        {
            SceneInstance<MainUIController>.Instance.ShowSubdollarButton();
            // The end date is written only once, so reopening the game keeps the original
            // deadline.
            if (GameSave.SubdollarEndDate == string.Empty)
            {
                DateTime endDate = DateTime.Now.AddHours(72d);
                GameSave.SubdollarEndDate = endDate.ToString("g");
                Debug.Log("ShowSubdollar: " + GameSave.SubdollarEndDate);
            }
        }
    }

    private void EndSubdollar()
    {
        if (GameSave.ShowSubdollar)
        {
            // If parsing fails, targetDate becomes DateTime.MinValue and the offer ends on this
            // tick.
            DateTime.TryParse(GameSave.SubdollarEndDate, out targetDate);
            if (DateTime.Now > targetDate)
            {
                GameSave.HaveShownSubdollar2 = true;
                GameSave.ShowSubdollar = false;
            }
        }
    }
}
