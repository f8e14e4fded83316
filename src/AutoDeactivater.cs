using System.Collections;
using CalviNor;
using UnityEngine;

/// <summary>
/// Deactivates its object a set time after Play, then calls back; a new Play starts the time again.
/// </summary>
public class AutoDeactivater : MonoBehaviour
{
    private MethodVoid callback;
    private float time;

    public void Set(MethodVoid callback, float time)
    {
        this.callback = callback;
        this.time = time;
    }

    public void Play()
    {
        StopAllCoroutines();
        StartCoroutine(Deactivate());
    }

    private IEnumerator Deactivate()
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
        SystemExtensions.SafeInvoke(callback);
    }
}
