// Stand-in for the native web view plugin (WebViewObject): a device view that records the page asked for and its visibility, and reports the page loaded on a later frame; nothing is drawn and no page script runs.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> onLoaded;
    string loading;

    public string Url { get; private set; }
    public bool Visible { get; private set; }

    /// <summary>callFromJS would carry the page's messages; no page script runs here, so it is never called.</summary>
    public void Init(Action<string> callFromJS, Action<string> loaded) { onLoaded = loaded; }

    public void LoadURL(string url) { loading = url; }

    /// <summary>Nothing is drawn, so the view's place changes nothing.</summary>
    public void SetMargins(int left, int top, int right, int bottom) { }

    public void SetVisibility(bool visible) { Visible = visible; }

    void Update()
    {
        if (loading == null) return;
        Url = loading;
        loading = null;
        if (onLoaded != null) onLoaded(Url);
    }
}
