using System;
using CalviNor;
using UnityEngine;

/// <summary>
/// Shows the time left until an end time each frame; at the end it shows the end text and calls
/// back once. FormatType "countdown" always shows days ("1d 02:03:04"); any other type shows them
/// only when a day or more is left ("02:03:04").
/// </summary>
public abstract class CountDownBase : MonoBehaviour
{
    [SerializeField]
    private string formatType;

    private DateTime endTime;
    private MethodVoid callback;
    private string endText;
    private bool isPlaying;

    public string FormatType
    {
        get { return formatType; }
        set { formatType = value; }
    }

    public void SetCountDown(DateTime endTime, MethodVoid callback, string endText)
    {
        this.endTime = endTime;
        this.callback = callback;
        this.endText = endText;
    }

    public void Play()
    {
        isPlaying = true;
    }

    void Update()
    {
        if (isPlaying)
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        TimeSpan left = endTime - DateTime.Now;
        if (left.Ticks > 0)
        {
            SetText(Format(left));
            return;
        }

        isPlaying = false;
        SetText(endText);
        SystemExtensions.SafeInvoke(callback);
    }

    private string Format(TimeSpan left)
    {
        string time = string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
        if (formatType == "countdown" || left.Days > 0)
        {
            return left.Days + "d " + time;
        }
        return time;
    }

    protected abstract void SetText(string text);
}
