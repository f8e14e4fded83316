// Stand-in for the engine's UnityEngine.UI Selectable, Button, Toggle and InputField: interactable controls; a click on an interactable button runs its onClick listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        Image targetImage;

        public bool interactable { get; set; } = true;

        /// <summary>The Image on the control's object, as a control made in the editor carries one.</summary>
        public Image image
        {
            get
            {
                if (targetImage == null) targetImage = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                return targetImage;
            }
            set { targetImage = value; }
        }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && interactable) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
}
