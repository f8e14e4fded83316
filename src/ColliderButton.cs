/*
 * Makes an object with a collider act as a button, firing OnClick when the mouse is pressed on the
 * collider.
 */
using UnityEngine;
[RequireComponent(typeof(Collider))]
public class ColliderButton : MonoBehaviour
{
    [SerializeField]
    protected UnityEngine.Events.UnityEvent OnClick;

    protected void OnMouseDown()
    {
        if (OnClick != null)
        {
            OnClick.Invoke();
        }
    }
}
