/*
 * Fills a popup from its parameter table, opens it with the attached GeneralPopupAnimation and
 * closes it only once. Show stores the table, runs InitPopup, which subclasses extend, and then
 * starts the opening animation; its end calls PopupDidShow and PopupDidShowEvent. Close raises
 * PopupWillCloseEvent and plays the closing animation, after which the popup leaves PopupManager,
 * which may show the next queued popup, and destroys its object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace CalviNor
{
    /// <summary>
    /// A popup that PopupManager shows. InitPopup fills the title, description, image, frame size
    /// and buttons from the parameters; the popup then opens with its animation and PopupDidShow
    /// runs. Close plays the closing animation, then the popup leaves PopupManager and is destroyed.
    /// </summary>
    [RequireComponent(typeof(GeneralPopupAnimation))]
    public class SimplePopup : MonoBehaviour
    {
        public event MethodVoid PopupDidShowEvent;
        public event MethodVoid PopupWillCloseEvent;

        [SerializeField]
        protected Text titleText;
        [SerializeField]
        protected Text descriptionText;
        [SerializeField]
        private Image image;
        [SerializeField]
        private RectTransform frame;
        [SerializeField]
        private Button confirmButton;
        [SerializeField]
        private Text confirmButtonText;
        [SerializeField]
        private Button dismissButton;
        [SerializeField]
        private Text dismissButtonText;

        /// <summary>
        /// Kept for the popup's life, so subclasses can read their own keys after InitPopup.
        /// </summary>
        protected Hashtable parameters;

        /// <summary>
        /// Set by the first Close, so a second call does nothing, such as a button press during the
        /// closing animation.
        /// </summary>
        private bool isClosing;

        public void Show(Hashtable parameters)
        {
            this.parameters = parameters;
            // InitPopup runs before the animation starts, so the fields are filled before the
            // popup is seen opening.
            InitPopup();
            GetComponent<GeneralPopupAnimation>().Show(DidShow);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        /// <summary>
        /// Titles, descriptions and button texts may be localization keys or texts.
        /// </summary>
        protected virtual void InitPopup()
        {
            if (parameters.ContainsKey(PopupProperty.Title))
            {
                titleText.text = Localization.Get(parameters[PopupProperty.Title].ToString());
            }
            if (parameters.ContainsKey(PopupProperty.Description))
            {
                descriptionText.text = Localization.Get(parameters[PopupProperty.Description].ToString());
            }
            if (parameters.ContainsKey(PopupProperty.FrameSize))
            {
                // This is an unboxing cast: the value must be a Vector2, or this line throws.
                frame.sizeDelta = (Vector2)parameters[PopupProperty.FrameSize];
            }

            // A Hashtable gives null for a missing key, so leaving out Image hides the image; the
            // two buttons below work the same way.
            Sprite sprite = parameters[PopupProperty.Image] as Sprite;
            image.gameObject.SetActive(sprite != null);
            image.sprite = sprite;

            SetButton(confirmButton, confirmButtonText, parameters[PopupProperty.ConfirmButton] as ButtonFormat);
            SetButton(dismissButton, dismissButtonText, parameters[PopupProperty.DismissButton] as ButtonFormat);
        }

        public virtual void PopupDidShow()
        {
        }

        public virtual void BackAction()
        {
            Close();
        }

        public virtual void Close()
        {
            if (isClosing)
            {
                return;
            }
            isClosing = true;

            // Listeners hear of the close before the animation begins, while the popup is still
            // whole.
            if (PopupWillCloseEvent != null)
            {
                PopupWillCloseEvent();
            }
            GetComponent<GeneralPopupAnimation>().Close(DidClose);
        }

        /// <summary>
        /// A button the parameters leave out is hidden.
        /// </summary>
        private void SetButton(Button button, Text buttonText, ButtonFormat format)
        {
            button.gameObject.SetActive(format != null);
            if (format == null)
            {
                return;
            }

            buttonText.text = Localization.Get(format.ButtonText);
            // Drops listeners that code added earlier; listeners set in the Inspector are not
            // touched by this call.
            button.onClick.RemoveAllListeners();
            if (!format.KeepPopup)
            {
                // Close is added before the button's action, so the closing animation has already
                // begun when the action runs.
                button.onClick.AddListener(Close);
            }
            if (format.ButtonAction != null)
            {
                button.onClick.AddListener(format.ButtonAction);
            }

            RectTransform rect = button.transform as RectTransform;
            if (rect != null)
            {
                // Anchors the button at its parent's bottom centre, with the pivot taken from the
                // alignment.
                rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
                rect.pivot = Pivot(format.Alignment);
            }
            button.transform.localPosition = format.Position;
        }

        private static Vector2 Pivot(SpriteAlignment alignment)
        {
            // Only BottomLeft and BottomRight get their own pivot; BottomCenter and every other
            // alignment fall to (0.5, 0).
            switch (alignment)
            {
                case SpriteAlignment.BottomLeft:
                    return new Vector2(0f, 0f);
                case SpriteAlignment.BottomRight:
                    return new Vector2(1f, 0f);
                default:
                    return new Vector2(0.5f, 0f);
            }
        }

        private void DidShow()
        {
            // The subclass hook runs before outside listeners hear that the popup is shown.
            PopupDidShow();
            if (PopupDidShowEvent != null)
            {
                PopupDidShowEvent();
            }
        }

        private void DidClose()
        {
            // Leaving PopupManager's list first lets it show the next queued popup; Destroy itself
            // takes effect at the end of the frame.
            SceneInstance<PopupManager>.Instance.RemovePopup(this);
            Destroy(gameObject);
        }
    }
}
