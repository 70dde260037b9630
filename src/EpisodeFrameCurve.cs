/*
 * Moves this object to a target along a cubic Bezier path animated with DOTween. For normal levels
 * it works in local space: CalculatePathPoints sets the control points, the end is offset toward
 * the target's inner side, a sine bulge is added to the path, and on completion a special-theme
 * hook may reposition the moving object. For event levels it works in world space, with both
 * middle control points placed on the start.
 */
using UnityEngine;
using DG.Tweening;

public class EpisodeFrameCurve : MonoBehaviour
{
    public Vector3 p0, p1, p2, p3;
    private Vector3 left = new Vector3(-90, -82, 0);
    private Vector3 right = new Vector3(90, -82, 0);
    public float delay = 1.5f;
    GameObject TargetlevelObj;

    //Function to put animating object a bezier curve path
    public void TransitObject(GameObject TargetObj)
    {
        if (!EpisodeScreenManager.instance.isEventLevel)
        {
            TargetlevelObj = TargetObj;
            CalculatePathPoints();
            // Tweens a value from 0 to 1 over delay seconds, and each step samples the curve at
            // that value.
            DOTween.To((newVal) => {
                var position = Bezier.GetPoint(p0, p1, p2, p3, newVal);
                // Sin(t·π) is 0 at both ends and peaks at 1.5 at t=0.5, so the path bulges mid-way
                // without moving its endpoints.
                position.x += 1.5f * Mathf.Sin(Mathf.Clamp01(newVal / 1f) * Mathf.PI);
                position.y += 1.5f * Mathf.Sin(Mathf.Clamp01(newVal / 1f) * Mathf.PI);
                transform.localPosition = position;
            }, 0f, 1f, delay).OnComplete(() =>
            {
                setPosition();
            });
        }
        else
        {
            CalculatePathPoints_worldpos(TargetObj.transform);
            TransitObject_worldpos(TargetObj);
        }
    }


    private void setPosition()
    {        
            // Repositions only when a special theme is running and the current episode is not
            // special.
            if (UserProfile.instance.GetCurrentRunningSpecialTheme() != string.Empty && !EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
            {
                EpisodeScreenManager.instance._movingObject.SetTransformPosition();
            }
    }

    //Calculate test points for making bezier curve path
    public void CalculatePathPoints()
    {
        p0 = transform.localPosition;
        p3 = TargetlevelObj.transform.localPosition;
        // The end point is shifted 82 down and 90 toward the centre side: a target at x=200 ends
        // at x=110, and one at x=-200 ends at x=-110.
        if (p3.x > 0)
        {
            p3 = p3 + left;
        }
        else
        {
            p3 = p3 + right;
        }

        // Example: p0=(0,0) and p3=(100,200) give line=(100,200), p1=(25,90) and p2=(75,310); both
        // control points take p3's z.
        Vector2 line = new Vector2(p3.x - p0.x, p3.y - p0.y);
        p1 = new Vector3(p0.x + line.x / 4, p0.y + line.y / 2 - 10, p3.z);
        p2 = new Vector3(p3.x - line.x / 4, p3.y + line.y / 2 + 10, p3.z);
    }




    //Function to put animating object a bezier curve path
    public void TransitObject_worldpos(GameObject TargetObj)
    {
        TargetlevelObj = TargetObj;
        DOTween.To((newVal) => {
            // Reads the target's live position on every step instead of p3, so the path follows a
            // target that moves during the tween.
            var position = Bezier.GetPoint(p0, p1, p2, TargetObj.transform.position, newVal);
            transform.position = position;
        }, 0f, 1f, 1.5f);
    }

    //Calculate test points for making bezier curve path
    public void CalculatePathPoints_worldpos(Transform Ref_Object)
    {
        p0 = transform.position;
        p3 = Ref_Object.transform.position;
        // Placing both control points on the start gives the path no sideways bend.
        p1 = p0;
        p2 = p1;
    }
}
