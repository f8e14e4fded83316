// Stand-in for the Spine runtime's AnimationState and TrackEntry: tracks of named animations whose time advances, raising Start, Complete and End (no skeleton data: every animation lasts Animation.FixedDuration).
using System.Collections.Generic;

namespace Spine
{
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);

    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    public class TrackEntry
    {
        internal readonly bool loop;
        internal float time;
        // Time on the previous entry at which this queued entry starts.
        internal float delay;

        internal TrackEntry(string animationName, bool loop)
        {
            animation = new Animation(animationName);
            this.loop = loop;
        }

        public Animation animation { get; private set; }
    }

    /// <summary>
    /// Each track plays one entry. A looping entry raises Complete at the end of every loop, a one-shot entry once
    /// and then holds its last pose. End is raised when an entry leaves its track (replaced by SetAnimation or by
    /// the entry AddAnimation queued after it), Start when an entry begins. No event timelines exist without
    /// skeleton data, so Event is never raised.
    /// </summary>
    public class AnimationState
    {
        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
        readonly Dictionary<int, List<TrackEntry>> queues = new Dictionary<int, List<TrackEntry>>();

        public event StartEndDelegate Start;
        public event StartEndDelegate End;
        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Queue(trackIndex).Clear();
            var entry = new TrackEntry(animationName, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>Queues an animation after the track's last one; a delay of 0 or less counts from that one's end.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            List<TrackEntry> queue = Queue(trackIndex);
            TrackEntry last = queue.Count > 0 ? queue[queue.Count - 1] : GetCurrent(trackIndex);
            var entry = new TrackEntry(animationName, loop);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                return entry;
            }
            entry.delay = delay <= 0 ? last.animation.Duration + delay : delay;
            queue.Add(entry);
            return entry;
        }

        public void Update(float delta)
        {
            foreach (int index in new List<int>(tracks.Keys))
            {
                TrackEntry entry = tracks[index];
                float last = entry.time;
                entry.time += delta;
                float duration = entry.animation.Duration;
                if (entry.loop)
                {
                    for (int n = (int)(last / duration) + 1; n <= (int)(entry.time / duration) && GetCurrent(index) == entry; n++)
                    {
                        if (Complete != null) Complete(this, index, n);
                    }
                }
                else if (last < duration && entry.time >= duration && Complete != null)
                {
                    Complete(this, index, 1);
                }
                List<TrackEntry> queue = Queue(index);
                if (GetCurrent(index) != entry || queue.Count == 0 || entry.time < queue[0].delay) continue;
                TrackEntry next = queue[0];
                queue.RemoveAt(0);
                next.time = entry.time - next.delay;
                SetCurrent(index, next);
            }
        }

        List<TrackEntry> Queue(int trackIndex)
        {
            List<TrackEntry> queue;
            if (!queues.TryGetValue(trackIndex, out queue)) queues[trackIndex] = queue = new List<TrackEntry>();
            return queue;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            if (tracks.ContainsKey(trackIndex) && End != null) End(this, trackIndex);
            tracks[trackIndex] = entry;
            if (Start != null) Start(this, trackIndex);
        }
    }
}
