/*
 * Scrolls the textures of two RawImages vertically to follow a ScrollRect. OnValueChange turns the
 * scroll velocity into a UV step and a direction. Update keeps a slow drift going in the last
 * direction once no fast scroll has been seen for 0.05 s. Both paths go through
 * UpdateOffsetForClouds, which moves the two images together.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class Scrolling : MonoBehaviour {

    public RawImage waveFront;
    public RawImage waveBack;
    private float startpos;
    private float offset;
    private float yPos;
    private float lastpos;
    private float scrollDirection = -1;
    [SerializeField]
    public List<MovePositionDetailsNew> objectDetails = new List<MovePositionDetailsNew>();
    public float smotthing_factor = 1f;
    private Rect uvRect_front = new Rect(0f, 0f, 0.99f, 7.5f);
    private Rect uvRect_back = new Rect(0f, 0f, 0.99f, 7.5f);
    public float velocity;
    private bool isScrolling;
    private bool UpdateOffset;

    private RectTransform currentObj;
    private ScrollRect currentScrollrect;

    // Use this for initialization
    void Awake() {
        startpos = this.GetComponent<RectTransform>().anchoredPosition.y;
        if (waveFront != null && waveBack != null)
        {
            // Offsetting needs both images; if either is missing, no offset is ever applied.
            UpdateOffset = true;
        }
        currentScrollrect = this.GetComponent<ScrollRect>();
        currentObj = this.GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        yPos = Mathf.Abs(this.GetComponent<RectTransform>().anchoredPosition.y);
    }

    public void OnValueChange(Vector2 pos)
    {
        yPos = this.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
        // This is the distance moved this frame in pixels. A change counts only above 1 pixel and
        // while child 0 is not at y 0.
        velocity = Mathf.Abs(currentScrollrect.velocity.y * Time.deltaTime);
        
        if(velocity > 1 && Mathf.RoundToInt(yPos) != 0)
        {
            isScrolling = true;
            if(yPos> lastpos)
            {
                scrollDirection = 1;
            }
            else
            {
                scrollDirection = -1;
            }
            // Scales the distance down to UV units: 1200 px/s at 0.016 s gives 19.2, then 19.2 /
            // 10 × 0.016 ≈ 0.031.
            velocity = velocity / 10 * Time.smoothDeltaTime;          
            if (UpdateOffset)
            {
                UpdateOffsetForClouds(velocity);
            }
            yPos = this.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
            CancelInvoke("OnScrollEnd");
            // Each qualifying change pushes the end back, so isScrolling stays true until 0.05 s
            // pass without one.
            Invoke("OnScrollEnd", 0.05f);
            lastpos = yPos;
        }        

    }

    private void OnScrollEnd()
    {
        isScrolling = false;
    }

    void Update()
    {
        if (!isScrolling && UpdateOffset)
        {
            // Idle drift of 0.1 UV per second, in the last scroll direction.
            UpdateOffsetForClouds(Time.deltaTime / 10);
        }
    }
    private void UpdateOffsetForClouds(float velocity)
    {
        // The uvRect y grows by velocity × direction. Rect is a struct, so the edited copy must be
        // assigned back to each image.
        offset -= velocity * scrollDirection;
        uvRect_front.y = -offset;
        waveFront.uvRect = uvRect_front;
        uvRect_back.y = -offset;
        waveBack.uvRect = uvRect_back;
    }
}

[Serializable]
public class MovePositionDetailsNew
{
    public Transform ObjectToMove;
    public float MoveFactor;

    public MovePositionDetailsNew()
    {
    }

    public MovePositionDetailsNew(Transform _objectToMove, float _moveFactor)
    {
        this.ObjectToMove = _objectToMove;
        this.MoveFactor = _moveFactor;
    }
}
