/*
 * Wraps a native Android ad view so Unity code can create, load, move and destroy a banner. Each
 * public method forwards its call by name to that view. The same object also acts as the Java
 * listener, so the view's callbacks land in the private methods, which only log.
 */
using UnityEngine;

public class PCOAdView : AndroidJavaProxy
{
    private AndroidJavaObject adViewUnity;

    public PCOAdView() : base("io.pelrera.android.sdk.unity.ads.AdListenerUnity")
    {
        // The proxy passes itself to the Java constructor, which is how the view's load and
        // navigation callbacks reach the onAdView methods below.
        adViewUnity = new AndroidJavaObject("io.pelrera.android.sdk.unity.ads.AdViewUnity", this);

    }

    public void showBottomBanner()
    {
        adViewUnity.Call("createBottomBanner", "io.pelrera.ads.ad_unit_id.test.banner");
        // The banner is created first and then asked to load.
        adViewUnity.Call("loadAd");
    }

    public void showInRect(Rect rect)
    {
        // The int casts truncate the Rect's floats to whole pixels, so an x of 10.7 becomes 10.
        adViewUnity.Call("createInPixelRect", "io.pelrera.ads.ad_unit_id.test.banner", (int)rect.x, (int)rect.y, (int)rect.width, (int)rect.height);
        adViewUnity.Call("loadAd");
    }

    public int getPosX()
    {
        return adViewUnity.Call<int>("getPosX");
    }

    public int getPosY()
    {
        return adViewUnity.Call<int>("getPosY");
    }

    public void setPosX(int x)
    {
        adViewUnity.Call("setPosX", x);
    }

    public void setPosY(int y)
    {
        adViewUnity.Call("setPosY", y);
    }

    public void setPosXY(int x, int y)
    {
        adViewUnity.Call("setPosXY", x, y);
    }

    public void destroy()
    {
        adViewUnity.Call("destroy");
    }

    private void onAdViewLoaded()
    {
        Debug.Log("adview loaded");
    }

    private void onAdViewFailedToLoad()
    {
        Debug.Log("adview failed to load");
    }

    private void onAdViewLeftApplication()
    {
        Debug.Log("adview left application");
    }

    private void onAdViewReturnedToApplication()
    {
        Debug.Log("adview returned to application");
    }
}
