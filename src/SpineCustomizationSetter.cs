/*
 * Sets customization attachments on a Spine skeleton. The id overload looks the entry up in
 * DataCenter, and the mark overload looks it up under this component's heroId. Both do nothing
 * when the entry is absent and otherwise pass their entries to the array overload. That overload
 * sets each slot in turn.
 */
using UnityEngine;
using Spine.Unity;

[RequireComponent(typeof(SkeletonRenderer))]
public class SpineCustomizationSetter : MonoBehaviour
{
    [SerializeField]
    protected SkeletonRenderer skeleton;
    [SerializeField]
    protected int heroId;

    public SkeletonRenderer Skeleton { get { return skeleton; } }

    public void SetSkeletonRenderer(SkeletonRenderer skeletonRenderer)
    {
        skeleton = skeletonRenderer;
    }

    public void SetAttachment(int id)
    {
        if (DataCenter.CustomizationDic.ContainsKey(id))
        {
            SetAttachment(DataCenter.CustomizationDic[id]);
        }
    }

    public void SetAttachment(string mark)
    {
        if (DataCenter.HeroCustomizationListDic.ContainsKey(heroId) && DataCenter.HeroCustomizationListDic[heroId].ContainsKey(mark))
        {
            SetAttachment(DataCenter.HeroCustomizationListDic[heroId][mark].ToArray());
        }
    }

    public void SetAttachment(params CustomizationData[] list)
    {
        foreach (var param in list)
        {
            try
            {
                // "empty" means the slot should show nothing, so a null attachment clears the
                // slot.
                if (param.AttachmentName == "empty")
                {
                    skeleton.skeleton.SetAttachment(param.SlotName, null);
                }
                else
                {
                    skeleton.skeleton.SetAttachment(param.SlotName, param.AttachmentName);
                }
            }
            catch (System.Exception e)
            {
                // Errors are logged per entry, so one bad slot or attachment name does not stop
                // the remaining entries.
                Debug.Log(e.Message);
            }
        }
        // Calling LateUpdate right away rebuilds the renderer, so the new attachments show this
        // frame.
        skeleton.LateUpdate();
    }
}
