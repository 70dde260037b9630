// Stand-in for Spine's Event and EventData (Spine runtime): a named event keyed in an animation. With no
// skeleton data here no animation holds events, so none is raised.
namespace Spine
{
    public class Event
    {
        public EventData Data;
    }

    public class EventData
    {
        public string name;
    }
}
