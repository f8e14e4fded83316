// Stand-in for the engine's analytics and crash reporting (UnityEngine.Analytics.Analytics, UnityEngine.CrashLog.CrashReporting): each call logs a line.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("[Analytics] Transaction " + productId + " " + amount + " " + currency);
        }
    }
}

namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string appId, string version, string id)
        {
            Debug.Log("[CrashReporting] Init " + appId);
        }
    }
}
