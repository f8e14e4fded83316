using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A button that also reports pointer down and up, with itself as the sender, and can look active or
/// inactive through its ImageSetter while staying clickable.
/// </summary>
public class AdvanceButton : Button, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class ButtonEvent : UnityEvent<AdvanceButton> { }

    public ButtonEvent OnPointerDownEvent { get; } = new ButtonEvent();

    public ButtonEvent OnPointerUpEvent { get; } = new ButtonEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsActive() && interactable)
        {
            OnPointerDownEvent.Invoke(this);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        OnPointerUpEvent.Invoke(this);
    }

    public void SetApparenceActive(bool isActive)
    {
        ImageSetter setter = GetComponent<ImageSetter>();
        if (setter != null)
        {
            setter.SetUIActive(isActive);
        }
    }
}
