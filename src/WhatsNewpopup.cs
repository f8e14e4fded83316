/*
 * Shows news in the shared popup web view with two tabs, event news and update news. Each tab
 * loads its link and colours the buttons blue for the active tab and gray for the other. While the
 * popup is enabled it listens for messages from the page's JavaScript and opens the Facebook page
 * on request. A don't-show-again checkbox, if ticked when the popup closes, saves the current news
 * version.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CalviNor;
using System;

public class WhatsNewPopup : CalviNor.SimplePopup
{
    #region Serialized Variables

   [SerializeField] Image check;
   [SerializeField] Sprite blueButton;
   [SerializeField] Sprite grayButton;
   [SerializeField] Image eventButtonImage;
   [SerializeField] Image updateButtonImage;

   #endregion

   #region private variables

   private bool boxIsChecked;

   #endregion

   #region MonoBehaviours

    protected override void OnEnable()
    {
        base.OnEnable();
        // Errors while subscribing are only logged, so enabling goes on. The matching unsubscribe
        // in OnDisable stops the handler from running while the popup is hidden.
        try
        {
            PopupUIWebView.Instance.CallFromJSEvent += WebViewCallExternal;
        }
        catch(Exception exp)
        {
            Debug.LogException(exp);
        }
    }

    /// <summary>
    /// Called when the object is disable.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        try
        {
            PopupUIWebView.Instance.CallFromJSEvent -= WebViewCallExternal;
        }
        catch(Exception exp)
        {
            Debug.LogException(exp);
        }
    }

    #endregion

    #region Methods

    public void DontShowAgain()
    {
        // The check image and boxIsChecked always toggle together, so the flag mirrors what the
        // player sees.
        if (!check.enabled)
        {
            check.enabled = true;
            boxIsChecked = true;
        }
        else
        {
            check.enabled = false;
            boxIsChecked = false;
        }
    }

    public override void Close()
    {
        base.Close();
    
        // If the box is unticked, the saved news version is left as it was.
        if (boxIsChecked)
        {
            GameSave.NewsVersion = PluginWrapper.Instance.NewsVersionNum;
        }
    }

    public void OpenUpdateWebview()
    {
        PopupUIWebView.Instance.LoadUrlAsync(PluginWrapper.Instance.UpdateNewsLink);
        Debug.Log("UpdateNewsLink: " + PluginWrapper.Instance.UpdateNewsLink);
        updateButtonImage.sprite = blueButton;
        eventButtonImage.sprite = grayButton;
    }

    public void OpenEventWebview()
    {
        PopupUIWebView.Instance.LoadUrlAsync(PluginWrapper.Instance.EventNewsLink);
        Debug.Log("EventNewsLink: " + PluginWrapper.Instance.EventNewsLink);
        updateButtonImage.sprite = grayButton;
        eventButtonImage.sprite = blueButton;
    
    }

    #endregion

    #region Event Handler

    /// <summary>
    /// Call when popup tween finish.
    /// </summary>
    public override void PopupDidShow()
    {
        // The event tab is the default, loaded once the show tween finishes.
        OpenEventWebview(); 
    }

    public void WebViewCallExternal(string msg)
    {
        switch (msg)
        {
            // Messages "facebook" and " facebook" with a leading space are both accepted. The page
            // opens only if IsValidAge is true, and other messages are ignored.
            case " facebook":
            case "facebook":
                if (PluginWrapper.Instance.IsValidAge)
                {
                    Debug.Log("WhatsNewExternal");
                    PluginWrapper.Instance.ShowFBPage();
                }
                break;
            default: break;
        }   
    }

    #endregion // Event Handler
}
