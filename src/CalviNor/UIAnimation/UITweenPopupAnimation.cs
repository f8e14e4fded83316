using UnityEngine;

namespace CalviNor.UIAnimation
{
    /// <summary>
    /// A popup's fade: it grows in from nothing as it fades in, and shrinks away as it fades out.
    /// </summary>
    public class UITweenPopupAnimation : UITweenFadeCrossAnimation
    {
        protected override void Apply(float value)
        {
            Group.alpha = value;
            transform.localScale = Vector3.one * value;
        }
    }
}
