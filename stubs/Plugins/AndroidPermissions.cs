// Stand-in for the Android runtime permissions plugin (AndroidPermissionsManager, AndroidPermissionCallback): on this machine every permission is granted.
using System;
using UnityEngine;

public class AndroidPermissionCallback
{
    readonly Action<string> onGranted;

    /// <summary>onDenied is never called: every permission is granted here.</summary>
    public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied)
    {
        this.onGranted = onGranted;
    }

    internal void Granted(string permission)
    {
        if (onGranted != null) onGranted(permission);
    }
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permission) { return true; }

    public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
    {
        foreach (string permission in permissions)
        {
            Debug.Log("[AndroidPermissions] granted " + permission);
            callback.Granted(permission);
        }
    }
}
