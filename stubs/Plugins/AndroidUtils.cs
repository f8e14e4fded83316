// Stand-in for the AndroidUtils plugin: the current player activity, as a blank Java object (no Java here).
using UnityEngine;

public static class AndroidUtils
{
    public static AndroidJavaObject getCurrentPlayerActivity()
    {
        return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
    }
}
