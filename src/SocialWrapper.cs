/*
 * Shares to Facebook either as text, posted as a link share, or as a screenshot uploaded as a
 * photo. PrepareTextForSharing and PrepareScreenShotForSharing set the message and popup text, and
 * mark ReadyToShare once the content exists. OnClickFacebookShare makes sure publish permission is
 * held through SocialMenu, then calls PostOnFacebook. sharingInProgress blocks repeat clicks until
 * the Graph or share callback answers. The class also opens the game's Facebook page when the
 * Facebook app is installed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using CalviNor;

public class SocialWrapper : MonoBehaviour
{
    private const string debugLogPrefix = "[SocialWrapper]";

    public static SocialWrapper Instance;
    /// <summary>
    /// True once text is set or a capture has finished. PostOnFacebook refuses with a failure popup
    /// while it is false.
    /// </summary>
    public bool ReadyToShare = false;
    /// <summary>
    /// Guards OnClickFacebookShare against overlapping posts. It is cleared by the share callbacks
    /// and by each Prepare call.
    /// </summary>
    private bool sharingInProgress = false;

    private string message = string.Empty;

    public string Message
    {
        get { return message; }
    }

    public string PopupDescription = string.Empty;

    /// <summary>
    /// The running capture, kept so a newer Prepare call can stop it.
    /// </summary>
    private IEnumerator screenShotCoroutine;
    /// <summary>
    /// PNG bytes of the last capture. A non-null value makes PostOnFacebook choose the photo path.
    /// </summary>
    private byte[] screenshotForSharing;
    public static MethodBool socialNetworkLoginCallback;


    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
    }

    public void PrepareTextForSharing(string text, string popupDescription)
    {
        message = text;
        PopupDescription = popupDescription;
        // Stops a pending capture and clears any earlier screenshot, so the next share posts a link
        // rather than a stale image.
        if (screenShotCoroutine != null)
        {
            StopCoroutine(screenShotCoroutine);
        }
        screenshotForSharing = null;
        // Text sharing is ready at once, unlike the screenshot path, which waits for the capture
        // to end.
        ReadyToShare = true;
        sharingInProgress = false;
    }

    /// <summary>
    /// A non-null image argument selects the photo upload, but the bytes sent are
    /// screenshotForSharing. Callers here pass that field, so the two match. The text path only
    /// logs its result and shows no popup.
    /// </summary>
    public void PostOnFacebook(string status, byte[] image = null)
    {
        if (!ReadyToShare)
        {
            ShareResultPopup(false);
            sharingInProgress = false;
            return;
        }

        if (image != null)
        {
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddBinaryData("image", screenshotForSharing, "Screenshot.png");
            FB.API("me/photos", HttpMethod.POST, delegate (IGraphResult result)
            {
                sharingInProgress = false;
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Debug.Log("FB share screenshot failed!");
                    ShareResultPopup(false);
                }
                else
                {
                    Debug.Log("FB share screenshot success!");
                    ShareResultPopup(true);
                }
            }, wwwForm);
        }
        else
        {
            FB.ShareLink(
                new System.Uri("https://share.example/app"),
                "Legends Clicker",
                status,
                new System.Uri("http://cdn.example/images/share_750X500.jpg"),
                delegate (IShareResult result)
                {
                    sharingInProgress = false;
                    if (!string.IsNullOrEmpty(result.Error))
                    {
                        Debug.Log("FB share text failed!");
                    }
                    else
                    {
                        Debug.Log("FB share text success!");
                    }
                });
        }
    }

    public void PrepareScreenShotForSharing(string description, string popupDescription)
    {
        // Sharing stays blocked until the capture ends. Until then Message still returns the
        // previous text, because message is set only on completion.
        ReadyToShare = false;
        sharingInProgress = false;
        PopupDescription = popupDescription;
        if (screenShotCoroutine != null)
        {
            StopCoroutine(screenShotCoroutine);
        }
        screenShotCoroutine = TakeScreenshotForSharing(delegate ()
        {
            message = description;
            ReadyToShare = true;
        });

        StartCoroutine(screenShotCoroutine);
    }

    /// <summary>
    /// Waits for the end of the frame so the full frame is read, stores the PNG bytes, and frees
    /// the texture before calling OnComplete.
    /// </summary>
    IEnumerator TakeScreenshotForSharing(MethodVoid OnComplete = null)
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        screenshotForSharing = tex.EncodeToPNG();
        Destroy(tex);

        if (OnComplete != null)
        {
            OnComplete();
        }
    }


    /// <summary>
    /// A second click is ignored while a share is running. If login fails or the permission is
    /// declined, SocialMenu does not call this delegate, and the next Prepare call clears
    /// sharingInProgress.
    /// </summary>
    public void OnClickFacebookShare()
    {
        if (!sharingInProgress)
        {
            sharingInProgress = true;
            if (!SocialMenu.Instance.IsPublishPermissionGranted())
            {
                SocialMenu.Instance.FBLoginWithPublishPermission(delegate ()
                {
                    if (SocialMenu.Instance.IsPublishPermissionGranted())
                    {
                        PostOnFacebook(message, screenshotForSharing);
                    }
                    else
                    {
                        sharingInProgress = false;
                    }
                });
            }
            else
            {
                PostOnFacebook(message, screenshotForSharing);
            }
        }
    }

    /// <summary>
    /// Works only on Android, through JNI. It takes the current activity's PackageManager, lists
    /// the installed packages, and compares each packageName with the given name until one matches.
    /// </summary>
    private bool checkPackageAppIsPresent(string package)
    {

        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaObject installedPackages = pm.Call<AndroidJavaObject>("getInstalledPackages", 0);

        int length = installedPackages.Call<int>("size");

        for (int i = 0; i < length; i++)
        {
            AndroidJavaObject jo = installedPackages.Call<AndroidJavaObject>("get", new object[] { i });
            string packageName = jo.Get<string>("packageName");
            if (packageName.CompareTo(package) == 0)
                return true;
        }
        return false;
    }

    public void RedirectPlayerToFacebookPage()
    {
        // The page is opened through the Facebook app's URL scheme only when that app's package is
        // installed; otherwise nothing happens.
        if (checkPackageAppIsPresent("com.facebook.katana"))
        {
            Application.OpenURL("fb://page/203000000000000/");
        }
    }

    /// <summary>
    /// Queues the popup through PopupManager rather than replacing the one on screen. The title is
    /// fixed, and only the description differs between success and failure.
    /// </summary>
    public void ShareResultPopup(bool success)
    {
        Hashtable popupInfo = new Hashtable();
        popupInfo[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
        popupInfo[PopupProperty.Title] = "txt_share";
        popupInfo[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok");
        if (success)
        {
            popupInfo[PopupProperty.Description] = "txt_shared";
        }
        else
        {
            popupInfo[PopupProperty.Description] = "txt_sorry_fail";
        }
        SceneInstance<PopupManager>.Instance.AddPopupToQueueAndShow(popupInfo);
    }
}
