/*
 * Runs a callback once, after the main camera's next render. RunOnPostRender attaches this
 * component to Camera.main, and OnPostRender calls the action and then removes the component.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraOnPostRenderCallback : MonoBehaviour
{

    public UnityAction action;

    void OnPostRender()
    {
        if (action != null)
        {
            action();
        }

        // Only this component is destroyed, which makes the callback fire once while the camera
        // object stays.
        Destroy(this);
    }

    public static void RunOnPostRender(UnityAction action)
    {
        CameraOnPostRenderCallback cb = Camera.main.gameObject.AddComponent<CameraOnPostRenderCallback>();
        cb.action = action;
    }
}
