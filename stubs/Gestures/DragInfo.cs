// Stand-in for the touch-input library's DragInfo (Input.Touches asset): what a drag event carries.
using UnityEngine;

public class DragInfo
{
    public Vector2 pos;
    public Vector2 delta;
}
