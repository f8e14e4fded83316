using System;
using System.Collections;
using CalviNor;
using UnityEngine;

public static class Extensions
{
    private const string GlowFramePath = "Prefab/Effect/GlowFrame";
    private const float GlowFrameTime = 1f;

    /// <summary>
    /// Lights a glow frame over an icon for a moment; the frame then hides itself for reuse.
    /// </summary>
    public static void SetGlowFrame(this Transform target)
    {
        GameObject frame = ReuseableObjectManager.Instantiate(GlowFramePath, target);
        frame.transform.SetAsLastSibling();
        AutoDeactivater deactivater = frame.GetComponent<AutoDeactivater>();
        if (deactivater == null)
        {
            deactivater = frame.AddComponent<AutoDeactivater>();
        }
        deactivater.Set(null, GlowFrameTime);
        deactivater.Play();
    }

    /// <summary>
    /// An instance under parent that keeps the prefab's local position, rotation and scale.
    /// </summary>
    public static GameObject ToInstantiate(this GameObject prefab, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, parent, false);
    }

    public static void SetSortingOrderRecursively(this GameObject target, int sortingOrder)
    {
        foreach (Renderer renderer in target.GetComponentsInChildren<Renderer>(true))
        {
            renderer.sortingOrder = sortingOrder;
        }
    }

    public static RectTransform rectTransform(this GameObject target)
    {
        return target.GetComponent<RectTransform>();
    }

    public static void InvokeDelegate(this MonoBehaviour behaviour, Action action, float delay)
    {
        behaviour.StartCoroutine(InvokeAfter(action, delay));
    }

    private static IEnumerator InvokeAfter(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Moves under parent at the same world position and rotation, keeping its own local scale.
    /// </summary>
    public static void SetParentAndKeepScale(this Transform target, Transform parent)
    {
        Vector3 scale = target.localScale;
        target.SetParent(parent, true);
        target.localScale = scale;
    }

    public static Vector3 ScreenToWorldPoint(this Vector3 screenPosition)
    {
        return Camera.main.ScreenToWorldPoint(screenPosition);
    }
}
