/*
 * Gives the app one lazily created bridge to the native campaign manager. On first access it
 * initializes the native manager with the current activity and registers a listener that wraps
 * this proxy. A call to FetchCampaigns leads the native side to call onCampaignFetched. That call
 * replaces the cached campaigns and then raises OnCampaignsFetched. GetCampaigns hands out a copy
 * of that cache.
 */
using UnityEngine;
using System;


namespace PelreRa.Sdk {
    public class PCOAdCampaignManager : AndroidJavaProxy
    {
        public event EventHandler<PCOAdCampaignEventArgs> OnCampaignsFetched;

        public event EventHandler<PCOAdCampaignEventArgs> OnCampaignLeavingApplication;

        // Singleton Instance
        private static PCOAdCampaignManager _instance;

        // Ad campaign cache
        PCOAdCampaign[] campaigns;

        // Get singleton instance
        public static PCOAdCampaignManager Instance
        {
            get
            {
                // The fast path skips the lock once the instance exists; the second null check
                // inside the lock stops two threads from both constructing it.
                if (_instance != null)
                {
                    return _instance;
                }

                // _lock is static and initialized before any static member is first used, so it is
                // ready here even though it is declared below.
                lock (_lock)
                {
                    if (_instance == null)
                    {
                        _instance = new PCOAdCampaignManager();
                    }

                    return _instance;
                }
            }
        }

        private static object _lock = new object();

        /// <summary>
        /// The constructor runs init, so the first Instance access does the native initialization
        /// and needs a current player activity.
        /// </summary>
        private PCOAdCampaignManager() : base ("io.pelrera.android.sdk.unity.ads.AdCampaignListenerUnity")
        {
            init();
        }

        // Deconstructor
        ~PCOAdCampaignManager()
        {
            Dispose();
        }

        private AndroidJavaObject adCampaignManager;

        private AndroidJavaObject listenerImpl;

        private void init()
        {
            AndroidJavaClass campaignClass = new AndroidJavaClass("io.pelrera.android.sdk.ads.AdCampaignManager");
            adCampaignManager = campaignClass.CallStatic<AndroidJavaObject>("getInstance");
            adCampaignManager.Call("initialize", AndroidUtils.getCurrentPlayerActivity());

            // The native manager calls this listener, which passes its callbacks into
            // onCampaignFetched and onCampaignLeavingApplication on this proxy.
            listenerImpl = new AndroidJavaObject("io.pelrera.android.sdk.unity.ads.AdCampaignListenerImplUnity", this);
            adCampaignManager.Call<bool>("addListener", listenerImpl);

        }

        // Dispose deconstructor
        public void Dispose()
        {

        }

        public bool FetchCampaigns() {
            return adCampaignManager.Call<bool>("fetchCampaigns");
        }

        public bool NotifyCampaignEvent(string campaignId, int eventType) {
            return adCampaignManager.Call<bool>("notifyCampaignEvent", campaignId, eventType, AndroidUtils.getCurrentPlayerActivity());
        }

        public void SetDebugFlag(int flag) {
            adCampaignManager.Call("setDebugFlag", flag);
        }

        public PCOAdCampaign[] GetCampaigns() {
            // Clone copies only the array, so callers can reorder or null out entries without
            // touching the cache; the elements are shared but read-only.
            return campaigns != null ? (PCOAdCampaign[]) campaigns.Clone() : null;
        }

        private void ResetCampaigns(string content, int error) {
            // Any nonzero error clears the cache, so GetCampaigns returns null after a failed
            // fetch until the next successful one.
            if (error != 0) {
                campaigns = null;
            } else {
                campaigns = PCOAdCampaign.ParseCampaignsArrayFromJson(content);
            }
        }

        /// <summary>
        /// The cache is updated before the event fires, so handlers that call GetCampaigns see the
        /// new campaigns.
        /// </summary>
        public void onCampaignFetched(string content, int error)
        {
            ResetCampaigns(content, error);

            PCOAdCampaignEventArgs args = new PCOAdCampaignEventArgs();
            args.Error = error;
            args.Content = content;
            if (OnCampaignsFetched != null) OnCampaignsFetched(this, args);
        }

        public void onCampaignLeavingApplication(string campaignId, int error)
        {
            PCOAdCampaignEventArgs args = new PCOAdCampaignEventArgs();
            args.Error = error;
            args.CampaignId = campaignId;
            if (OnCampaignLeavingApplication != null) OnCampaignLeavingApplication(this, args);
        }
    }

}
