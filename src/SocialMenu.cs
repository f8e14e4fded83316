/*
 * Connects the game to Facebook. It handles SDK start-up, login with read or publish permissions,
 * token refresh, invites, screenshot and score posting, and loading the player's and friends'
 * profiles and pictures. Start runs Init only for a valid age. Init leads to OnInitComplete, which
 * refreshes the token and, if read permissions are held, calls GetFacebookData. GetFacebookData
 * fires the self and friends Graph requests and starts MissionListener. The Graph callbacks and
 * the picture downloads advance the shared counters totalMission and finishedMission.
 * MissionListener polls those counters until the work is done, then runs the caller's callback or
 * logs out.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;
using CalviNor;

public class SocialMenu : MonoBehaviour
{
    /// <summary>
    /// IsReadPermissionGranted returns true only when the current token holds every entry here, so
    /// adding an entry makes earlier logins count as lacking it.
    /// </summary>
    private List<string> readPermission = new List<string>() { "public_profile", "email", "user_friends" };
    private List<string> publishPermission = new List<string>() { "publish_actions" };
    /// <summary>
    /// Each login kind keeps a single pending callback, and each new login call replaces it,
    /// clearing it when none is given.
    /// </summary>
    private MethodVoid LoginWithPublishPermissionCallbackAction;
    private MethodVoid LoginWithReadPermissionCallbackAction;
    private MethodVoid GetPlayerInfoCallbackAction;
    /// <summary>
    /// Blocks a second InviteFriends call while a deep-link request is pending. The flag is cleared
    /// on a link error or right after the invite dialog is called.
    /// </summary>
    protected bool fbRequesting = false;
    private SimplePopup leaderboardPopup;

    /// <summary>
    /// Set in Awake, so the last SocialMenu to wake is the one other code reaches.
    /// </summary>
    public static SocialMenu Instance;
    public Player GamePlayer;

    /// <summary>
    /// Size of the sprite cut from each downloaded picture, matching the 128x128 size asked for in
    /// the Graph field strings.
    /// </summary>
    private int picWidth = 128;
    private int picHeight = 128;

    /// <summary>
    /// Number of units to wait for: 1 for the player's own profile, plus one per friend once the
    /// first friends response arrives.
    /// </summary>
    private int totalMission;
    /// <summary>
    /// Advanced once per finished unit: each error, each profile whose picture is skipped, and each
    /// picture download once it ends.
    /// </summary>
    private int finishedMission;
    /// <summary>
    /// Seconds between MissionListener checks of the counters.
    /// </summary>
    private float updateMissionTime = 0.5f;
    /// <summary>
    /// True once the friend count is known or the friends request failed, so a match of the
    /// counters before then is not taken as completion.
    /// </summary>
    private bool isStartCountMission;
    private bool isFinishMission;
    /// <summary>
    /// Set by any failed Graph request, so MissionListener logs out instead of running the
    /// callback.
    /// </summary>
    private bool abortMission;
    /// <summary>
    /// Kept so MissionListener can stop its own coroutine.
    /// </summary>
    private IEnumerator fbListener;

    /// <summary>
    /// Rebuilt from scratch on every successful friends response, so it holds only the latest
    /// friend list.
    /// </summary>
    private List<Player> playerList;

    public List<Player> PlayerList
    {
        get { return playerList; }
    }

    /// <summary>
    /// Ids of friends whose picture download was started. The player's own id is never added, so
    /// GetPicture picks only among friends.
    /// </summary>
    private List<string> playerPicList = new List<string>();
    /// <summary>
    /// Picture sprites keyed by Facebook id, filled by DownLoadPicture. A key already present stops
    /// that picture from being downloaded again.
    /// </summary>
    public Dictionary<string, Sprite> playerPic = new Dictionary<string, Sprite>();

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // With an invalid age nothing here starts Facebook, so Init must be called from elsewhere.
        if (PluginWrapper.Instance.IsValidAge)
        {
            Instance.Init();
        }
    }

    public void Init()
    {
        // An already-initialized SDK skips FB.Init and goes straight to the post-init step, which
        // also runs when Init is called more than once.
        if (FB.IsInitialized)
        {
            Debug.Log("FB already initialized");
            OnInitComplete();
        }
        else
        {
            CallFBInit();
        }
    }

    #region Login / Logout

    /// <summary>
    /// A null callback clears the previous one, so an earlier caller's callback cannot run after
    /// this login.
    /// </summary>
    public void FBLoginWithReadPermission(MethodVoid callback = null)
    {
        if (callback != null)
        {
            LoginWithReadPermissionCallbackAction = callback;
        }
        else
        {
            LoginWithReadPermissionCallbackAction = null;
        }
        FB.LogInWithReadPermissions(readPermission, LoginWithReadPermissionCallback);
    }

    public void FBLoginWithPublishPermission(MethodVoid callback = null)
    {
        if (callback != null)
        {
            LoginWithPublishPermissionCallbackAction = callback;
        }
        else
        {
            LoginWithPublishPermissionCallbackAction = null;
        }
        FB.LogInWithPublishPermissions(publishPermission, LoginWithPublishPermissionCallback);
    }

    /// <summary>
    /// An error is only logged. A successful login that lacks any read permission runs nothing.
    /// GetSelfFacebookData's response also moves the shared mission counters even when no listener
    /// is running.
    /// </summary>
    void LoginWithReadPermissionCallback(ILoginResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (IsReadPermissionGranted())
        {
            GetSelfFacebookData();

            if (LoginWithReadPermissionCallbackAction != null)
            {
                LoginWithReadPermissionCallbackAction();
            }
        }
    }

    /// <summary>
    /// The stored callback runs only when every publish permission was granted, so a declined or
    /// failed login never calls it.
    /// </summary>
    void LoginWithPublishPermissionCallback(ILoginResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
        }
        else if (IsPublishPermissionGranted())
        {
            Debug.Log("PublishPermissionGranted");

            if (LoginWithPublishPermissionCallbackAction != null)
            {
                Debug.Log("Callbackaction");
                LoginWithPublishPermissionCallbackAction();
            }
            Debug.Log("null reported");
        }
    }

    /// <summary>
    /// Returns false when not logged in, else checks each listed permission in order against the
    /// current token. For example, a token holding only public_profile and email fails at
    /// user_friends.
    /// </summary>
    public bool IsReadPermissionGranted()
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("[IsReadPermissionGranted]have not logged into Facebook");
            return false;
        }

        foreach (string perm in readPermission)
        {
            if (!AccessToken.CurrentAccessToken.Permissions.Contains(perm))
            {
                Debug.Log("[IsReadPermissionGranted]does not have permission:" + perm);
                return false;
            }
        }

        Debug.Log("[IsReadPermissionGranted]have all read permissions");
        return true;
    }

    public bool IsPublishPermissionGranted()
    {
        if (!FB.IsLoggedIn)
        {
            Debug.Log("[IsPublishPermissionGranted]have not logged into Facebook");
            return false;
        }

        foreach (string perm in publishPermission)
        {
            if (!AccessToken.CurrentAccessToken.Permissions.Contains(perm))
            {
                Debug.Log("[IsPublishPermissionGranted]does not have permission:" + perm);
                return false;
            }
        }

        Debug.Log("[IsPublishPermissionGranted]have all publish permissions");
        return true;
    }

    /// <summary>
    /// Refreshes the token, then calls successCallback or failureCallback depending on
    /// result.Error. postUpdateCallback always runs last, after either branch. Null callbacks are
    /// skipped.
    /// </summary>
    public void UpdateFacebookAccessToken(MethodVoid successCallback = null, MethodVoid failureCallback = null, MethodVoid postUpdateCallback = null)
    {
        FB.Mobile.RefreshCurrentAccessToken(delegate (IAccessTokenRefreshResult result)
        {
            Debug.Log("[UpdateFacebookAccessToken]" + result.ToString());
            if (result.Error == null)
            {
                if (successCallback != null)
                {
                    successCallback();
                }
            }
            else
            {
                if (failureCallback != null)
                {
                    failureCallback();
                }
            }

            if (postUpdateCallback != null)
            {
                postUpdateCallback();
            }
        });
    }

    public void OnLoginButtonClick()
    {
        if (!FB.IsLoggedIn)
        {
            FBLoginWithReadPermission();
        }
        else
        {
            OnLogoutButtonClicked();
        }
    }

    public void OnLogoutButtonClicked()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    #endregion

    #region Share

    /// <summary>
    /// Gets a deep link from the plugin wrapper and opens the Facebook app-invite dialog with it.
    /// shareMessage is only written to the log; the invite receives the link Uri and a null preview
    /// image.
    /// </summary>
    public void InviteFriends()
    {
        UnityEngine.Debug.Log("fbrequesting: " + fbRequesting);
        if (!fbRequesting)
        {
            fbRequesting = true;
            PluginWrapper.Instance.GetDeepLink(delegate(string url, string error) {
                if (error != null)
                {
                    fbRequesting = false;
                    Debug.LogError("Branch.getShortURL failed: " + error);
                }
                else
                {
                    UnityEngine.Debug.Log("Branch: " + url);
                    Uri uri = new Uri(url);
                    Debug.Log("Branch.getShortURL shared params: " + url);
                    string shareMessage = string.Format(
                        Localization.Get("txt_invite_msg"),
                        PlayFabManager.Instance.SelfFriendCode, 
                        Localization.Get("txt_app_name"),
                        url);
                    Debug.Log("Share message: " + shareMessage);
                    FB.Mobile.AppInvite(
                        uri,
                        null,
                        InviteCallback
                        );
                    // Cleared as soon as AppInvite is called, not when InviteCallback answers, so
                    // a new invite can start while the dialog is still open.
                    fbRequesting = false;
                }
            });
        }
    }

    private void InviteCallback(IAppInviteResult result)
    {
        UnityEngine.Debug.Log("FB Invite: " + result.RawResult);
    }

    /// <summary>
    /// Does nothing before the SDK is initialized, and shows the no-internet popup without network.
    /// Otherwise it refreshes the token, logging out if the refresh fails, and runs callback
    /// afterwards in either case.
    /// </summary>
    public void PublishScreenshot()
    {
        if (!FB.IsInitialized)
        {
            return;
        }
        else if (!AppDataManager.IsNetworkReachable)
        {
            SceneInstance<PopupManager>.Instance.NoInternetPopup();
        }
        else
        {
            UpdateFacebookAccessToken(null, FB.LogOut, callback);
        }

        // After a failed refresh the logout has already run, so this falls to the publish-login
        // branch. The action rechecks the permission because the login callback can follow a login
        // that changed nothing.
        void callback()
        {
            MethodVoid performAction = delegate ()
            {
                if (IsPublishPermissionGranted())
                {
                    // PopFrame receives the capture as its completion delegate, so the screenshot
                    // is taken only after the frame is shown.
                    ShareSelfieContainer.Instance.Controller.PopFrame(delegate { StartCoroutine( TakeScreenshot()); });
                }
            };

            if (FB.IsLoggedIn && IsPublishPermissionGranted())
            {
                performAction();
            }
            else
            {
                FBLoginWithPublishPermission(performAction);
            }
        }
    }

    /// <summary>
    /// Captures the screen, uploads it as a photo, and logs an analytics event. The event is logged
    /// right after the request is sent, whatever the upload's outcome.
    /// </summary>
    IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame lets ReadPixels read the fully rendered image rather
        // than a partly drawn buffer.
        yield return new WaitForEndOfFrame();

        Debug.Log("Taking Screenie");

        var width = Screen.width;
        var height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] screenshot = tex.EncodeToPNG();
        Destroy(tex);

        // The pixels are already read, so the visual effect started here does not appear in the
        // uploaded image.
        ShareSelfieContainer.Instance.Controller.TakeScreenShotEffect();

        WWWForm wwwForm = new WWWForm();
        wwwForm.AddBinaryData("image", screenshot, "Screenshot.png");
        wwwForm.AddField("message", string.Empty);

        // The Graph answer goes to ScreenShotCallback, and the message field is sent empty.
        FB.API("me/photos", HttpMethod.POST, ScreenShotCallback, wwwForm);

        Dictionary<String, String> param = new Dictionary<String, String>();
        // The parameter key is used exactly as written, colon and trailing space included.
        param.Add("Highest_Stage: ", PluginWrapper.Instance.FlurryParamRounding(GameSave.HighestRound));
        PluginWrapper.Instance.LogFlurryEvent("Share_Statistics", param);
    }

    /// <summary>
    /// The frame is hidden first so it goes away on every outcome, including errors; the success
    /// popup opens only on a successful answer.
    /// </summary>
    private void ScreenShotCallback(IGraphResult result)
    {
        ShareSelfieContainer.Instance.Controller.HideFrame();
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("[ScreenShotCallback]Error Response:\n" + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("[ScreenShotCallback]Success Response:\n" + result.RawResult);
            ShareSuccessPopup();
        }
        else if (result.Texture != null)
        {
            Debug.Log("[ScreenShotCallback]Success Response: texture\n");
            ShareSuccessPopup();
        }
        else
        {
            Debug.Log("[ScreenShotCallback]Empty Response\n");
        }
    }

    /// <summary>
    /// Posts the score to the player's Graph scores; the result is only logged.
    /// </summary>
    public void PublishScore(int score)
    {
        Dictionary<string, string> scoreData = new Dictionary<string, string>();
        scoreData.Add("score", score.ToString());

        FB.API("/me/scores", HttpMethod.POST, delegate (IGraphResult result)
        {
            if (result.Error != null)
            {
                Debug.Log("Error Response:\n" + result.Error);
            }
            else
            {
                Debug.Log("Publish Success!");
            }
        }, scoreData);
    }

    #endregion

    #region Data processing

    /// <summary>
    /// Resets the mission counters, sends both Graph requests, then starts the listener.
    /// totalMission starts at 1 for the player's own profile; friends are added when their list
    /// arrives.
    /// </summary>
    public void GetFacebookData(MethodVoid callback)
    {
        totalMission = 1;
        finishedMission = 0;
        isStartCountMission = false;
        isFinishMission = false;
        abortMission = false;

        GetSelfFacebookData();
        GetFriendsFacebookData();
        // Stored before starting so MissionListener can stop itself through the same reference.
        fbListener = MissionListener(callback);
        StartCoroutine(fbListener);
    }

    /// <summary>
    /// Checks the counters every updateMissionTime seconds. With 3 friends, 2 of them with real
    /// pictures, and a real self picture, total becomes 1 + 3 = 4. The one silhouette friend and
    /// the 3 downloads then bring finished to 4, and the listener ends.
    /// </summary>
    private IEnumerator MissionListener(MethodVoid callback)
    {
        while (!isFinishMission)
        { 
            yield return new WaitForSeconds(updateMissionTime);
            Debug.Log("Listen for download fb data: " + finishedMission + "/" + totalMission);
            // The second test ends the wait when more units finished than were counted. For
            // example, a successful self response (with its picture skipped) plus a friends error
            // leaves total 1 and finished 2.
            if ((totalMission == finishedMission && isStartCountMission) || totalMission < finishedMission)
            {
                isFinishMission = true;
                // Any failed request forces a logout instead of the callback, even if the other
                // request succeeded.
                if (!abortMission)
                {
                    callback();
                }
                else
                {
                    FB.LogOut();
                }
                abortMission = false;
                isStartCountMission = false;
                StopCoroutine(fbListener);
            }
        }
    }

    private void GetFriendsFacebookData()
    {
        // The picture size here matches picWidth and picHeight, and scores are nested so each
        // friend's first score entry can be read.
        var searchRequest = new Dictionary<string, string>() { { "fields", "name,id,picture.width(128).height(128),scores{score}" } };
        FB.API("/me/friends", HttpMethod.GET, GetDataCallback, searchRequest);
    }

    private void GetSelfFacebookData()
    {
        var searchRequest = new Dictionary<string, string>() { { "fields", "name,id,gender,email,first_name,picture.width(128).height(128),scores{score}" } };
        FB.API("/me", HttpMethod.GET, GetSelfDataCallback, searchRequest);
    }

    /// <summary>
    /// Returns null without read permissions or with no picture ids. Random.Range with ints
    /// excludes the upper bound, so the index stays within 0 to Count - 1.
    /// </summary>
    public Sprite GetPicture()
    {
        Sprite result = null;
        if (IsReadPermissionGranted() && playerPicList.Count > 0)
        {
            try
            {
                // An id whose download has not finished, or whose sprite could not be built, is
                // missing from playerPic. The lookup then throws, and the catch turns that into
                // null.
                result = playerPic[playerPicList[UnityEngine.Random.Range(0, playerPicList.Count)]];
            }
            catch (Exception)
            {
                return null;
            }
        }
        return result;
    }

    /// <summary>
    /// Handles the friends response. Each friend becomes one counted unit, completed either at once
    /// or when its picture download ends.
    /// </summary>
    private void GetDataCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("[GetDataCallback]Error Response:\n" + result.Error);
            // Marks counting as started so MissionListener can compare the counters even though no
            // friend count will come.
            isStartCountMission = true;
            abortMission = true;
            finishedMission++;
        }
        else
        {
            var resultJson = JSON.Parse(result.RawResult);
            var data = resultJson["data"].AsArray;
            if (!isStartCountMission)
            {
                // The friend count is added only on the first response, so repeated responses do
                // not grow the total.
                totalMission += data.Count;
                isStartCountMission = true;
            }
            playerList = new List<Player>();
            for (int i = 0; i < data.Count; i++)
            {
                string id = (string)data[i]["id"];
                Debug.Log(String.Format("ID:{0}, Name:{1}, Score:{2}", id, data[i]["name"], data[i]["scores"]["data"][0]["score"].AsInt));
                // The score is taken from the first entry of the friend's scores data.
                playerList.Add(new Player(id, (string)data[i]["name"], data[i]["scores"]["data"][0]["score"].AsInt));
                // Silhouette pictures and ids already in playerPic are not downloaded. Their unit
                // is completed at once instead.
                if (!data[i]["picture"]["data"]["is_silhouette"].AsBool && !playerPic.ContainsKey(id))
                {
                    playerPicList.Add(id);
                    StartCoroutine(DownLoadPicture(id, (string)data[i]["picture"]["data"]["url"]));
                }
                else
                {
                    finishedMission++;
                }
            }
        }
    }

    /// <summary>
    /// Handles the player's own profile. It forwards the login details and token to FuelSDK, then
    /// downloads the own picture or completes the self unit at once.
    /// </summary>
    private void GetSelfDataCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("[GetSelfDataCallback]Error Response:\n" + result.Error);
            // Unlike the friends error path, this leaves isStartCountMission unset, so completion
            // still waits for the friend count.
            abortMission = true;
            finishedMission++;
        }
        else
        {
            var resultJson = JSON.Parse(result.RawResult);
            string id = (string)resultJson["id"];
            string name = (string)resultJson["name"];
            string gender = (string)resultJson["gender"];
            string email = (string)resultJson["email"];
            string firstName = (string)resultJson["first_name"];
            // The token sent to FuelSDK is read from the current access token, not from the Graph
            // response.
            string token = AccessToken.CurrentAccessToken.TokenString;
            Debug.Log(String.Format("ID:{0}, Name:{1}, Gender:{2}, Email:{3}, FirstName:{4} Score:{5}", id, name, gender, email, firstName, resultJson["scores"]["data"][0]["score"].AsInt));
            FuelSDK.SdkSocialLoginCompleted(
                new Dictionary<string, string>()
                {
                    { "provider", "facebook" },
                    { "email", email },
                    { "id", id },
                    { "token", token },
                    { "name", name },
                    { "gender", gender }
                });

            if (!resultJson["picture"]["data"]["is_silhouette"].AsBool && !playerPic.ContainsKey(id))
            {
                StartCoroutine(DownLoadPicture(id, (string)resultJson["picture"]["data"]["url"]));
            }
            else
            {
                finishedMission++;
            }
        }
    }

    /// <summary>
    /// Downloads one picture and turns it into a centred-pivot sprite. finishedMission advances
    /// whatever the outcome, so the listener can still finish.
    /// </summary>
    private IEnumerator DownLoadPicture(string id, string path)
    {
        WWW url = new WWW(path);
        yield return url;
        Texture2D texture = url.texture;
        try
        {
            // The sprite rect starts at the texture's lower-left corner. Dictionary.Add throws if
            // the id is already present, for example from two downloads started for the same id,
            // and the catch only logs it.
            playerPic.Add(id, Sprite.Create(texture, new Rect(0, 0, picWidth, picHeight), new Vector2(0.5f, 0.5f)));
        }
        catch (Exception)
        {
            Debug.Log("Problem in create sprite");
        }

        finishedMission++;
    }

    #endregion

    #region Private

    /// <summary>
    /// OnInitComplete runs when the SDK finishes starting, and OnHideUnity runs when the game is
    /// hidden or shown. The share dialog mode is set right after the init call.
    /// </summary>
    private void CallFBInit()
    {
        Debug.Log("Initializing FB");
        FB.Init(OnInitComplete, OnHideUnity);
        FB.Mobile.ShareDialogMode = ShareDialogMode.NATIVE;
    }

    /// <summary>
    /// Does nothing when not logged in. A failed token refresh logs out.
    /// </summary>
    private void OnInitComplete()
    {
        if (FB.IsLoggedIn)
        {
            UpdateFacebookAccessToken(
                delegate()    // if access token is valid
                {
                    if (IsReadPermissionGranted())
                    {
                        // Started only when every read permission is held, and its callback only
                        // logs.
                        GetFacebookData(delegate()
                        {
                            Debug.Log("successfully get Facebook data in init state");
                        });
                    }
                }, 
                FB.LogOut);   // if access token is not valid
        }
    }


    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }
    #endregion

    #region SharePopup

    /// <summary>
    /// Shows the localized success popup through PopupManager.
    /// </summary>
    public void ShareSuccessPopup()
    {
        Hashtable popupInfo = new Hashtable();
        popupInfo[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.SimplePopup);
        popupInfo[PopupProperty.Title] = "txt_success";
        popupInfo[PopupProperty.Description] = "txt_shared";
        popupInfo[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok");
        SceneInstance<PopupManager>.Instance.ShowPopup(popupInfo);
    }

    /// <summary>
    /// Closes the current popup before opening the Facebook share popup, and plays the button
    /// sound.
    /// </summary>
    public void ShowFacebookSharePopup() {
        SceneInstance<PopupManager>.Instance.ActivePopup.Close();
        Hashtable popupInfo = new Hashtable();
        popupInfo[PopupProperty.Prefab] = SceneInstance<PopupManager>.Instance.GetPopupPrefab(PopupPrefab.FacebookSharePopup);
        SceneInstance<PopupManager>.Instance.ShowPopup(popupInfo);
        SoundManager.Instance.Play("UIButtonClick");
    }

    #endregion
}
