/*
 * Swaps an Image's sprite among normal, active and deactive sprites according to a ButtonStatus.
 * ImageSetterParameters carries a set of sprites to apply in one call.
 */
using UnityEngine;
using UnityEngine.UI;
using CalviNor;

[RequireComponent(typeof(Image))]
public class ImageSetter : MonoBehaviour
{
    [SerializeField]
    protected Sprite normalSprite;
    [SerializeField]
    protected Sprite activeSprite;
    [SerializeField]
    protected Sprite deactiveSprite;

    [SerializeField]
    protected bool setNativeSize;

    public Sprite NormalSprite
    {
        get { return normalSprite; }
        set { normalSprite = value; }
    }
    public Sprite ActiveSprite
    {
        get { return activeSprite; }
        set { activeSprite = value; }
    }
    public Sprite DeactiveSprite
    {
        get { return deactiveSprite; }
        set { deactiveSprite = value; }
    }

    protected Image target;
    /// <summary>
    /// Fetches the Image once and caches it. RequireComponent guarantees one exists on the object.
    /// </summary>
    public Image Target
    {
        get
        {
            if (target == null)
            {
                target = GetComponent<Image>();
            }
            return target;
        }
    }

    /// <summary>
    /// If the sprite for the status is unset, the current sprite stays. Native size is applied
    /// either way when enabled.
    /// </summary>
    public virtual void SetStatus(ButtonStatus status)
    {
        switch (status)
        {
            case ButtonStatus.Normal:
                if (normalSprite) Target.sprite = normalSprite;
                break;
            case ButtonStatus.Active:
                if (activeSprite) Target.sprite = activeSprite;
                break;
            case ButtonStatus.Deactive:
                if (deactiveSprite) Target.sprite = deactiveSprite;
                break;
        }

        if (setNativeSize)
            Target.SetNativeSize();
    }

    /// <summary>
    /// true maps to Normal and false to Deactive; Active is never chosen here.
    /// </summary>
    public void SetUIActive(bool isActive)
    {
        if (isActive)
            SetStatus(ButtonStatus.Normal);
        else
            SetStatus(ButtonStatus.Deactive);
    }

    /// <summary>
    /// Only non-null sprites overwrite, unless setNull is true. Example: with active null and
    /// setNull false, ActiveSprite keeps its old value; with setNull true, it is cleared.
    /// </summary>
    public void SetParameter(ImageSetterParameters p, bool setNull = false)
    {
        if (p.NormalSprite != null || setNull)
            NormalSprite = p.NormalSprite;
        if (p.ActiveSprite != null || setNull)
            ActiveSprite = p.ActiveSprite;
        if (p.DeactiveSprite != null || setNull)
            DeactiveSprite = p.DeactiveSprite;
    }
}

/// <summary>
/// Plain holder for three sprites, passed to ImageSetter.SetParameter.
/// </summary>
public class ImageSetterParameters
{
    public Sprite NormalSprite { get; set; }
    public Sprite ActiveSprite { get; set; }
    public Sprite DeactiveSprite { get; set; }

    public ImageSetterParameters(Sprite normal, Sprite active, Sprite deactive)
    {
        NormalSprite = normal;
        ActiveSprite = active;
        DeactiveSprite = deactive;
    }
}
