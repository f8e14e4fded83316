using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using System.Globalization;
using CalviNor;
using PelreRa.Sdk;
using FuelSDKIntegration.Core;

public class InitGame : SceneInstance<InitGame> {

    private const string RSA_Public_Key = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAn+DiyY8WqRjod7ryvD9MVYv86o4cYGM6r+odpMDwF1LyP4nTHX9AhH8NmF7OoRobXPPM6KQcOrWVchL/WrOje71Sz3mQcCfW/jyEEobfZXzc7SwyzUZAjvnmGaBlDOUgkP22uAj1dEnkbIxRtba/TSongfXnc9foqf60ba8FOigzTJYLj6SOzngQ4MNIhZIso5LT+MzQ2KiO56+D3PB7V2eNPFBvB49jE+cLjr3/G4HkCnFZK3wwUMJUPPSasqXQX6q/3QXttuRpXajMnn+5mMRktUxSHMcP4cksqTmlMHoKUoiOPoVl/RvL4uB0FRJLAyFly0FxAFp7bh2ANxLO4wIDAQAB";
    private const string READ_STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";
    private const string WRITE_STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

    IGooglePlayObbDownloader m_obbDownloader;
    private bool m_verifyObb = false;
    private bool m_obbExist = false;
 
    //Pop-up
    [SerializeField]
    GameObject simplePopup;
    [SerializeField]
    GameObject downloadButton;

    bool isEnteringGame = false;

	void Awake()
	{
        // Set in Awake so the instance exists before any Start runs.
        SceneInstance<InitGame>.instance = this;
	}
	
	void Start()
	{
        StartCoroutine(Init());
	}

    public void ShowRequestReadPermissionPopup()
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = simplePopup;
        table[PopupProperty.Title] = Localization.Get("txt_permissions_title");
        table[PopupProperty.Description] = Localization.Get("txt_read_permission");
        table[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", RequestReadPermission, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0));

        PopupManager.Instance.ShowPopup(table);
    }

    public void ShowRequestWritePermissionPopup()
    {
        Hashtable table = new Hashtable();
        table[PopupProperty.Prefab] = simplePopup;
        table[PopupProperty.Title] = Localization.Get("txt_permissions_title");
        table[PopupProperty.Description] = Localization.Get("txt_write_permission");
        table[PopupProperty.ConfirmButton] = new ButtonFormat("txt_ok", RequestWritePermission, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0));

        PopupManager.Instance.ShowPopup(table);
    }

    public void RequestReadPermission()
    {
        AndroidPermissionsManager.RequestPermission(new[] { READ_STORAGE_PERMISSION }, new AndroidPermissionCallback(grantedPermission =>
        {
            // A grant restarts the whole Init flow through Start; a denial shows the popup again,
            // so this loops until the permission is granted.
            Start();
        }, deniedPermission =>
        {
            ShowRequestReadPermissionPopup();
        }));
    }

    public void RequestWritePermission()
    {
        AndroidPermissionsManager.RequestPermission(new[] { WRITE_STORAGE_PERMISSION }, new AndroidPermissionCallback(grantedPermission =>
        {
            FetchOBB();
        }, deniedPermission =>
        {
            ShowRequestWritePermissionPopup();
        }));
    }

    void InitObbDownloader()
    {
        Debug.Log("Init Obb downloader");
        m_obbDownloader = GooglePlayObbDownloadManager.GetGooglePlayObbDownloader();
        m_obbDownloader.PublicKey = RSA_Public_Key;
        m_verifyObb = true;
    }

    void Update()
    {
        // Runs every frame while set, so the main OBB path is re-checked until it appears;
        // clearing the flag on success makes Init start only once from here.
        if (m_verifyObb)
        {
            //Check STORAGE
            string externalStoragePath = m_obbDownloader.GetExpansionFilePath();
            if (externalStoragePath == null)
            {
                Debug.Log("External storage is not available!");
            }
            else
            {
                string mainPath = m_obbDownloader.GetMainOBBPath();
                string patchPath = m_obbDownloader.GetPatchOBBPath();

                // Substring drops the storage root from the logged path, which assumes both OBB
                // paths begin with that root.
                Debug.Log("Main = ..." + (mainPath == null ? " NOT AVAILABLE" : mainPath.Substring(externalStoragePath.Length)));
                Debug.Log("Patch = ..." + (patchPath == null ? " NOT AVAILABLE" : patchPath.Substring(externalStoragePath.Length)));

                // Without a main OBB the download button stays visible and the check repeats next
                // frame.
                if (mainPath == null)
                {
                    m_obbExist = false;
                    downloadButton.SetActive(true);
                }
                else
                {
                    m_obbExist = true;
                    m_verifyObb = false;
                    downloadButton.SetActive(false);
                    StartCoroutine(Init());
                }
            }
        }
    }

    public void FetchOBB()
    {
        // Fetching needs write permission; the popup's OK button requests it, and a grant calls
        // FetchOBB again.
        if (AndroidPermissionsManager.IsPermissionGranted(WRITE_STORAGE_PERMISSION))
        {
            m_obbDownloader.FetchOBB();
        }
        else
        {
            ShowRequestWritePermissionPopup();
        }
    }

    public IEnumerator Init()
    {
        PCOSdkManager.Instance.SetNFCForeground(true);
        HemanSDKListener m_listener = new HemanSDKListener();
        FuelSDK.SetListener(m_listener);

        // preload file to memory
        GameController.PreLoadForWholeGameUse();

        // to prevent players from using save editor to cheat
        GameSave.FairyDPSMultiplier = Mathf.Min(GameSave.FairyDPSMultiplier, 10f);

        float waitingTime = 0;
        // Polls in 0.1 s steps for at most about one second (roughly ten checks); if the country
        // code is still empty, startup continues without it.
        while (string.IsNullOrEmpty(GameSave.GeoIpLocationCountryCode) && waitingTime < 1f)
        {
            Debug.Log("Checking Geo IP: " + waitingTime);
            yield return new WaitForSeconds(0.1f);
            waitingTime += 0.1f;
        }

        // first, let's check if the player's country is in COPPA list
        if (PluginWrapper.Instance.IsCountryInCOPPAList())
        {
            // country is in COPPA list, we need to ask for player's birthday to determine privacy policy to use
            if (!GameSave.IsValidBirthday)
            {
                StartCoroutine(ShowDatePicker());
            }
            else
            {
                // if GameSave.PlayerBirthday is saved correctly to format MM/dd/yyyy
                // Tryparse will success. but for some reason previous players might
                // have invalid date format on the save, so we need to check Tryparse
                // result first.
                DateTime birthday;
                if (DateTime.TryParse(GameSave.PlayerBirthday, CultureInfo.InvariantCulture, DateTimeStyles.None, out birthday))
                {
                    // 13 is the age threshold passed to the COPPA check; its result becomes the
                    // age policy.
                    PluginWrapper.Instance.SetAgePolicyByCOPPA(birthday.ValidateDateByStandardCOPPA(13));

                    // let the player enter game and log some data
                    EnterGame();

                    // EnterGame only starts a coroutine, so this event is logged before any scene
                    // loads.
                    if (PluginWrapper.Instance.IsValidAge)
                    {  
                        PluginWrapper.Instance.LogFlurryEvent("Age_Over_13", null);
                    }
                }
                else
                {
                    // seems like player has invalid save file, show date picker
                    // to update the date again.
                    StartCoroutine(ShowDatePicker());
                }
            }

            // Ends the coroutine so the EnterGame call below runs only outside the COPPA list;
            // when the date picker is shown, nothing in this method enters the game.
            yield break;
        }
        else
        {
            // Outside the COPPA list the age policy is set to true without asking for a birthday.
            PluginWrapper.Instance.SetAgePolicyByCOPPA(true);
        }

        // not in COPPA list, let's start the game and show age appropriate popup
        // upon game start
        EnterGame();
        yield break;
    }

    public void EnterGame()
    {
        // pressing the Start button twice will load the levels two times
        // thus add a guard clause here to prevent this from happening
        if (isEnteringGame)
            return;

        // Never reset in this class, so the game can be entered only once per scene instance.
        isEnteringGame = true;

        // deploy the Load Game coroutine
        StartCoroutine(StartGame());
    }

    IEnumerator StartGame()
    {
        // Play the initialization VO
        float voLength = 0f;
        AudioClip clip = VoiceOverController.Instance.PlayVoiceOverByName("txt_app_name");
        if (clip)
            voLength = clip.length;

        // Holds the scene for the full voice clip; with no clip the wait is zero seconds.
        yield return new WaitForSeconds(voLength);

        if (GameSave.IsNewGame)
        {
            // Cleared before the seeds are drawn, so seeds and the opening scene happen only once
            // per save.
            GameSave.IsNewGame = false;

            // Set the artifact and weapon random seed
            GameSave.ArtifactRandomSeed = UnityEngine.Random.Range(-GameSetting.ArtifactRandomSeedMax,
                                                                    GameSetting.ArtifactRandomSeedMax);
            GameSave.WeaponRandomSeed = UnityEngine.Random.Range(-GameSetting.ArtifactRandomSeedMax,
                                                                GameSetting.ArtifactRandomSeedMax);
            Debug.Log("Seed: " + GameSave.ArtifactRandomSeed);

            // Notifications start enabled only for players with a valid age.
            GameSave.NotificationOn = PluginWrapper.Instance.IsValidAge;
            AsyncOperation async = SceneManager.LoadSceneAsync("opening");

            yield return async;
        }
        else
        {
            // Load Prestige Scene if the player reincarnated last play session (somehow the game crashes or back button pressed)
            if (GameSave.IsTimeTravelling)
            {
                AsyncOperation async = SceneManager.LoadSceneAsync("PrestigeScene");

                yield return async;
            }
            else
            {
                AsyncOperation async = SceneManager.LoadSceneAsync(GameSave.CurrentJourneySceneName);

                yield return async;
            }
        }
        yield break;
    }

    IEnumerator ShowDatePicker()
    {
        // add a dramatic delay before showing the date picker
        // just for some suspense :)
        yield return new WaitForSeconds(1.5f);

        GameObject go = ReuseableObjectManager.Instantiate("Prefab/Popup/" + PopupPrefab.BirthdayPopup.ToString(), Vector3.zero, Quaternion.identity);
        // false keeps the popup's local transform values, and last sibling draws it above the
        // other children.
        go.transform.SetParent(transform, false);
        go.transform.localScale = Vector3.one;
        go.transform.SetAsLastSibling();

        BirthdayPopup popup = go.GetComponent<BirthdayPopup>();
        popup.Show();

        yield break;
    }
}
