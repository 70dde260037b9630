// Stand-in for Spine's Animation (Spine runtime): an animation by name. With no skeleton data here every
// animation lasts DefaultDuration seconds.
namespace Spine
{
    public class Animation
    {
        internal const float DefaultDuration = 1f;

        public string name;
        internal float duration;

        internal Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }
    }
}
