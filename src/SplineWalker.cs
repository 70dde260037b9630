/*
 * Each frame moves progress along the spline so that one pass takes duration seconds, then places
 * this object at that point and optionally faces it along the curve; the mode decides what happens
 * past the end.
 */
using UnityEngine;

public class SplineWalker : MonoBehaviour {

    public BezierSpline spline;

    public float duration;

    public bool lookForward;

    public SplineWalkerMode mode;

    private float progress;

    private bool goingForward = true;

    private void Update() {
        if (goingForward) {
            progress += Time.deltaTime / duration;
            Debug.LogError("progress = " + progress);
            if (progress > 1f) {
                if (mode == SplineWalkerMode.Once) {
                    progress = 1f;
                }
                else if (mode == SplineWalkerMode.Loop) {
                    // Loop keeps the overshoot, so a progress of 1.1 becomes 0.1.
                    progress -= 1f;
                }
                else {
                    // Any other mode reflects the overshoot, so 1.1 becomes 0.9, and the walker
                    // runs backward until it drops below 0, where it is reflected again.
                    progress = 2f - progress;
                    goingForward = false;
                }
            }
        }
        else {
            progress -= Time.deltaTime / duration;
            Debug.LogError("progress else = " + progress);

            if (progress < 0f) {
                progress = -progress;
                goingForward = true;
            }
        }

        Vector3 position = spline.GetPoint(progress);
        transform.localPosition = position;
        if (lookForward) {
            transform.LookAt(position + spline.GetDirection(progress));
        }
    }
}
