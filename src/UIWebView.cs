using System;
using UnityEngine;

/// <summary>
/// A native web view over the game: loads a page, tells when it has loaded and passes on the
/// messages the page sends to the game.
/// </summary>
public class UIWebView : MonoBehaviour
{
    public event Action<string> CallFromJSEvent;
    public event Action<string> CallOnLoadedEvent;

    protected WebViewObject webViewObject;

    protected virtual void Awake()
    {
        webViewObject = gameObject.AddComponent<WebViewObject>();
        webViewObject.Init(
            message => { if (CallFromJSEvent != null) CallFromJSEvent(message); },
            url => { if (CallOnLoadedEvent != null) CallOnLoadedEvent(url); });
    }

    protected virtual void OnEnable()
    {
    }

    /// <summary>
    /// The native view does not go away with its object, so it is hidden here.
    /// </summary>
    protected virtual void OnDisable()
    {
        webViewObject.SetVisibility(false);
    }

    /// <summary>
    /// The page loads in the background; CallOnLoadedEvent tells when it is there.
    /// </summary>
    public void LoadUrlAsync(string url)
    {
        webViewObject.LoadURL(url);
    }

    public void SetMargin(int left, int top, int right, int bottom)
    {
        webViewObject.SetMargins(left, top, right, bottom);
    }
}
