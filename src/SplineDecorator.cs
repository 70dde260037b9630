/*
 * On Awake, clones every item frequency times, spreads the copies evenly along the spline,
 * optionally turns each one to face along the curve, and parents them under this object.
 */
using UnityEngine;


public class SplineDecorator : MonoBehaviour {

    public BezierSpline spline;

    public int frequency;

    public bool lookForward;

    public Transform[] items;

    private void Awake() {
        if (frequency <= 0 || items == null || items.Length == 0) {
            return;
        }
        float stepSize = frequency * items.Length;
        // An open spline puts the last copy at t = 1, so the step is 1/(count - 1); for example,
        // frequency 2 with 3 items gives 6 copies and a step of 1/5. A loop divides by count so
        // the last copy does not land on the first, and a single copy avoids dividing by zero.
        if (spline.Loop || stepSize == 1) {
            stepSize = 1f / stepSize;
        }
        else {
            stepSize = 1f / (stepSize - 1);
        }
        int placementCounter = 0;
        for (int p = 0; p < frequency; p++) {
            for (int i = 0; i < items.Length; i++) {
                Transform item = Instantiate(items[i]) as Transform;
                Vector3 position = spline.GetPoint(placementCounter * stepSize);
                item.transform.localPosition = position;
                if (lookForward) {
                    item.transform.LookAt(position + spline.GetDirection(placementCounter * stepSize));
                }
                item.transform.SetParent(transform);
                placementCounter++;
            }
        }
    }
}
