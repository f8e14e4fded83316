using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// Fades a UI panel in or out over duration while it slides between its place and offset from
    /// it. A panel that has faded out is deactivated, then OnFadeOutCompleted is raised.
    /// </summary>
    public class UITweenFadeCrossAnimation : MonoBehaviour
    {
        [SerializeField]
        protected float duration = 0.25f;
        [SerializeField]
        protected Vector3 offset;

        public UnityEvent OnFadeOutCompleted = new UnityEvent();

        private CanvasGroup canvasGroup;
        private bool hasOrigin;
        private Vector3 origin;
        // 0 when faded out, 1 when fully shown.
        private float shown = 1f;

        protected CanvasGroup Group
        {
            get
            {
                if (canvasGroup == null)
                {
                    canvasGroup = GetComponent<CanvasGroup>();
                    if (canvasGroup == null)
                    {
                        canvasGroup = gameObject.AddComponent<CanvasGroup>();
                    }
                }
                return canvasGroup;
            }
        }

        /// <summary>
        /// The panel's own local position, taken the first time it is needed.
        /// </summary>
        protected Vector3 Origin
        {
            get
            {
                if (!hasOrigin)
                {
                    origin = transform.localPosition;
                    hasOrigin = true;
                }
                return origin;
            }
        }

        public void FadeIn()
        {
            Play(true, null);
        }

        public void FadeOut()
        {
            Play(false, null);
        }

        public void ResetPosition()
        {
            transform.localPosition = Origin;
        }

        /// <summary>
        /// The state the first fade starts from: shown or faded out, in place or at the offset.
        /// </summary>
        public void SetInitStatus(bool isShown, bool isInPlace)
        {
            shown = isShown ? 1f : 0f;
            Group.alpha = shown;
            transform.localPosition = isInPlace ? Origin : Origin + offset;
        }

        protected void Play(bool fadeIn, MethodVoid completed)
        {
            StopAllCoroutines();
            if (fadeIn)
            {
                gameObject.SetActive(true);
            }
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(Tween(fadeIn ? 1f : 0f, completed));
            }
            else
            {
                Finish(fadeIn ? 1f : 0f, completed);
            }
        }

        /// <summary>
        /// Shows the panel at a point of the fade: 0 faded out at the offset, 1 shown in place.
        /// </summary>
        protected virtual void Apply(float value)
        {
            Group.alpha = value;
            transform.localPosition = Origin + offset * (1f - value);
        }

        private IEnumerator Tween(float target, MethodVoid completed)
        {
            float step = duration > 0f ? 1f / duration : float.MaxValue;
            while (shown != target)
            {
                shown = Mathf.MoveTowards(shown, target, step * Time.unscaledDeltaTime);
                Apply(shown);
                yield return null;
            }
            Finish(target, completed);
        }

        private void Finish(float target, MethodVoid completed)
        {
            shown = target;
            Apply(target);
            if (target == 0f)
            {
                gameObject.SetActive(false);
                OnFadeOutCompleted.Invoke();
            }
            if (completed != null)
            {
                completed();
            }
        }
    }
}
