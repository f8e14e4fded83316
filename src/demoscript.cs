/*
 * Provides an on-screen test panel for the SDK. Start subscribes once to the SDK and campaign
 * events. In code adapter mode it takes the three code events; otherwise it takes only the single
 * result event. OnGUI redraws immediate-mode buttons every frame, scaled to screen density, for
 * scanning, clearing, quitting, NFC settings and campaign fetch and click. Every handler writes
 * its log line into _pcoResult, which the text box shows.
 */
using UnityEngine;
using PelreRa.Sdk;
using System.Collections.Generic;

public class DemoScript : MonoBehaviour {

	public bool showGUI = true;
    public string usage = "Attach this script to a GameObject and turn on showGUI to display testing UI.";

    /// <summary>
    /// Set after the first setup so this instance does not add its handlers to the singleton events
    /// twice.
    /// </summary>
    private bool _initContext; 

    private static Dictionary<string, int> acv;

    /// <summary>
    /// The text shown in the result box; each handler replaces it and the Clear button empties it.
    /// </summary>
    private string _pcoResult = string.Empty;

	// Use this for initialization
	void Start () {
        if (!_initContext)
        {
            PCOSdkManager.Instance.SetFullscreen(true);
            // The switch below maps "SC" to "zh-CN".
            this.SetLocalizationByName("SC");
            // The two subscription paths are exclusive: adapter mode never subscribes to
            // OnSdkResultReturned.
            if (PCOSdkManager.Instance.IsCodeAdapterModeEnabled())
            {
                PCOSdkManager.Instance.OnCodeDetected += OnCodeDetected;
                PCOSdkManager.Instance.OnCodeActivationStarted += OnCodeActivationStarted;
                PCOSdkManager.Instance.OnCodeActivationEnded += OnCodeActivationEnded;
            }
            else
            {
                PCOSdkManager.Instance.OnSdkResultReturned += OnSdkResultReturned;
            }

            PCOAdCampaignManager.Instance.OnCampaignsFetched += OnCampaignsFetched;
            PCOAdCampaignManager.Instance.OnCampaignLeavingApplication += OnCampaignLeavingApplication;
            PCOAdCampaignManager.Instance.SetDebugFlag(1);
            _initContext = true;
        }

	}

    void OnGUI() {
        if (showGUI) {
            // Sizes scale against a 326 dpi baseline, so on a 489 dpi screen the factor is 1.5 and
            // a button is 300 by 150. Unity reports a dpi of 0 when it is unknown, which collapses
            // every size to zero.
            float dpi = Screen.dpi / 326.0f;
            // This is the running vertical offset for the next row; each row adds its height plus
            // spaceSize.
            float hSlidarX = 40 * dpi;
            float botButtonW = 200 * dpi;
            float botButtonH = botButtonW / 2;
            float groupW = 500 * dpi;
            float areaButtonH = 350 * dpi;
            float spaceSize = 30 * dpi;
            float hSpaceSize = 25 * dpi;

            GUI.skin.button.fontSize = (int)(24 * dpi);
            GUI.skin.textArea.fontSize = (int)(20 * dpi);

            // The two buttons sit on either side of the centre, with 2 × hSpaceSize between them.
            // On a 1080-wide screen at factor 1, the left one starts at x 315 and the right one at
            // 565.
            if (GUI.Button(new Rect(Screen.width / 2 - botButtonW - hSpaceSize, hSlidarX, botButtonW, botButtonH), "Code Scanner")) {
                PCOSdkManager.Instance.StartCodeScanner();
            }
			if (GUI.Button (new Rect (Screen.width / 2 + hSpaceSize, hSlidarX, botButtonW, botButtonH), "Clear")) {
				_pcoResult = string.Empty;
			}

            hSlidarX += botButtonH + spaceSize;
            // The "textarea" style draws the box with the textArea font size set above.
            GUI.Box (new Rect((Screen.width - groupW) / 2, hSlidarX, groupW, areaButtonH), _pcoResult, "textarea"); 
            hSlidarX += areaButtonH + spaceSize;

            // yOffset stays 0 unless the Quit or NFC button was drawn, so the campaign row moves
            // down only when that optional row exists.
            float yOffset = 0;
            if (Application.platform == RuntimePlatform.Android) {
                if (GUI.Button (new Rect (Screen.width / 2 - botButtonW - hSpaceSize, hSlidarX, botButtonW, botButtonH), "Quit")) {
                    Application.Quit();
                }
                yOffset = 1;
            }
            if (PCOSdkManager.Instance.IsNFCAvailable ()) {
                if (GUI.Button (new Rect (Screen.width / 2 + hSpaceSize, hSlidarX, botButtonW, botButtonH), "NFC")) {
                    PCOSdkManager.Instance.ShowNFCSettings();
                }
                yOffset = 1;
            }       

            hSlidarX += (botButtonH + spaceSize) * yOffset;

            if (GUI.Button (new Rect (Screen.width / 2 - botButtonW - hSpaceSize, hSlidarX, botButtonW, botButtonH), "Fetch Campaigns")) {
                // A false return is taken as a fetch that may still be running, and it is only
                // logged.
                bool isDoFetching = PCOAdCampaignManager.Instance.FetchCampaigns();
                if (!isDoFetching) {
                    Debug.Log("FetchCampagins returned false, may be still fetching.");
                }
            }
            if (GUI.Button (new Rect (Screen.width / 2 + hSpaceSize, hSlidarX, botButtonW, botButtonH), "Click Campaign")) {    
                PCOAdCampaign[] campaigns = PCOAdCampaignManager.Instance.GetCampaigns();
                // Only the first cached campaign is reported, with event type 1. Nothing happens
                // before a successful fetch, because GetCampaigns returns null then.
                if (campaigns != null && campaigns.Length > 0) {
                    bool isIdFound = PCOAdCampaignManager.Instance.NotifyCampaignEvent(campaigns[0].id, 1);
                    if (!isIdFound) {
                        Debug.Log("NotifyCampaignEvent returned false, campaign id may not existing.");
                    }
                }
            }
            // This advance leaves room for any row added below.
            hSlidarX += botButtonH + spaceSize;
        }
    }

    public void OnSdkResultReturned(object sender, PCOSdkResultEventArgs args)
    {
		string loginfo = "OnSdkResultReturned: " + args.Result;
		print (loginfo);
        _pcoResult = loginfo;
    }

    // ***** for code adapter mode
    public void OnCodeDetected(object sender, PCOCodeAdapterEventArgs args)
    {
        string loginfo = "onCodeDetected: " + args.Code.code + ", error:" + args.ErrorCode;
        print(loginfo);
        _pcoResult = loginfo;
    }

    public void OnCodeActivationStarted(object sender, PCOCodeAdapterEventArgs args)
    {
        string loginfo = "onCodeActivatingStarting: " + args.Code.code + ", error:" + args.ErrorCode;
        print(loginfo);
        _pcoResult = loginfo;
    }

    public void OnCodeActivationEnded(object sender, PCOCodeAdapterEventArgs args)
    {
        string loginfo = "onCodeActivatingEnded: " + args.Code.code + ", error:" + args.ErrorCode + ", result: " + args.Code.activationResult;
        print(loginfo);
        _pcoResult = loginfo;
    }

    public void OnCampaignsFetched(object sender, PCOAdCampaignEventArgs args)
    {
        string logInfo = "OnCampaignsFetched: error-" + args.Error + ", " + args.Content;
        print(logInfo);
        _pcoResult = logInfo;
    }

    public void OnCampaignLeavingApplication(object sender, PCOAdCampaignEventArgs args)
    {
        string logInfo = "OnCampaignLeavingApplication: error-" + args.Error + ", " + args.CampaignId;
        print(logInfo);
        _pcoResult = logInfo;
    }

    /// <summary>
    /// Names not listed keep the initial "en" because the switch has no default case.
    /// </summary>
    public void SetLocalizationByName(string languageName)
    {
        string localName = "en";


        switch (languageName)
        {
            case "English": localName = "en"; break;
            case "French": localName = "fr"; break;
            case "German": localName = "de"; break;
            case "Italian": localName = "it"; break;
            case "Portuguese": localName = "pt"; break;
            case "BrazilianPortuguese": localName = "pt-BR"; break;
            case "Japanese": localName = "ja"; break;
            case "LatinSpanish": localName = "es-MX"; break;
            case "Spanish": localName = "es"; break;
            case "Korean": localName = "ko"; break;
            case "SC": localName = "zh-CN"; break;
            case "TC": localName = "zh-TW"; break;
            case "Turkish": localName = "tr"; break;
            case "Russian": localName = "ru"; break;
        }
        PCOSdkManager.Instance.SetLocalization(localName);
    }
}
