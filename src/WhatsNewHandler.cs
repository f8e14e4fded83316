/*
 * Queues the what's-new popup when PluginWrapper's news version is newer than the saved one and
 * the general tutorial value is -1. This check runs at Start and again on the first artifact
 * purchase, each time only when the network is reachable. Awake publishes the most recently
 * awakened instance in Instance.
 */
using UnityEngine;
using System.Collections;

public class WhatsNewHandler : MonoBehaviour {

    public static WhatsNewHandler Instance = null;

    void Awake()
    {
        Instance = this;
    }

    void OnEnable()
    {
        ActionController.OnArtifactPurchased += OnArtifactPurchased;
    }

    void OnDisable()
    {
        ActionController.OnArtifactPurchased -= OnArtifactPurchased;
    }

    void Start()
    {
        if (CalviNor.AppDataManager.IsNetworkReachable)
        {
            CheckAndDisplayWhatsNewPopup();
        }
    }

    public void CheckAndDisplayWhatsNewPopup()
    {
        if (PluginWrapper.Instance.NewsVersionNum > GameSave.NewsVersion && GameSave.GeneralTutorial == -1)
        {
            Hashtable param = new Hashtable();
            param[PopupProperty.Prefab] = CalviNor.PopupManager.Instance.GetPopupPrefab(PopupPrefab.WhatsNewPopup);
            CalviNor.PopupManager.Instance.AddPopupToQueueAndShow(param);
        }
    }

    void OnArtifactPurchased(int id)
    {
        if (GameSave.FirstTimePurchaseArtifact)
        {
            if (CalviNor.AppDataManager.IsNetworkReachable)
            {
                CheckAndDisplayWhatsNewPopup();
            }
            // The first-purchase flag is cleared even when offline, so this trigger runs only on
            // the first purchase.
            GameSave.FirstTimePurchaseArtifact = false;
        }
    }
}
