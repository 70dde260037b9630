using UnityEngine;

/// <summary>
/// A chain of cubic Bezier curves that share their end points: points 0-3 are the first curve,
/// points 3-6 the second, and so on, in local space. t runs from 0 to 1 over the whole chain, each
/// curve taking an equal share.
/// </summary>
public class BezierSpline : MonoBehaviour {
    public Vector3[] points;

    [SerializeField]
    private bool loop;

    /// <summary>
    /// A looped spline ends where it starts, so t = 1 is the same place as t = 0.
    /// </summary>
    public bool Loop {
        get {
            return loop;
        }
        set {
            loop = value;
        }
    }

    private int CurveCount {
        get {
            return (points.Length - 1) / 3;
        }
    }

    public Vector3 GetPoint(float t) {
        int i = CurveIndex(ref t);
        return transform.TransformPoint(Bezier.GetPoint(points [i], points [i + 1], points [i + 2], points [i + 3], t));
    }

    private Vector3 GetVelocity(float t) {
        int i = CurveIndex(ref t);
        // Subtracting the position keeps rotation and scale but drops translation, since this is a
        // direction.
        return transform.TransformPoint(Bezier.GetFirstDerivative(points [i], points [i + 1], points [i + 2], points [i + 3], t)) - transform.position;
    }

    public Vector3 GetDirection(float t) {
        return GetVelocity(t).normalized;
    }

    /// <summary>
    /// Turns the spline's t into the first point of its curve and the t within that curve. E.g.
    /// with 3 curves, t = 0.5 is the middle of the second curve (first point 3, t 0.5).
    /// </summary>
    private int CurveIndex(ref float t) {
        int i;
        if (t >= 1f) {
            t = 1f;
            i = points.Length - 4;
        }
        else {
            t = Mathf.Clamp01(t) * CurveCount;
            i = (int)t;
            t -= i;
            i *= 3;
        }
        return i;
    }
}
