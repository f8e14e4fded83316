// Stand-in for the video ad network's plugin (rewarded videos and the app-onboard offer): a fetched ad is ready on a later frame; a shown ad plays to its end and reports that on a later frame; nothing is really shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ads
{
    public enum AdFormat { RewardedVideo, AppOnboard }

    public static class AdNetwork
    {
        sealed class Player : ServiceReplies
        {
            internal readonly HashSet<AdFormat> ready = new HashSet<AdFormat>();
            internal bool showing;
        }

        static Player Current { get { return ServiceReplies.Get<Player>("AdNetwork"); } }

        public static bool IsReady(AdFormat format) { return Current.ready.Contains(format); }

        /// <summary>True while an ad covers the screen.</summary>
        public static bool IsShowing { get { return Current.showing; } }

        /// <summary>Loads an ad of that format; onReady runs once it is ready.</summary>
        public static void Fetch(AdFormat format, Action onReady)
        {
            Player p = Current;
            p.Later(() =>
            {
                p.ready.Add(format);
                onReady();
            });
        }

        /// <summary>Shows the ready ad; onFinished(true) once it was watched to its end, false when none was ready.</summary>
        public static void Show(AdFormat format, Action<bool> onFinished)
        {
            Player p = Current;
            bool shown = p.ready.Remove(format);
            p.showing |= shown;
            p.Later(() =>
            {
                p.showing = false;
                onFinished(shown);
            });
        }
    }
}
