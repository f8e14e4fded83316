/*
 * Holds an app identifier and three zone identifiers as public static strings that any other code
 * can read or overwrite at run time.
 */
using UnityEngine;

public class AppOnboardInit : MonoBehaviour
{    
    public static string APP_ONBOARD_APP_ID = "YOUR_APP_ONBOARD_APP_ID";
    public static string APP_ONBOARD_ZONE_ID_1 = "YOUR_APP_ONBOARD_ZONE_ID_1";
    public static string APP_ONBOARD_ZONE_ID_2 = "YOUR_APP_ONBOARD_ZONE_ID_2";
    public static string APP_ONBOARD_ZONE_ID_3 = "YOUR_APP_ONBOARD_ZONE_ID_3";

    void Awake()
    {
    }
}
