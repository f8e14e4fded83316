/*
 * Uses three separate sprites for the Normal, Active and Deactive states on Android. Other
 * platforms use the base ImageSetter behaviour.
 */
using CalviNor;
using UnityEngine;

public class MultiImageSetter : ImageSetter
{
    [SerializeField] protected Sprite googleNormalSprite;
    [SerializeField] protected Sprite googleActiveSprite;
    [SerializeField] protected Sprite googleDeactiveSprite;

    public override void SetStatus(ButtonStatus status)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            SetAndroidStatus(status);
        }
        else
        {
            base.SetStatus(status);
        }
    }

    public virtual void SetAndroidStatus(ButtonStatus status)
    {
        // An unassigned sprite leaves the target's current sprite as it is. Statuses other than
        // these three are ignored.
        switch (status)
        {
            case ButtonStatus.Normal:
                if (googleNormalSprite)
                {
                    this.Target.sprite = googleNormalSprite;
                }

                break;
            case ButtonStatus.Active:
                if (googleActiveSprite)
                {
                    this.Target.sprite = googleActiveSprite;
                }

                break;
            case ButtonStatus.Deactive:
                if (googleDeactiveSprite)
                {
                    this.Target.sprite = googleDeactiveSprite;
                }

                break;
        }
    }
}
