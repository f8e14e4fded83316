// Stand-in for the Spine runtime's Skeleton, SkeletonData, Animation, Event and EventData: skin, attachments and flip held; animations known by name, each of one fixed length.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        /// <summary>With no skeleton data here, every animation lasts this many seconds.</summary>
        public const float FixedDuration = 1f;

        public Animation(string name) { Name = name; }

        public string Name { get; private set; }

        public string name { get { return Name; } }

        public float Duration { get { return FixedDuration; } }
    }

    /// <summary>Any animation name is known: there is no data to say otherwise.</summary>
    public class SkeletonData
    {
        public List<Animation> Animations { get; } = new List<Animation>();

        public Animation FindAnimation(string animationName)
        {
            Animation found = Animations.Find(a => a.Name == animationName);
            if (found == null) Animations.Add(found = new Animation(animationName));
            return found;
        }
    }

    public class Skeleton
    {
        readonly Dictionary<string, string> attachments = new Dictionary<string, string>();
        string skin;

        public bool FlipX { get; set; }

        public void SetSkin(string skinName) { skin = skinName; }

        /// <summary>Puts the named attachment in the slot; a null name empties the slot.</summary>
        public void SetAttachment(string slotName, string attachmentName) { attachments[slotName] = attachmentName; }

        /// <summary>No bones are held without skeleton data.</summary>
        public void SetBonesToSetupPose() { }

        /// <summary>The slots go back to their setup attachments.</summary>
        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            attachments.Clear();
        }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }

        public string Name { get; private set; }
    }

    public class Event
    {
        public Event(EventData data) { Data = data; }

        public EventData Data { get; private set; }
    }
}
