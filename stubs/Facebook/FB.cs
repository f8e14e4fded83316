// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB, FB.Mobile, AccessToken and the delegate and enum types): signs in the local player of this machine and answers from LocalGraph; callbacks run at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public enum ShareDialogMode { NATIVE }

    public sealed class AccessToken
    {
        /// <summary>The signed-in player's token, or null when nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get { return FB.IsLoggedIn ? LocalGraph.Token() : null; } }

        public string TokenString { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get { return LocalGraph.Initialized; } }

        public static bool IsLoggedIn { get { return LocalGraph.Initialized && LocalGraph.LoggedIn; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            LocalGraph.Initialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        /// <summary>Signs in the local player with the asked permissions, added to those already granted.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Reply(callback, Ready() ?? LocalGraph.LogIn(permissions));
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Reply(callback, Ready() ?? LocalGraph.LogIn(permissions));
        }

        public static void LogOut()
        {
            if (IsInitialized) LocalGraph.LogOut();
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Reply(callback, Ready() ?? LocalGraph.Api(query, method, formData, false));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Reply(callback, Ready() ?? LocalGraph.Api(query, method, formData.fields, formData.files.Count > 0));
        }

        /// <summary>The share dialog: the link is posted as the local player.</summary>
        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
        {
            Reply(callback, Ready() ?? LocalGraph.Share(contentURL, contentDescription));
        }

        public static class Mobile
        {
            public static ShareDialogMode ShareDialogMode { get; set; }

            /// <summary>The invite dialog: the invite to the app link is recorded as sent by the local player.</summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, FacebookDelegate<IAppInviteResult> callback)
            {
                Reply(callback, Ready() ?? LocalGraph.Invite(appLinkUrl));
            }

            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback)
            {
                Reply(callback, Ready() ?? LocalGraph.Refresh());
            }
        }

        static Result Ready()
        {
            return IsInitialized ? null : Result.Fail("FB.Init() has not been called");
        }

        static void Reply<T>(FacebookDelegate<T> callback, Result result) where T : IResult
        {
            if (result.Error != null) Debug.Log("[FB] " + result.Error);
            if (callback != null) callback((T)(IResult)result);
        }
    }
}
