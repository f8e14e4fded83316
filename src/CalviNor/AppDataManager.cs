/*
 * True when the device reports any network reachability, by carrier data or local network.
 */
using UnityEngine;

namespace CalviNor
{
    public static class AppDataManager
    {
        public static bool IsNetworkReachable
        {
            get { return Application.internetReachability != NetworkReachability.NotReachable; }
        }
    }
}
