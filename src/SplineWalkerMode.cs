/// <summary>
/// How a SplineWalker goes on at the end of its spline: stop, wrap to the start, or turn back.
/// </summary>
public enum SplineWalkerMode
{
    Once,
    Loop,
    PingPong
}
