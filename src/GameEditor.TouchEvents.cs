/*
 * Turns taps and mouse presses into edits of a level board in the editor scene. Startup clears the
 * shared loading flags and fills the order lists. It then fixes a landscape 3:2 camera, waits one
 * frame on the version coroutine and loads the level. While the component is enabled, every press
 * casts two rays: one against the palette layer to remember the chosen item's tag and sprite, and
 * one against the board layer to apply that choice to the block, candy, goal or stick cell under
 * the pointer. Edits live both in scene objects (tags, sprites, child visibility, labels) and in
 * shared lists: teleport keys, goal paths and six parallel stick lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
    private void Awake()
    {
        // Awake runs before Start, so the static loading state on MainScene is cleared before the
        // level load begins, and static values left from a previous scene do not carry over.
        MainScene.isGameLoaded = false;
        MainScene.dataLoadProgress = 0;
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine, which lets it wait on CheckEditorVersion
    /// before loading the level.
    /// </summary>
    IEnumerator Start()
    {
        // Appends one entry per order, OrdersNo in all, to both Orders (false) and OrdersCount
        // ("0"), so both lists grow by the same amount and their indices match; with OrdersNo of 3
        // on empty lists they become [false, false, false] and ["0", "0", "0"].
        for (int i = 0; i < OrdersNo; i++)
        {
            Orders.Add(false);
            OrdersCount.Add("0");
        }

        // Forces landscape and a camera aspect of 1.5 (width over height, i.e. 3:2);
        // ScreenPointToRay in the press handler works through this camera.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Camera.main.aspect = 1.5f;
        // Makes the first object root and the first selected-item label the active ones;
        // OnTouchDownEvent writes the chosen tag into SelectedObjectText.
        objectRoot = objectRoot1;
        SelectedObjectText = SelectedObjectText1;
        // Looks up an active object named Ids; GameObject.Find returns null when none exists.
        idsTxt = GameObject.Find("Ids");
        // CheckEditorVersion sets isCreatorUpdated to true and yields a single frame, so LoadLevel
        // runs one frame after Start begins.
        yield return StartCoroutine(CheckEditorVersion());
        if (isCreatorUpdated)
        {
            LoadLevel();
        }
    }

    public IEnumerator CheckEditorVersion()
    {
        // The flag is set before the yield, so it is already true when Start resumes.
        isCreatorUpdated = true;
        yield return 0;
    }

    void OnEnable()
    {
        // Handlers are added only while enabled and OnDisable removes the same three, so
        // re-enabling never registers a handler twice and a disabled editor ignores input.
        // Touch-down and mouse-down events share one handler.
        IT_Gesture.onTouchDownE += OnTouchDownEvent;
        IT_Gesture.onMouse1DownE += OnTouchDownEvent;
        IT_Gesture.onDraggingE += OnDraggingEvent;
    }

    void OnDisable()
    {
        IT_Gesture.onTouchDownE -= OnTouchDownEvent;
        IT_Gesture.onMouse1DownE -= OnTouchDownEvent;
        IT_Gesture.onDraggingE -= OnDraggingEvent;
    }

    void OnBack()
    {
        Application.Quit();
    }

    /// <summary>
    /// Handles every press. The first raycast updates the palette selection and the second edits
    /// the board; if neither ray hits within 50 units, nothing changes.
    /// </summary>
    void OnTouchDownEvent(Vector2 pos)
    {
        // The ray from the pressed screen point is kept in the ray field and reused for both casts
        // below.
        ray = Camera.main.ScreenPointToRay(pos);
        // The first cast, on defLayer, picks a palette item: only objects whose name starts with Z
        // count. Its tag becomes the selected tag and the label text, and the sprite id is read
        // from its first child's tk2dSprite, so palette objects need a child with that component.
        if (Physics.Raycast(ray, out hit, 50f, defLayer))
        {
            if (hit.transform.name.StartsWith("Z"))
            {
                selectedObjectTag = hit.transform.tag;
                SelectedObjectText.text = hit.transform.tag;
                selectedObjectSpriteID = hit.transform.GetChild((0)).GetComponent<tk2dSprite>().spriteId;
            }
        }
        // The second cast, on layer, edits the board cell under the same point and overwrites the
        // shared hit field. Because selection runs first, a press that hits both a palette item
        // and a board cell applies the new selection at once. The name prefix decides the kind of
        // cell.
        if (Physics.Raycast(ray, out hit, 50f, layer))
        {
            if (hit.transform.name.StartsWith("Block_"))
            {
                // Block edits need a selection; a sprite id below zero counts as none.
                if (selectedObjectTag != null && selectedObjectSpriteID >= 0)
                {
                    // Tag 7 does not replace the block's sprite. It toggles the Edge child and
                    // keeps a numbered entry in teleportBlocks.
                    if (selectedObjectTag == "7")
                    {
                        if (hit.transform.Find("Edge").GetComponent<Renderer>().enabled)
                        {
                            hit.transform.Find("Edge").GetComponent<Renderer>().enabled = false;
                            // The key is the second and third name segments, so Block_3_5 gives
                            // 3_5. On removal the slot becomes "cleared" instead of being deleted,
                            // so later entries keep their indices and the numbers already shown on
                            // other blocks stay correct.
                            string color = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                            if (teleportBlocks != null && teleportBlocks.Contains(color))
                            {
                                teleportBlocks[teleportBlocks.IndexOf(color)] = "cleared";
                            }
                            hit.transform.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = false;
                            hit.transform.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = string.Empty;
                        }
                        else
                        {
                            hit.transform.Find("Edge").GetComponent<Renderer>().enabled = true;
                            // Adding reuses the first cleared slot, or else appends. Example: with
                            // [3_5, cleared, 4_1], adding 2_2 fills index 1 and shows 2; with no
                            // cleared slot, 2_2 would be appended as the fourth entry and show 4.
                            string color = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                            int index = -1;
                            if (teleportBlocks != null && !teleportBlocks.Contains(color))
                            {
                                for (int i = 0; i < teleportBlocks.Count; i++)
                                {
                                    if (teleportBlocks[i] == "cleared")
                                    {
                                        teleportBlocks[i] = color;
                                        index = i;
                                        break;
                                    }
                                }
                                if (index == -1)
                                    teleportBlocks.Add(color);
                            }
                            hit.transform.Find("Edge/txt_Edge").GetComponent<Renderer>().enabled = true;
                            // When the key was appended, index is still -1, so the label is the
                            // new list length; otherwise it is the reused slot's one-based
                            // position.
                            if (index == -1)
                                hit.transform.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = teleportBlocks.Count + string.Empty;
                            else
                                hit.transform.Find("Edge/txt_Edge").GetComponent<TextMesh>().text = (index + 1) + string.Empty;
                        }
                        // The Edge child gets the selected tag whether it was just shown or
                        // hidden.
                        hit.transform.Find("Edge").tag = selectedObjectTag;
                    }
                    else
                    {
                        // Color is reset to opaque white before the new sprite and tag are
                        // applied, so transparency from an earlier tag 47 edit does not linger;
                        // tag 47 then makes the block fully transparent again.
                        hit.transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                        hit.transform.GetComponent<tk2dSprite>().spriteId = selectedObjectSpriteID;
                        hit.transform.tag = selectedObjectTag;
                        if (selectedObjectTag == "47")
                            hit.transform.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
                    }
                }
            }
            else if (hit.transform.name.StartsWith("Candy_"))
            {
                // Candy edits also need a selection.
                if (selectedObjectTag != null && selectedObjectSpriteID >= 0)
                {
                    // Tag 92 toggles the PowerBlastObjBig child. Turning it off also sets tag 0
                    // and zero alpha, the same result as applying tag 0 below. Turning it on sets
                    // tag 92 but leaves the sprite's color and id unchanged.
                    if (selectedObjectTag == "92")
                    {
                        if (hit.transform.Find("PowerBlastObjBig").gameObject.activeSelf)
                        {
                            hit.transform.Find("PowerBlastObjBig").gameObject.SetActive(false);
                            hit.transform.tag = "0";
                            hit.transform.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
                        }
                        else
                        {
                            hit.transform.tag = selectedObjectTag;
                            hit.transform.Find("PowerBlastObjBig").gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        // Same order as for blocks: opaque white first, then sprite and tag; tag 0
                        // hides the sprite with zero alpha.
                        hit.transform.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                        hit.transform.GetComponent<tk2dSprite>().spriteId = selectedObjectSpriteID;
                        hit.transform.tag = selectedObjectTag;
                        if (selectedObjectTag == "0")
                            hit.transform.GetComponent<tk2dSprite>().color = new Color(0, 0, 0, 0);
                    }
                }
            }
            else if (hit.transform.name.StartsWith("GoalBlock_"))
            {
                // Goal cells build the path chosen by CurrentDisplayBoardGoalPath, which is
                // one-based: path 1 is Goalpath[0]. A window cell is added to the end of that path
                // and labelled with its step number. The Contains check keeps a key from appearing
                // twice in one path.
                if (hit.transform.GetComponent<tk2dSprite>().CurrentSprite.name == "window")
                {
                    if (hit.transform.name.Split('_').Length >= 2)
                    {
                        string color = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                        if (Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null && !Goalpath[CurrentDisplayBoardGoalPath - 1].Contains(color))
                        {
                            // After the add, Count equals the new step's one-based position, so
                            // the third cell added shows 3.
                            Goalpath[CurrentDisplayBoardGoalPath - 1].Add(color);
                            hit.transform.Find("txt_path").GetComponent<TextMesh>().text = Goalpath[CurrentDisplayBoardGoalPath - 1].Count + string.Empty;
                        }
                    }
                    // The sprite switches to Path even when no entry was added, for example when
                    // Goalpath is null or the path number is out of range.
                    hit.transform.GetComponent<tk2dSprite>().SetSprite("Path");
                }
                else if (hit.transform.name.Split('_').Length >= 2)
                {
                    // Any other sprite counts as part of the path and can be undone only from the
                    // end. Example: with path [1_1, 1_2, 2_2], pressing 2_2 turns it back into a
                    // window and leaves [1_1, 1_2]; pressing 1_2 does nothing.
                    string color = hit.transform.name.Split('_')[1] + "_" + hit.transform.name.Split('_')[2];
                    if (Goalpath != null && Goalpath.Count >= CurrentDisplayBoardGoalPath && Goalpath[CurrentDisplayBoardGoalPath - 1] != null && Goalpath[CurrentDisplayBoardGoalPath - 1].Contains(color))
                    {
                        if (color == Goalpath[CurrentDisplayBoardGoalPath - 1][Goalpath[CurrentDisplayBoardGoalPath - 1].Count - 1])
                        {
                            hit.transform.GetComponent<tk2dSprite>().SetSprite("window");
                            // Remove deletes the first match. Keys are never added twice, so that
                            // match is the last element.
                            Goalpath[CurrentDisplayBoardGoalPath - 1].Remove(color);
                            hit.transform.Find("txt_path").GetComponent<TextMesh>().text = string.Empty;
                        }
                    }
                }
            }
            else if (hit.transform.name.StartsWith("StickBlock_"))
            {
                // Stick cells are named StickBlock_row_col; int.Parse throws if either segment is
                // not a whole number.
                int blk1Row = int.Parse(hit.transform.name.Split('_')[1]);
                int blk1Col = int.Parse(hit.transform.name.Split('_')[2]);
                // stickH links (row, col) with (row + 1, col). The modulo check skips rows where
                // row + 1 is a multiple of 9: row 8 gives 9 % 9 = 0 and is skipped, while row 3
                // gives 4 and is handled. So the last row of each nine-row group gets no downward
                // link.
                if (breakH && Mathf.CeilToInt((blk1Row + 1) % 9f) != 0)
                {
                    // Breakable mode toggles. A visible breakable stick is removed; anything else
                    // becomes a breakable stick with breakCountForStick hits.
                    if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                    {
                        #region  existing block
                        // The six stick lists are parallel, one link per index, so each removal
                        // takes the same index from all six. The child is hidden only when a
                        // matching entry is found.
                        for (int i = 0; i < stickBlock1RowId.Count; i++)
                        {
                            if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row + 1 && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col)
                            {
                                //exists !
                                stickBlock1RowId.RemoveAt(i);
                                stickBlock2RowId.RemoveAt(i);
                                stickBlock1ColId.RemoveAt(i);
                                stickBlock2ColId.RemoveAt(i);
                                isStickBreakable.RemoveAt(i);
                                stickBreakCount.RemoveAt(i);
                                hit.transform.Find("stickH").gameObject.SetActive(false);
                                break;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        // A visible plain stick is removed from the lists first, so the same link
                        // is not stored twice when it becomes breakable.
                        if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                        {
                            #region  existing block
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row + 1 && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col)
                                {
                                    //exists !
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickH").gameObject.SetActive(false);
                                    break;
                                }
                            }
                            #endregion
                        }
                        // The link is stored as text in the four id lists, with isStickBreakable
                        // true and the break count as text.
                        stickBlock1RowId.Add(blk1Row + string.Empty);
                        stickBlock2RowId.Add(blk1Row + 1 + string.Empty);
                        stickBlock1ColId.Add(blk1Col + string.Empty);
                        stickBlock2ColId.Add(blk1Col + string.Empty);
                        isStickBreakable.Add(true);
                        stickBreakCount.Add(breakCountForStick + string.Empty);
                        hit.transform.Find("stickH").gameObject.SetActive(true);
                        // Counts 1 to 4 choose a numbered sprite and 5 chooses stickBreakable; any
                        // other count leaves the child's current sprite.
                        if (breakCountForStick == 1)
                        {
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                        }
                        else if (breakCountForStick == 2)
                        {
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                        }
                        else if (breakCountForStick == 3)
                        {
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable3");
                        }
                        else if (breakCountForStick == 4)
                        {
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable4");
                        }
                        else if (breakCountForStick == 5)
                        {
                            hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                        }
                    }
                }
                // Vertical links pair (row, col) with (row, col + 1), and the same modulo rule
                // skips columns where col + 1 is a multiple of 9. The toggle logic matches the
                // horizontal case; only the second column differs.
                if (breakV && Mathf.CeilToInt((blk1Col + 1) % 9f) != 0)
                {
                    if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                    {
                        #region  existing block
                        for (int i = 0; i < stickBlock1RowId.Count; i++)
                        {
                            if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col + 1)
                            {
                                //exists !
                                stickBlock1RowId.RemoveAt(i);
                                stickBlock2RowId.RemoveAt(i);
                                stickBlock1ColId.RemoveAt(i);
                                stickBlock2ColId.RemoveAt(i);
                                isStickBreakable.RemoveAt(i);
                                stickBreakCount.RemoveAt(i);
                                hit.transform.Find("stickV").gameObject.SetActive(false);
                                break;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                        {
                            #region  existing block
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col + 1)
                                {
                                    //exists !
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickV").gameObject.SetActive(false);
                                    break;
                                }
                            }
                            #endregion
                        }
                        // The vertical entry repeats the row and stores col + 1 as the second
                        // column.
                        stickBlock1RowId.Add(blk1Row + string.Empty);
                        stickBlock2RowId.Add(blk1Row + string.Empty);
                        stickBlock1ColId.Add(blk1Col + string.Empty);
                        stickBlock2ColId.Add(blk1Col + 1 + string.Empty);
                        isStickBreakable.Add(true);
                        stickBreakCount.Add(breakCountForStick + string.Empty);
                        hit.transform.Find("stickV").gameObject.SetActive(true);
                        if (breakCountForStick == 1)
                        {
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
                        }
                        else if (breakCountForStick == 2)
                        {
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
                        }
                        else if (breakCountForStick == 3)
                        {
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable3");
                        }
                        else if (breakCountForStick == 4)
                        {
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable4");
                        }
                        else if (breakCountForStick == 5)
                        {
                            hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stickBreakable");
                        }
                    }
                }

                // Non-breakable mode mirrors the breakable one: a visible plain stick is removed;
                // otherwise any visible breakable stick on that side is dropped, then a plain
                // stick is stored. The four mode checks run in this order on one press, so with
                // both breakH and NonbreakH set, the non-breakable step acts on what the breakable
                // step left.
                if (NonbreakH && Mathf.CeilToInt((blk1Row + 1) % 9f) != 0)
                {
                    if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                    {
                        #region  existing block
                        for (int i = 0; i < stickBlock1RowId.Count; i++)
                        {
                            if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row + 1 && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col)
                            {
                                //exists !
                                stickBlock1RowId.RemoveAt(i);
                                stickBlock2RowId.RemoveAt(i);
                                stickBlock1ColId.RemoveAt(i);
                                stickBlock2ColId.RemoveAt(i);
                                isStickBreakable.RemoveAt(i);
                                stickBreakCount.RemoveAt(i);
                                hit.transform.Find("stickH").gameObject.SetActive(false);
                                break;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        if (hit.transform.Find("stickH").gameObject.activeInHierarchy && hit.transform.Find("stickH").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                        {
                            #region  existing block
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row + 1 && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col)
                                {
                                    //exists !
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickH").gameObject.SetActive(false);
                                    break;
                                }
                            }
                            #endregion
                        }
                        // Plain sticks store false and "0", so the entry still lines up across all
                        // six lists.
                        stickBlock1RowId.Add(blk1Row + string.Empty);
                        stickBlock2RowId.Add(blk1Row + 1 + string.Empty);
                        stickBlock1ColId.Add(blk1Col + string.Empty);
                        stickBlock2ColId.Add(blk1Col + string.Empty);
                        isStickBreakable.Add(false);
                        stickBreakCount.Add("0");
                        hit.transform.Find("stickH").gameObject.SetActive(true);
                        hit.transform.Find("stickH").GetComponent<tk2dSprite>().SetSprite("stick");
                    }
                }
                // Vertical plain links follow the same rules, using (row, col + 1) as the second
                // cell.
                if (NonbreakV && Mathf.CeilToInt((blk1Col + 1) % 9f) != 0)
                {
                    if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name == "stick")
                    {
                        #region  existing block
                        for (int i = 0; i < stickBlock1RowId.Count; i++)
                        {
                            if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col + 1)
                            {
                                //exists !
                                stickBlock1RowId.RemoveAt(i);
                                stickBlock2RowId.RemoveAt(i);
                                stickBlock1ColId.RemoveAt(i);
                                stickBlock2ColId.RemoveAt(i);
                                isStickBreakable.RemoveAt(i);
                                stickBreakCount.RemoveAt(i);
                                hit.transform.Find("stickV").gameObject.SetActive(false);
                                break;
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        if (hit.transform.Find("stickV").gameObject.activeInHierarchy && hit.transform.Find("stickV").GetComponent<tk2dSprite>().CurrentSprite.name.Contains("stickBreakable"))
                        {
                            #region  existing block
                            for (int i = 0; i < stickBlock1RowId.Count; i++)
                            {
                                if (int.Parse(stickBlock1RowId[i]) == blk1Row && int.Parse(stickBlock2RowId[i]) == blk1Row && int.Parse(stickBlock1ColId[i]) == blk1Col && int.Parse(stickBlock2ColId[i]) == blk1Col + 1)
                                {
                                    //exists !
                                    stickBlock1RowId.RemoveAt(i);
                                    stickBlock2RowId.RemoveAt(i);
                                    stickBlock1ColId.RemoveAt(i);
                                    stickBlock2ColId.RemoveAt(i);
                                    isStickBreakable.RemoveAt(i);
                                    stickBreakCount.RemoveAt(i);
                                    hit.transform.Find("stickV").gameObject.SetActive(false);
                                    break;
                                }
                            }
                            #endregion
                        }
                        stickBlock1RowId.Add(blk1Row + string.Empty);
                        stickBlock2RowId.Add(blk1Row + string.Empty);
                        stickBlock1ColId.Add(blk1Col + string.Empty);
                        stickBlock2ColId.Add(blk1Col + 1 + string.Empty);
                        isStickBreakable.Add(false);
                        stickBreakCount.Add("0");
                        hit.transform.Find("stickV").gameObject.SetActive(true);
                        hit.transform.Find("stickV").GetComponent<tk2dSprite>().SetSprite("stick");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Registered in OnEnable but empty, so dragging leaves the board unchanged.
    /// </summary>
    void OnDraggingEvent(DragInfo info)
    {
    }
}
