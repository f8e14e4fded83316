using UnityEngine;
using UnityEngine.Events;

namespace CalviNor
{
    /// <summary>
    /// A popup button: its text key, what it does, and where it sits on the popup's frame (its pivot
    /// and its offset from the frame's bottom centre). Pressing it closes the popup first, unless
    /// keepPopup is set.
    /// </summary>
    public class ButtonFormat
    {
        public string ButtonText { get; private set; }
        public UnityAction ButtonAction { get; private set; }
        public SpriteAlignment Alignment { get; private set; }
        public bool KeepPopup { get; private set; }
        public Vector3 Position { get; private set; }

        public ButtonFormat(UnityAction action) : this(string.Empty, action)
        {
        }

        public ButtonFormat(string text, UnityAction action = null)
            : this(text, action, SpriteAlignment.BottomCenter, false, new Vector3(0f, 100f, 0f))
        {
        }

        public ButtonFormat(string text, UnityAction action, SpriteAlignment alignment, bool keepPopup, Vector3 position)
        {
            ButtonText = text;
            ButtonAction = action;
            Alignment = alignment;
            KeepPopup = keepPopup;
            Position = position;
        }
    }
}
