/*
 * Runs a tutorial overlay on the candy board. It dims blocks that are not part of a hint, lifts
 * the hinted blocks' candies and effects above the dim layer, and animates a pointing hand with a
 * particle trail over them. BlackBgBlock or ViewCandyBlock raise sorting orders through
 * ChangeSortingLayers, which records each original order in ChangedObj. BlackBgBlockDisable then
 * calls ResetLayerChange to write those orders back and empty the map, so a raise must be undone
 * before the same transforms are raised again. The hand coroutines restart themselves until hand
 * is null, and orientation events move the help box and nudge the hand between portrait and
 * landscape layouts.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlackBgHelp : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. Any later copy destroys its own GameObject, so only the
    /// first instance is kept here.
    /// </summary>
    public static BlackBgHelp instance;

    public Sprite handDownSprite;
    [SerializeField]
    Sprite handUpSprite;
    public GameObject hand;
    /// <summary>
    /// Vertical local offset for handParent1 on each layout switch: +0.8 when going to landscape
    /// and -0.8 when going back, so a round trip returns the hand to where it started.
    /// </summary>
    float yPosForHand = 0.8f;

    [HideInInspector]
    public Vector2 PortraitPosition = Vector2.zero;
    [HideInInspector]
    public Vector2 LandScapePosition = Vector2.zero;

    [HideInInspector]
    public Vector3 introPortraitPosition = Vector3.zero;
    [HideInInspector]
    public Vector3 introLandScapePosition = Vector3.zero;


    [HideInInspector]
    public Vector2 PortraitTagPosition = Vector2.zero;

    [HideInInspector]
    public Vector2 LandScapeTagPosition = Vector2.zero;

    /// <summary>
    /// On these levels the board is not dimmed block by block; only the BlackBg child sprite is
    /// switched on. As written the list holds level 0 alone.
    /// </summary>
    List<int> LevelsToExclude = new List<int> { 0 };

    /// <summary>
    /// Original sorting order of each renderer raised by ChangeSortingLayers, keyed by its
    /// transform. Entries go in with Dictionary.Add, which throws for a key already present, so the
    /// map has to be emptied by ResetLayerChange before the same transforms are raised again.
    /// </summary>
    Dictionary<Transform, int> ChangedObj = new Dictionary<Transform, int>();

    /// <summary>
    /// Layout seen at the last event, compared with each new orientation so the hand only moves
    /// when portrait and landscape actually swap.
    /// </summary>
    bool lastLandscape;

    private void OnEnable()
    {
        ScreenOrientation current = OrientationDetector.Instance.currentOrientation;
        // Seeding from the current orientation on enable makes the first event shift the hand only
        // on a real layout change. For example, enabled in Portrait, a LandscapeLeft event raises
        // the hand by 0.8; a later LandscapeRight changes nothing.
        lastLandscape = current == ScreenOrientation.LandscapeLeft || current == ScreenOrientation.LandscapeRight;
        // Added here and removed in OnDisable, so a disabled overlay gets no orientation
        // callbacks.
        OrientationDetector.OnOrientationChanged
        += HandleOnOrientationChanged;
    }
    private void Awake()
    {
        // The first instance to wake keeps the static reference.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// LandscapeLeft or LandscapeRight moves the help box to LandScapePosition and raises the pointing hand by
    /// yPosForHand (0.8). Every other orientation uses the portrait spot and lowers it by the same
    /// amount. The hand is shifted only when the layout changes between portrait and landscape.
    /// </summary>
    public void HandleOnOrientationChanged(ScreenOrientation obj)
    {
        bool landscape = obj == ScreenOrientation.LandscapeLeft || obj == ScreenOrientation.LandscapeRight;
        bool shiftHand = lastLandscape != landscape;
        lastLandscape = landscape;
        if (landscape)
        {
            // The landscape branch acts only when a HelpBox1(Clone) sibling exists; unlike the
            // portrait branch, it also skips the rotation reset when the box is missing.
            if (transform.parent.Find("HelpBox1(Clone)") != null)
            {

                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = LandScapePosition;

                // Requires a BlackBgHelp(Clone) sibling with a handParent1 child whenever the help
                // box exists, because Find returns null for a missing path. A hand that is
                // inactive during the switch is not moved.
                if (shiftHand && transform.parent.Find("BlackBgHelp(Clone)/handParent1").gameObject.activeSelf)
                {
                    Vector3 pos = transform.parent.Find("BlackBgHelp(Clone)/handParent1").localPosition;
                    transform.parent.Find("BlackBgHelp(Clone)/handParent1").localPosition = new Vector3(pos.x, pos.y + yPosForHand, pos.z);
                }
            }

        }
        else
        {
            // Every orientation that is not LandscapeLeft or LandscapeRight ends here, and the
            // rotation is reset whether or not the help box exists.
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            if (transform.parent.Find("HelpBox1(Clone)") != null)
            {
                transform.parent.Find("HelpBox1(Clone)").GetComponent<RectTransform>().anchoredPosition = PortraitPosition;

                if (shiftHand && transform.parent.Find("BlackBgHelp(Clone)/handParent1").gameObject.activeSelf)
                {
                    Vector3 pos = transform.parent.Find("BlackBgHelp(Clone)/handParent1").localPosition;
                    transform.parent.Find("BlackBgHelp(Clone)/handParent1").localPosition = new Vector3(pos.x, pos.y - yPosForHand, pos.z);
                }
            }
        }
    }
    private void OnDisable()
    {
        if (hand != null)
        {
            hand.gameObject.SetActive(false);
            
        }
        // The string overload stops only coroutines started under that same name string.
        StopCoroutine("HandAnim");

        // Matches the subscription made in OnEnable.
        OrientationDetector.OnOrientationChanged
        -= HandleOnOrientationChanged;

    }
    void Start()
    {
        // Overwrites the prefab's anchored offset and scale once, on the first frame the component
        // runs.
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(30, 0, 0);
        transform.GetComponent<RectTransform>().localScale = new Vector3(113.6f, 113.6f, 113.6f);
    }
    #region BlackBg Dark
    /// <summary>
    /// To fade out the surrounding background excluding the given
    /// </summary>
    /// <param name="blockViewlist">Block list which needs to be given clear view</param>
    public void BlackBgBlock(List<BlockManager> blockViewlist)
    {

        // Excluded levels only turn on the single BlackBg sprite, and only when that child has a
        // SpriteRenderer; per-block overlays and colliders are left untouched.
        if (LevelsToExclude.Contains(UserProfile.CurrentLevel))
        {
            if (transform.Find("BlackBg") != null && transform.Find("BlackBg").GetComponent<SpriteRenderer>() != null)
            {
                transform.Find("BlackBg").GetComponent<SpriteRenderer>().enabled = true;
            }
        }
        else
        {
            // Pebble and None blocks are ignored. Other blocks outside the list lose their
            // collider so they cannot be tapped, while listed blocks get their overlay shown and
            // faded in, and their candy, root and princess raised to order 3.
            foreach (BlockManager BM in GamePlay.instance.totalUsebleBlockList)
            {
                if (BM._BlockType != eBlockType.Pebble && BM._BlockType != eBlockType.None && !blockViewlist.Contains(BM))
                {
                    // UnityEngine.Object converts to bool, so this is a null check; a block
                    // without an overlay child keeps its collider.
                    if (BM._Block.Find("BlackBgBlock(Clone)"))
                    {
                        BM._Block.GetComponent<BoxCollider2D>().enabled = false;
                    }
                }
                else if (BM._BlockType != eBlockType.Pebble && BM._BlockType != eBlockType.None && blockViewlist.Contains(BM))
                {
                    // Listed blocks are expected to carry a BlackBgBlock(Clone) child, since this
                    // lookup is used without a null check.
                    BM._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(true);
                    colorAnim(BM._Block.Find("BlackBgBlock(Clone)").gameObject);
                    if (BM._Candy != null)
                    {
                        // The candy's own order is set directly and not recorded, because
                        // ChangeSortingLayers records only its children. That is why
                        // BlackBgBlockDisable sets it back to a fixed 0 instead of a stored value.
                        BM._Candy.GetComponent<tk2dSprite>().SortingOrder = 3;
                        ChangeSortingLayers(BM._Candy.transform, 3);
                    }
                    if (BM._Block.Find("root") != null)
                    {
                        ChangeSortingLayers(BM._Block.Find("root"), 3);
                    }
                    if (BM._Block.Find("princess") != null)
                    {
                        ChangeSortingLayers(BM._Block.Find("princess"), 3);
                    }

                }
            }
        }
    }
    /// <summary>
    /// To view candy in swamp or jelly
    /// </summary>
    /// <param name="b">Block which needs to be given clear view</param>
    public void ViewCandyBlock(BlockManager b)
    {
        // Same raise as for a listed block in BlackBgBlock, done only when the overlay exists. The
        // block's collider is then disabled, so the candy is shown but cannot be tapped.
        if (b._Block.Find("BlackBgBlock(Clone)"))
        {
            b._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(true);
            colorAnim(b._Block.Find("BlackBgBlock(Clone)").gameObject);
            if (b._Candy != null)
            {
                b._Candy.GetComponent<tk2dSprite>().SortingOrder = 3;
                ChangeSortingLayers(b._Candy.transform, 3);
            }
            if (b._Block.Find("root") != null)
            {
                ChangeSortingLayers(b._Block.Find("root"), 3);
            }
            if (b._Block.Find("princess") != null)
            {
                ChangeSortingLayers(b._Block.Find("princess"), 3);
            }
            b._Block.GetComponent<BoxCollider2D>().enabled = false;
        }
    }
    void colorAnim(GameObject go)
    {
        // Tweens alpha from 0 to 1 over 0.2 seconds and writes pure white on every update, so any
        // tint the overlay had is replaced.
        DOTween.To((float newVal) =>
        {
            go.GetComponent<SpriteRenderer>().color = new Color(1,1,1, newVal);
        }, 0, 1, 0.2f);
    }

    public void ChangeSortingLayers(Transform obj, int LayerToChange)
    {
        // Only a root named exactly "princess" has its own tk2dSprite recorded and raised; for any
        // other root only its descendants change.
        if (obj.name == "princess" && obj.GetComponent<tk2dSprite>() != null)
        {
            ChangedObj.Add(obj, obj.GetComponent<tk2dSprite>().SortingOrder);
            obj.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;
        }
        foreach (Transform go in obj)
        {
            // Each child records only the first matching renderer in the order ParticleSystem,
            // SpriteRenderer, tk2dSprite, TextMesh, SkeletonAnimation. ResetLayerChange tests the
            // same order, so each value goes back to the same kind of renderer.
            if (go.GetComponent<ParticleSystem>() != null)
            {
                ChangedObj.Add(go, go.GetComponent<ParticleSystemRenderer>().sortingOrder);
                go.GetComponent<ParticleSystemRenderer>().sortingOrder = LayerToChange;

            }
            else if (go.GetComponent<SpriteRenderer>() != null)
            {
                ChangedObj.Add(go, go.GetComponent<SpriteRenderer>().sortingOrder);
                go.GetComponent<SpriteRenderer>().sortingOrder = LayerToChange;
            }
            else if (go.GetComponent<tk2dSprite>() != null)
            {
                if (go.name == "Jelly_Inner")
                {
                    ChangedObj.Add(go, go.GetComponent<tk2dSprite>().SortingOrder);
                    go.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;
                }
                else
                {
                    ChangedObj.Add(go, go.GetComponent<tk2dSprite>().SortingOrder);
                    go.GetComponent<tk2dSprite>().SortingOrder = LayerToChange;
                }
            }
            else if (go.GetComponent<TextMesh>() != null)
            {
                // TextMesh and SkeletonAnimation both draw through a MeshRenderer, so that
                // renderer's order is the one stored and changed.
                ChangedObj.Add(go, go.GetComponent<MeshRenderer>().sortingOrder);
                go.GetComponent<MeshRenderer>().sortingOrder = LayerToChange;
            }
            else if(go.GetComponent<Spine.Unity.SkeletonAnimation>()!=null)
            {
                ChangedObj.Add(go, go.GetComponent<MeshRenderer>().sortingOrder);
                go.GetComponent<MeshRenderer>().sortingOrder = LayerToChange;
            }
            // Children that matched no renderer type are still searched, so nested renderers at
            // any depth are raised.
            if (go.childCount > 0)
            {
                ChangeSortingLayers(go, LayerToChange);
            }
        }
    }

    public void ResetLayerChange()
    {
        if (ChangedObj.Count>0)
        {
            foreach (KeyValuePair<Transform,int> de in ChangedObj)
            {
                // A transform destroyed since it was recorded compares equal to null here and is
                // skipped; its stored value is dropped by the Clear below.
                if (de.Key != null)
                {
                    if (de.Key.GetComponent<ParticleSystem>() != null)
                    {
                        de.Key.GetComponent<ParticleSystemRenderer>().sortingOrder = de.Value;

                    }
                    else if (de.Key.GetComponent<SpriteRenderer>() != null)
                    {
                        de.Key.GetComponent<SpriteRenderer>().sortingOrder = de.Value;
                    }
                    else if (de.Key.GetComponent<tk2dSprite>() != null)
                    {
                        de.Key.GetComponent<tk2dSprite>().SortingOrder = de.Value;

                    }
                    else if (de.Key.GetComponent<TextMesh>() != null)
                    {
                        de.Key.GetComponent<MeshRenderer>().sortingOrder = de.Value;
                    }
                    else if (de.Key.GetComponent<Spine.Unity.SkeletonAnimation>() != null)
                    {
                        de.Key.GetComponent<MeshRenderer>().sortingOrder = de.Value;
                    }
                }
            }
            ChangedObj.Clear();
        }
    }
    public void BlackBgBlockDisable()
    {
        // Handles only blocks that have an overlay child, which are the ones BlackBgBlock or
        // ViewCandyBlock could have changed.
        foreach (BlockManager BM in GamePlay.instance.totalUsebleBlockList)
        {
            if (BM._BlockType != eBlockType.Pebble && BM._BlockType != eBlockType.None && BM._Block.Find("BlackBgBlock(Clone)"))
            {
                BM._Block.Find("BlackBgBlock(Clone)").gameObject.SetActive(false);
                if (BM._Candy != null)
                {
                    BM._Candy.GetComponent<tk2dSprite>().SortingOrder = 0;
                }
                // The first matching block restores every recorded order and empties the map;
                // later iterations find it empty and do nothing.
                ResetLayerChange();
                // Turns back on the colliders disabled by BlackBgBlock and ViewCandyBlock.
                BM._Block.GetComponent<BoxCollider2D>().enabled = true;

            }
        }
    }
    #endregion
    #region CandyHighlight
    /// <summary>
    /// Highlighted the swappable candy
    /// </summary>
    /// <param name="candy1">first candy</param>
    /// <param name="candy2">second candy</param>
    /// <returns></returns>
    public IEnumerator candyHighlight(GameObject candy1, GameObject candy2)
    {
        // After 0.1 seconds each candy shrinks to 0.8 over 0.5 seconds and grows back, looping
        // forever as a yoyo (one cycle per second) until stopCandyHighlight kills the tweens.
        yield return new WaitForSeconds(0.1f);
        candy1.transform.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        candy2.transform.DOScale(Vector3.one * 0.8f, 0.5f).SetLoops(-1, LoopType.Yoyo);

    }
    public void stopCandyHighlight(GameObject candy1, GameObject candy2)
    {
        if (candy1 != null)
        {
            // DOKill removes every tween on the transform, including a pulse started by HandAnim,
            // and the scale is then forced back to one.
            candy1.transform.DOKill();
            candy1.transform.localScale = Vector3.one;
        }
        if (candy2 != null)
        {
            candy2.transform.DOKill();
            candy2.transform.localScale = Vector3.one;
        }
    }
    #endregion
    #region HelpHand
    /// <summary>
    /// To show the clicking hand over the given candy
    /// </summary>
    /// <param name="blockViewlist"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator StartHandAnimation(List<BlockManager> blockViewlist,int index,int layer = 3)
    {
        // After 0.25 seconds the hand is placed just right of and above the candy at index: a
        // candy at (2, -1) puts it at (2.05, -0.75, 0). Nothing is shown when that candy is null.
        // The default layer 3 matches the order given to raised blocks.
        yield return new WaitForSeconds(0.25f);
        if (blockViewlist[index]._Candy != null)
        {
            transform.Find("handParent1").position = new Vector3(blockViewlist[index]._Candy.transform.position.x + 0.05f, blockViewlist[index]._Candy.transform.position.y + 0.25f, 0);
            transform.Find("handParent1").gameObject.SetActive(true);
            transform.Find("handParent1").GetComponent<Animator>().SetBool("HandClick", true);
            transform.Find("handParent1/handImage").GetComponent<SpriteRenderer>().sortingOrder = layer;
        }
    }
    /// <summary>
    /// To stop the clicking hand
    /// </summary>
    public void StopHandAnimation()
    {
        // Clearing HandClick before deactivating leaves the Animator in its idle state for the
        // next activation.
        transform.Find("handParent1").GetComponent<Animator>().SetBool("HandClick", false);
        transform.Find("handParent1").gameObject.SetActive(false);
    }
    /// <summary>
    /// To show animation to find combination
    /// </summary>
    /// <param name="blockViewlist"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    public IEnumerator HandAnim(List<BlockManager> blockViewlist, int index)
    {
        // Showing hand gameObject with particle effect
        if (hand != null && blockViewlist.Count > 0 && blockViewlist[0]._Candy !=null)
        {
            // The guard checks the first candy but places the hand on the candy at index, so both
            // must exist.
            hand.gameObject.SetActive(true);
            hand.transform.position = new Vector3(blockViewlist[index]._Candy.transform.position.x, blockViewlist[index]._Candy.transform.position.y, 0);
            hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
            hand.transform.Find("handImage").gameObject.FadeInAlpha(0.2f, 1f);
        }
        float delayTime = 0.25f;
        yield return new WaitForSeconds(delayTime);
        // Hand down anim
        if (hand != null)
        {
            // Trail emission 40 and stars 5 while the hand is pressed down.
            setEmissionCount(40);
            yield return new WaitForSeconds(delayTime);

            // hand up anim
            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
                // Started by name, so the click sprites play in parallel with the candy pulses
                // below.
                StartCoroutine("HandClickAnim");
            }

            // Starts at 1, so the first candy in the list is never pulsed here, whatever index is.
            for (int i = 1; i < blockViewlist.Count; i++)
            {
                yield return new WaitForSeconds(delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    // Grows to 1.2 over 0.25 seconds, then a second tween delayed by 0.25 seconds
                    // shrinks it back to one. Each pulse takes 0.5 seconds and starts 0.25 seconds
                    // after the previous one.
                    blockViewlist[i]._Candy.transform.DOScale(Vector3.one * 1.2f, delayTime);
                    blockViewlist[i]._Candy.transform.DOScale(Vector3.one, delayTime).SetDelay(delayTime);
                }
            }
            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;

            }
            yield return new WaitForSeconds(0.35f);

            yield return new WaitForSeconds(0.5f);
            
            // When MatchIndicator holds a hint object, clearing hand stops the restart below, and
            // the hint object is destroyed.
            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                hand = null;
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            yield return new WaitForSeconds(1f);
            // Restarts as a new coroutine after a pause of about 1.85 seconds after the pulses.
            // Deactivating the GameObject also ends the loop.
            if (hand != null&&blockViewlist!=null&&gameObject.activeSelf)
            {
                StartCoroutine((HandAnim(blockViewlist, index)));
            }
        }
    }
    public IEnumerator HandClickAnim()
    {

        // hand is read before any null check, so it must be set when this starts. The sprite is up
        // for 0.05 seconds and down for 0.15 seconds, then back up.
        hand.transform.Find("handImage").gameObject.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
        hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
        yield return new WaitForSeconds(0.05f);
        hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
        yield return new WaitForSeconds(0.15f);
        hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;

        if (hand != null)
        {
            // Fades the hand out over 0.3 seconds and stops both trail emitters.
            hand.transform.Find("handImage").gameObject.FadeOutAlpha(0.3f, 0);
            setEmissionCount(0);
        }
    }
    /// <summary>
    /// To Showing hand anim for single item
    /// </summary>
    /// <param name="blockViewlist">Vector3 posotion</param>
    /// <returns></returns>
    public IEnumerator HandAnim(Vector3 blockViewlist)
    {
        // Showing hand gameObject with particle effect
       
            hand.transform.position = new Vector3(blockViewlist.x, blockViewlist.y, hand.transform.position.z);
            // World x and y come from the target while z stays the hand's own; the local z is then
            // zeroed so the hand sits on its parent's plane.
            hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
            // The fade starts before the hand is activated at 450, and hand is not null-checked
            // until after the first wait. One full cycle is 0.3 + 0.3 + 0.3 + 0.5 + 2 = 3.4
            // seconds before the restart.
            hand.transform.Find("handImage").gameObject.FadeInAlpha(0.3f, 1f);
            setEmissionCount(40);
            yield return new WaitForSeconds(0.3f);
            if (hand != null)
            {
                hand.gameObject.SetActive(true);
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
                yield return new WaitForSeconds(0.3f);
                // Hand down anim
                if (hand != null)
                {
                   // Glides to the full target position, including its z, over 0.3 seconds.
                   hand.transform.DOMove(new Vector3(blockViewlist.x, blockViewlist.y, blockViewlist.z), 0.3f);
                }
                yield return new WaitForSeconds(0.3f);

                if (hand != null)
                {
                    hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
                    setEmissionCount(0);
                }

                yield return new WaitForSeconds(0.5f);
                if (hand != null)
                {
                    hand.transform.Find("handImage").gameObject.FadeOutAlpha(0.3f, 0);
                    setEmissionCount(0);
                }
                yield return new WaitForSeconds(2f);
                if (hand != null)
                {
                    // Repeats for as long as hand stays set; nothing in this overload ends the
                    // loop by itself.
                    StartCoroutine((HandAnim(blockViewlist)));
                } 
            }
    }
    /// <summary>
    /// To Showing hand anim for single item for candy display
    /// </summary>
    /// <returns></returns>
    public IEnumerator HandAnim(List<BlockManager> blockViewlist,BlockManager BM)
    {
        // Showing hand gameObject with particle effect
        if (hand != null && blockViewlist.Count > 0 && blockViewlist[0]._Candy != null)
        {
            hand.gameObject.SetActive(true);
            // The hand always starts on the first candy in the list.
            hand.transform.position = new Vector3(blockViewlist[0]._Candy.transform.position.x, blockViewlist[0]._Candy.transform.position.y, 0);
            hand.transform.localPosition = new Vector3(hand.transform.localPosition.x, hand.transform.localPosition.y, 0);
            hand.transform.Find("handImage").gameObject.FadeInAlpha(0.2f, 1f);
        }
        float delayTime =  0.25f;
        yield return new WaitForSeconds(delayTime);
        // Hand down anim
        if (hand != null)
        {
            if (blockViewlist.Count == 1)
            {
                // The pressed sprite is shown at this point only when the list holds a single
                // candy.
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            }
            setEmissionCount(40);
            yield return new WaitForSeconds(0.3f);
            if ((blockViewlist != null) && (hand != null))
            {
                // Glides from the first candy to BM's block over 0.3 seconds, then lifts with the
                // trail off.
                hand.transform.DOMove(new Vector3(BM._Block.position.x, BM._Block.position.y, BM._Block.position.z), 0.3f);
            }
            yield return new WaitForSeconds(0.3f);
            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
                setEmissionCount(0);
            }
            yield return new WaitForSeconds(0.5f);
            // hand is used here without the null check the steps around it have.
            hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handDownSprite;
            setEmissionCount(40);
            yield return new WaitForSeconds(delayTime);
            // Move hand anim
            for (int i = 1; i < blockViewlist.Count; i++)
            {
                // For each later candy the hand glides there in 0.25 seconds, then the candy
                // pulses; with three candies the hand visits candy 1 and then candy 2.
                if (blockViewlist[i]._Candy != null && hand != null)
                {
                    hand.transform.DOMove(new Vector3(blockViewlist[i]._Candy.transform.position.x, blockViewlist[i]._Candy.transform.position.y, blockViewlist[i]._Candy.transform.position.z), delayTime);
                }
                yield return new WaitForSeconds(delayTime);
                if (blockViewlist[i]._Candy != null)
                {
                    blockViewlist[i]._Candy.transform.DOScale(Vector3.one * 1.2f, delayTime);
                    blockViewlist[i]._Candy.transform.DOScale(Vector3.one, delayTime).SetDelay(delayTime);
                }
            }

            if (hand != null)
            {
                hand.transform.Find("handImage").GetComponent<SpriteRenderer>().sprite = handUpSprite;
            }
            yield return new WaitForSeconds(0.35f);
            if (hand != null)
            {
                hand.transform.Find("handImage").gameObject.FadeOutAlpha(0.3f, 0);
                setEmissionCount(0);
            }
            yield return new WaitForSeconds(0.5f);
            // As in the other list overload, a pending match-hint object clears hand and ends the
            // loop after this pass.
            if (MatchIndicator.instance != null && MatchIndicator.instance.BlackBgHelpMatchHint != null)
            {
                hand = null;
                Destroy(MatchIndicator.instance.BlackBgHelpMatchHint);
            }
            yield return new WaitForSeconds(2f);
            if (hand != null)
            {
               // One full cycle takes 0.25 + 0.3 + 0.3 + 0.5 + 0.25 + 0.25 per later candy + 0.35
               // + 0.5 + 2 seconds.
               StartCoroutine((HandAnim(blockViewlist,BM)));
            }
            
        }
    }
    void setEmissionCount(int emissionRate = 0)
    {
        ParticleSystem.EmissionModule em;
        em = new ParticleSystem.EmissionModule();
        // EmissionModule is a struct that acts as a handle to the system, so setting rate on this
        // copy changes the live emitter; the new() value above is overwritten at once.
        em = hand.transform.Find("handImage/trail").GetComponent<ParticleSystem>().emission;
        em.rate = emissionRate;

        ParticleSystem.EmissionModule em1;
        em1 = new ParticleSystem.EmissionModule();
        em1 = hand.transform.Find("handImage/trail/stars").GetComponent<ParticleSystem>().emission;
        // Stars emit 5 for any nonzero rate and 0 otherwise: a call with 40 gives trail 40 and
        // stars 5. Both lookups require handImage/trail and handImage/trail/stars under hand.
        em1.rate = emissionRate==0?0:5;
    }
    #endregion
}
