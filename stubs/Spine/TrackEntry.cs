// Stand-in for Spine's TrackEntry (Spine runtime): one animation set or queued on a track of an
// AnimationState, with its play time.
namespace Spine
{
    public class TrackEntry
    {
        public Animation animation;
        internal int trackIndex;
        internal bool loop;
        internal float delay;
        internal float trackTime;
        internal TrackEntry next;

        public override string ToString()
        {
            return animation == null ? "<none>" : animation.name;
        }
    }
}
