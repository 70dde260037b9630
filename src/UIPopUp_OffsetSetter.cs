/*
 * Stores the popup's editor-set RectTransform offsets as its portrait layout. Delay seconds after
 * each enable or orientation change, it reapplies them. In LandscapeLeft it scales the offsets and
 * localScale by the screen's aspect ratio; otherwise it applies them unchanged.
 */
using UnityEngine;

public class UIPopUp_OffsetSetter : MonoBehaviour
{
    public Vector2 PortraitOffsetMax;

    public Vector2 PortraitOffsetMin;
    public float delay;

    private void Awake()
    {
        // A factor of 1 keeps the stored offsets equal to the editor values.
        float divideVal = 1f;
        PortraitOffsetMax = GetComponent<RectTransform>().offsetMax * divideVal;
        PortraitOffsetMin = GetComponent<RectTransform>().offsetMin * divideVal;
    }

    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        Invoke("OnOrientationChangeeventCalled", delay);
    }

    void OnOrientationChangeeventCalled()
    {
        Vector2 _portraitOffsetMax = Vector2.zero, _portraitOffsetMin = Vector2.zero;

        if (Singleton<OrientationDetector>.Instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            float aspectRatio = (float)Screen.width / Screen.height;
            // Width of a 1136-high reference at this aspect ratio. For example, 1920x1080 gives
            // 2019, so getCalculatedValue scales by 2019/1136 ≈ 1.777.
            int Currentwidth = (int)(aspectRatio * 1136);

            _portraitOffsetMax = new Vector2(getCalculatedValue(Currentwidth, PortraitOffsetMax.x), getCalculatedValue(Currentwidth, PortraitOffsetMax.y));
            _portraitOffsetMin = new Vector2(getCalculatedValue(Currentwidth, PortraitOffsetMin.x), getCalculatedValue(Currentwidth, PortraitOffsetMin.y));
            transform.localScale = Vector3.one * getCalculatedValue(Currentwidth, 1f);
        }
        else
        {
            // Any orientation other than LandscapeLeft, including LandscapeRight, restores the
            // portrait layout and unit scale.
            _portraitOffsetMax = PortraitOffsetMax;
            _portraitOffsetMin = PortraitOffsetMin;
            transform.localScale = Vector3.one;
        }

        GetComponent<RectTransform>().offsetMax = _portraitOffsetMax;
        GetComponent<RectTransform>().offsetMin = _portraitOffsetMin;
    }

    float getCalculatedValue(float Currentwidth, float pos)
    {
        return Currentwidth * pos / 1136f;
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        Invoke("OnOrientationChangeeventCalled", delay);
    }
}
