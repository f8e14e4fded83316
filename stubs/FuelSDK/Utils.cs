// Stand-in for the Fuel SDK integration package's helpers (FuelSDKIntegration.Utils: FuelPoweredUtils, TimeUtility).
using System;
using UnityEngine;

namespace FuelSDKIntegration.Utils
{
    public static class FuelPoweredUtils
    {
        public static bool HasIntenet() { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public static class TimeUtility
    {
        public enum TimeStringType { HoursMinutesSeconds, Short }

        public static string RemainingTimeString(DateTime time, TimeStringType type) { return Format(Utc(time) - DateTime.UtcNow, type); }

        public static string ElapsedTimeString(DateTime time, TimeStringType type) { return Format(DateTime.UtcNow - Utc(time), type); }

        public static bool TimeIsInThePast(DateTime time) { return Utc(time) <= DateTime.UtcNow; }

        static DateTime Utc(DateTime time) { return time.Kind == DateTimeKind.Utc ? time : time.ToUniversalTime(); }

        /// <summary>HoursMinutesSeconds: "26:05:09"; Short: "1d 2h", "2h 5m" or "5m 9s". A negative span counts as zero.</summary>
        static string Format(TimeSpan span, TimeStringType type)
        {
            if (span < TimeSpan.Zero) span = TimeSpan.Zero;
            if (type == TimeStringType.HoursMinutesSeconds) return string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
            if (span.Days > 0) return span.Days + "d " + span.Hours + "h";
            if (span.Hours > 0) return span.Hours + "h " + span.Minutes + "m";
            return span.Minutes + "m " + span.Seconds + "s";
        }
    }
}
