// Written for this project from its callers: the game's side of its native plugins, over the stand-ins of stubs/ (store, ads, geo-IP); the remote settings are the bundled ones.
using System;
using System.Collections.Generic;
using System.Linq;
using Ads;
using Billing;
using CalviNor;
using GeoIp;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The game's side of its native plugins and services: the age policy by country (COPPA), the
/// analytics log (Flurry), the store, video ads and offers, the remote settings ("cargo") and the
/// support pages. No settings server answers on this machine, so the cargo is the one bundled as
/// GameSetting.Cargo; the player's country, GameSave.GeoIpLocationCountryCode, comes from the geo-IP lookup at its start,
/// and the store's prices of the game's products (DataCenter.ProductLocalPrice*) from the store's answer to its query there.
/// </summary>
public class PluginWrapper : Singleton<PluginWrapper>
{
    /// <summary>
    /// The EventManager event raised whenever a video ad becomes ready.
    /// </summary>
    public const string VideoAvailableEvent = "OnHeyzapAdAvailable";

    public static event MethodVoid OnReceivedCargo;
    public static event MethodVoid OnEventDateReceived;

    public static VideoReward CachedVideoReward;

    private class Cargo
    {
        public Dictionary<string, bool> COPPACountryList = new Dictionary<string, bool>();
        public bool EnablePelreRa;
        public bool CNYFeatureActive;
        public bool ActiveBundles;
        public Dictionary<string, StoreBonus> IAPPromotion = new Dictionary<string, StoreBonus>();
        public int NewsVersionNum;
        public string EventEndDate;
        public string NewsLink;
        public string TutorialLink;
        public string InviteLink;
        public string CustomerSupportLink;
        public string FBPageLink;
        public string MoreAppsLink;
        public string PrivacyPolicyLink;
        public string TermsOfServiceLink;
    }

    private Cargo cargo;
    private RemoteCreditCollection cachedRemoteCredits;

    public bool IsValidAge { get; private set; }
    public int HeroId { get; set; }

    public bool EnablePelreRa { get { return cargo.EnablePelreRa; } }
    public bool CNYFeatureActive { get { return cargo.CNYFeatureActive; } }
    public bool ActiveBundles { get { return cargo.ActiveBundles; } }
    public Dictionary<string, StoreBonus> IAPPromotion { get { return cargo.IAPPromotion; } }
    public int NewsVersionNum { get { return cargo.NewsVersionNum; } }
    public string TutorialLink { get { return cargo.TutorialLink; } }
    public string UpdateNewsLink { get; private set; }
    public string EventNewsLink { get; private set; }

    /// <summary>
    /// Credits granted from outside the game, kept in GameSave.CachedRemoteCredits until collected.
    /// </summary>
    public RemoteCreditCollection CachedRemoteCredits
    {
        get
        {
            if (cachedRemoteCredits == null)
            {
                cachedRemoteCredits = new RemoteCreditCollection(GameSave.CachedRemoteCredits);
            }
            return cachedRemoteCredits;
        }
    }

    public bool IsNetworkAvailable
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    /// <summary>
    /// False while an ad covers the screen.
    /// </summary>
    public bool IsTakeoverEnd
    {
        get { return !AdNetwork.IsShowing; }
    }

    void Awake()
    {
        GeoIpLookup.Lookup(country =>
        {
            GameSave.GeoIpLocationCountryCode = country;
            GameSetting.didReceiveGeoIp = true;
        });
        ReceiveCargo(GameSetting.Cargo);
        Store.QueryProducts(DataCenter.CurrentDataConfiguration.VirtualItemDic.Keys, OnProductsReceived);
        AdNetwork.Fetch(AdFormat.RewardedVideo, OnAdReady);
        AdNetwork.Fetch(AdFormat.AppOnboard, OnAdReady);
    }

    private void ReceiveCargo(string json)
    {
        cargo = JsonConvert.DeserializeObject<Cargo>(json);
        GameSetting.COPPACountryList = cargo.COPPACountryList;
        SetNewsLinks(GameSave.GameLanguage);
        SystemExtensions.SafeInvoke(OnReceivedCargo);

        if (!string.IsNullOrEmpty(cargo.EventEndDate))
        {
            GameSave.EasterEventEndDate = cargo.EventEndDate;
            SystemExtensions.SafeInvoke(OnEventDateReceived);
        }
    }

    #region COPPA
    public bool IsCountryInCOPPAList()
    {
        bool listed;
        string country = GameSave.GeoIpLocationCountryCode;
        return !string.IsNullOrEmpty(country) && GameSetting.COPPACountryList.TryGetValue(country.ToUpperInvariant(), out listed) && listed;
    }

    /// <summary>
    /// validAge: the player is old enough for the full policy (notifications, social features).
    /// </summary>
    public void SetAgePolicyByCOPPA(bool validAge)
    {
        IsValidAge = validAge;
        Debug.Log("Age policy: " + (validAge ? "standard" : "under age"));
    }
    #endregion

    #region Flurry
    public void LogFlurryEvent(string eventName, Dictionary<string, string> parameters = null)
    {
        string values = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + p.Value));
        Debug.Log("[Flurry] " + eventName + " {" + values + "}");
    }

    public Dictionary<string, string> CommonFlurryLogParams()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("Highest_Stage: ", FlurryParamRounding(GameSave.HighestRound, 100));
        parameters.Add("Prestige_Count: ", FlurryParamRounding(GameSave.PrestigeTimes, 10));
        return parameters;
    }

    /// <summary>
    /// The range the value falls in, so the log groups players: 57 by 10 gives "50-59".
    /// </summary>
    public string FlurryParamRounding(int value, int rounding = 10)
    {
        int low = value / rounding * rounding;
        return low + "-" + (low + rounding - 1);
    }
    #endregion

    #region Store
    private void OnProductsReceived(Dictionary<string, Store.Product> products)
    {
        foreach (KeyValuePair<string, Store.Product> product in products)
        {
            DataCenter.ProductLocalPriceList[product.Key] = product.Value.Price;
            DataCenter.ProductLocalPriceValueList[product.Key] = product.Value.Value;
            DataCenter.ProductLocalPriceCurrencyList[product.Key] = product.Value.Currency;
        }
    }

    public void PurchaseProduct(string productId)
    {
        Store.Purchase(productId, OnProductPurchased, OnProductPurchaseFailed);
    }

    public void PurchaseRestore()
    {
        Store.Restore(OnPurchasesRestored);
    }

    private void OnProductPurchased(string productId)
    {
        GameSave.IAPPurchaseSuccess++;
        SceneInstance<ActionController>.Instance.OnPurchasePackageSuccess(productId);
    }

    private void OnProductPurchaseFailed(string productId, string error)
    {
        Debug.Log("Purchase of " + productId + " failed: " + error);
        LogFlurryEvent("IAP_PurchaseFail", new Dictionary<string, string> { { "Shopitem: ", productId } });
    }

    private void OnPurchasesRestored(List<string> productIds)
    {
        foreach (string productId in productIds)
        {
            SceneInstance<ActionController>.Instance.OnPurchasePackageSuccess(productId, true);
        }
        SceneInstance<ActionController>.Instance.ShowRestoreInfoPopup(productIds);
    }
    #endregion

    #region Video ads and offers
    public bool CheckVideoAvailability()
    {
        return AdNetwork.IsReady(AdFormat.RewardedVideo);
    }

    public bool CheckAppOnboardAvailability()
    {
        return AdNetwork.IsReady(AdFormat.AppOnboard);
    }

    public void ShowVideoAd()
    {
        ShowAd(AdFormat.RewardedVideo);
    }

    public void ShowAppOnboard()
    {
        ShowAd(AdFormat.AppOnboard);
    }

    /// <summary>
    /// CachedVideoReward is paid once the ad was watched to its end; the next ad is fetched at once.
    /// </summary>
    private void ShowAd(AdFormat format)
    {
        AdNetwork.Show(format, watched =>
        {
            if (watched)
            {
                LogFlurryEvent("Video_Watched", new Dictionary<string, string> { { CachedVideoReward.FlurryType, CachedVideoReward.Description } });
                SceneInstance<ActionController>.Instance.GetVideoReward(CachedVideoReward, Vector3.zero);
            }
            AdNetwork.Fetch(format, OnAdReady);
        });
    }

    private void OnAdReady()
    {
        EventManager.TriggerEvent(VideoAvailableEvent, null);
    }
    #endregion

    #region Links
    /// <summary>
    /// The news pages in the given language (the page's own default when empty).
    /// </summary>
    public void SetNewsLinks(string language)
    {
        string query = string.IsNullOrEmpty(language) ? string.Empty : "?lang=" + language;
        UpdateNewsLink = cargo.NewsLink + "update" + query;
        EventNewsLink = cargo.NewsLink + "event" + query;
    }

    /// <summary>
    /// A link that brings a friend to the game; making one needs the link service, so without a
    /// network the callback gets the error instead.
    /// </summary>
    public void GetDeepLink(Action<string, string> callback)
    {
        if (IsNetworkAvailable)
        {
            callback(cargo.InviteLink, null);
        }
        else
        {
            callback(null, "no network connection");
        }
    }

    public void ShowCustomerSupport() { Application.OpenURL(cargo.CustomerSupportLink); }

    public void ShowFBPage() { Application.OpenURL(cargo.FBPageLink); }

    public void ShowMoreApps() { Application.OpenURL(cargo.MoreAppsLink); }

    public void ShowNews() { Application.OpenURL(UpdateNewsLink); }

    public void ShowPrivacyPolicy() { Application.OpenURL(cargo.PrivacyPolicyLink); }

    public void ShowTermsOfService() { Application.OpenURL(cargo.TermsOfServiceLink); }

    /// <summary>
    /// The tutorial pages open in the game's own web view popup (TutorialPopup loads TutorialLink).
    /// </summary>
    public void ShowTutorial()
    {
        System.Collections.Hashtable parameters = new System.Collections.Hashtable();
        parameters[PopupProperty.Prefab] = Resources.Load<GameObject>("Prefab/Popup/TutorialPopup");
        SceneInstance<PopupManager>.Instance.ShowPopup(parameters);
    }
    #endregion
}
