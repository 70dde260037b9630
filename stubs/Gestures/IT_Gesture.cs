// Stand-in for the touch-input library's gesture events (IT_Gesture, of the Input.Touches asset): the
// static events the scripts listen to. No device feeds them here; the host (the example or a test) raises
// them with the Raise* methods.
using UnityEngine;

public static class IT_Gesture
{
    public delegate void TouchHandler(Vector2 pos);

    public delegate void DraggingHandler(DragInfo dragInfo);

    public static event TouchHandler onTouchDownE;

    public static event TouchHandler onTouchUpE;

    public static event TouchHandler onMouse1DownE;

    public static event TouchHandler onMouse1UpE;

    public static event DraggingHandler onDraggingE;

    public static void RaiseTouchDown(Vector2 pos)
    {
        onTouchDownE?.Invoke(pos);
    }

    public static void RaiseTouchUp(Vector2 pos)
    {
        onTouchUpE?.Invoke(pos);
    }

    public static void RaiseDragging(DragInfo dragInfo)
    {
        onDraggingE?.Invoke(dragInfo);
    }
}
