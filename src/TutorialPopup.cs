/*
 * Loads the tutorial page into the shared popup web view each time the popup initializes.
 */
using UnityEngine;
using CalviNor.UIAnimation;


public class TutorialPopup : CalviNor.SimplePopup
{

    #region Methods
    public override void Close()
    {
        base.Close();

    }

    protected override void InitPopup()
    {
        base.InitPopup();
        OpenTutorialWebview();

    }

    public void OpenTutorialWebview()
    {
        // The language comes from the current localization setting and the platform is always
        // android, so an English player gets the link plus ?lang=en&platform=android.
        var link = PluginWrapper.Instance.TutorialLink + string.Format("?lang={0}&platform={1}", CalviNor.Localization.language, "android");
        Debug.Log("TUTORIAL_LANGUAGE_PATH: " + link);

        PopupUIWebView.Instance.LoadUrlAsync(link);
        Debug.Log("TutorialNewsLink: " + PluginWrapper.Instance.TutorialLink);
    }
    #endregion
}
