/*
 * Draws two immediate-mode editor panels of the partial GameEditor class: a grid of stick rows,
 * and a diamond window where per-color lists are edited as text fields and stored as '@'-joined
 * strings. diamondWindow runs on every GUI pass. On the first pass while isFirst is false, it
 * splits the saved strings topCounter[54..60] and colorDiamondCount into per-entry arrays. It then
 * draws count fields whose digit decides how many entry fields appear, and CountField keeps those
 * counts to one digit so int.Parse can read them. Pressing Menu joins the arrays back into the
 * strings, clears isFirst so the next pass reloads them, and switches the editor to the block
 * screen.
 */
using System;
using System.Xml.XPath;
using UnityEngine;

public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Draws 50 stick rows with row i at y = i*20. Each GUI field returns its edited text, which is
    /// written back into the same array slot so the edit is still there on the next GUI pass. The
    /// maxLength argument caps row and column ids at two characters.
    /// </summary>
    private void stickLines()
    {
        for (int i = 0; i < 50; i++)
        {
            GUI.Label(new Rect(0, i * 20, 100, 20), "Block1 :   RowId ");
            stickBlock1RowId[i] = GUI.TextField(new Rect(100, i * 20, 20, 20), stickBlock1RowId[i], 2);
            GUI.Label(new Rect(130, i * 20, 100, 20), "ColId ");
            stickBlock1ColId[i] = GUI.TextField(new Rect(165, i * 20, 20, 20), stickBlock1ColId[i], 2);
            GUI.Label(new Rect(200, i * 20, 100, 20), "Block2 :   RowId ");
            stickBlock2RowId[i] = GUI.TextField(new Rect(300, i * 20, 20, 20), stickBlock2RowId[i], 2);
            GUI.Label(new Rect(330, i * 20, 100, 20), "ColId ");
            stickBlock2ColId[i] = GUI.TextField(new Rect(365, i * 20, 20, 20), stickBlock2ColId[i], 2);
            // The toggle's result is stored before it is tested, so the Count field appears on the
            // same pass the box is ticked. Unticking hides the field but leaves stickBreakCount[i]
            // as it was.
            bool breakable = GUI.Toggle(new Rect(390, i * 20, 100, 20), isStickBreakable[i], "Breakable");
            isStickBreakable[i] = breakable;
            if (breakable)
            {
                GUI.Label(new Rect(480, i * 20, 100, 20), "Count ");
                stickBreakCount[i] = GUI.TextField(new Rect(520, i * 20, 20, 20), stickBreakCount[i], 2);
            }
        }
    }

    /// <summary>
    /// A one-character count field: a typed character is kept only when it is a digit, so the
    /// count parses.
    /// </summary>
    string CountField(Rect position, string count)
    {
        // A maxLength of 1 limits the field to a single character, so the only counts that can be
        // parsed are 0 to 9.
        string typed = GUI.TextField(position, count, 1);
        // A non-digit is dropped by returning the previous text. From an empty field, typing x
        // returns the empty previous value and typing 4 returns "4". An emptied field returns
        // empty, which callers treat as no count.
        return typed == string.Empty || (typed[0] >= '0' && typed[0] <= '9') ? typed : count;
    }

    /// <summary>
    /// Window callback for the diamond panel, run on every GUI pass; windowID is not read. Content
    /// goes in a 480 by 325 scroll view over an 800-wide area, so the rows of entry fields, 80 px
    /// apart, can scroll sideways.
    /// </summary>
    private void diamondWindow(int windowID)
    {
        scrollPosition = GUI.BeginScrollView(new Rect(0, 0, 480, 325), scrollPosition, new Rect(0, 0, 800, 0));
        // onBoard is a local set to true at the start of every call, so the toggle below only
        // changes it for the current pass.
        bool onBoard = true;
        // This block runs once per reload. Both branches of the following block set isFirst to
        // true, and only the Menu handler here sets it back to false.
        if (!isFirst)
        {
            // Indices 54 to 60 each pair one topCount, one topCounter, one topInterval and one
            // value array. A saved string is split on '@', so "2-5-7@3-4" fills entries 0 and 1
            // with "2-5-7" and "3-4". A count that is empty or "0" skips the split and leaves the
            // array untouched.
            if (topCount[54] != string.Empty && topCount[54] != "0")
            {
                // s is a shared field reused by all seven splits and replaced whole each time, so
                // no part of an earlier split carries over.
                s = null;
                s = topCounter[54].Split('@');
                for (int i = 0; i < s.Length; i++)
                {
                    OnTopBlueDiamond_value[i] = s[i];
                }
            }

            if (topCount[55] != string.Empty && topCount[55] != "0")
            {
                s = null;
                s = topCounter[55].Split('@');
                for (int j = 0; j < s.Length; j++)
                {
                    OnTopOrangeDiamond_value[j] = s[j];
                }
            }

            if (topCount[56] != string.Empty && topCount[56] != "0")
            {
                s = null;
                s = topCounter[56].Split('@');
                for (int k = 0; k < s.Length; k++)
                {
                    OnTopPurpleDiamond_value[k] = s[k];
                }
            }

            if (topCount[57] != string.Empty && topCount[57] != "0")
            {
                s = null;
                s = topCounter[57].Split('@');
                for (int l = 0; l < s.Length; l++)
                {
                    OnTopYellowDiamond_value[l] = s[l];
                }
            }

            if (topCount[58] != string.Empty && topCount[58] != "0")
            {
                s = null;
                s = topCounter[58].Split('@');
                for (int m = 0; m < s.Length; m++)
                {
                    OnTopGreenDiamond_value[m] = s[m];
                }
            }

            if (topCount[59] != string.Empty && topCount[59] != "0")
            {
                s = null;
                s = topCounter[59].Split('@');
                for (int n = 0; n < s.Length; n++)
                {
                    OnTopRedDiamond_value[n] = s[n];
                }
            }

            if (topCount[60] != string.Empty && topCount[60] != "0")
            {
                s = null;
                s = topCounter[60].Split('@');
                for (int i = 0; i < s.Length; i++)
                {
                    OnTopPinkDiamond_value[i] = s[i];
                }
            }
        }

        // Restores the on-board list: the count becomes the number of '@'-separated parts. For
        // example, "1,2@4@6,7" gives count "3" and entries 0 to 2, and slots 3 to 13 are blanked
        // so stale entries do not reappear.
        if (!isFirst && colorDiamondCount != string.Empty)
        {
            isFirst = true;
            OnBoardDiamond_subValue = colorDiamondCount.Split('@');
            OnBoardDiamond_count = string.Empty + OnBoardDiamond_subValue.Length;
            // int.Parse reads OnBoardDiamond_count, which was just built from an integer, on every
            // iteration of this loop.
            for (int i = 0; i < int.Parse(OnBoardDiamond_count); i++)
            {
                OnBoardDiamond_value[i] = OnBoardDiamond_subValue[i] + string.Empty;
            }

            for (int i = int.Parse(OnBoardDiamond_count); i < 14; i++)
            {
                OnBoardDiamond_value[i] = string.Empty;
            }
        }
        else if (!isFirst)
        {
            // With nothing saved, the on-board count starts at "0", which draws no entry fields.
            isFirst = true;
            OnBoardDiamond_count = "0";
        }

        // The top section is drawn only while fromTop is set. fromTop is a field, so unlike
        // onBoard its state persists across passes.
        fromTop = GUI.Toggle(new Rect(0, 5, 170, 20), fromTop, "OnTopIcebag (ie. 2-5-7)");
        if (fromTop)
        {
            // Seven color icons head the count rows at y 25 to 175. The same seven icons are drawn
            // again beside the interval and entry-column fields in two rows at y 210 and 230. Each
            // texture is loaded by path with Resources.Load on every pass.
            GUI.DrawTexture(new Rect(0, 25, 20, 20),
                Resources.Load("ImagesForCreator/Candy_1_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 50, 20, 20),
                Resources.Load("ImagesForCreator/Candy_2_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 75, 20, 20),
                Resources.Load("ImagesForCreator/Candy_3_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 100, 20, 20),
                Resources.Load("ImagesForCreator/Candy_4_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 125, 20, 20),
                Resources.Load("ImagesForCreator/Candy_5_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 150, 20, 20),
                Resources.Load("ImagesForCreator/Candy_6_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 175, 20, 20),
                Resources.Load("ImagesForCreator/Candy_7_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 210, 20, 20),
                Resources.Load("ImagesForCreator/Candy_1_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(120, 210, 20, 20),
                Resources.Load("ImagesForCreator/Candy_2_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(240, 210, 20, 20),
                Resources.Load("ImagesForCreator/Candy_3_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(360, 210, 20, 20),
                Resources.Load("ImagesForCreator/Candy_4_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(0, 230, 20, 20),
                Resources.Load("ImagesForCreator/Candy_5_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(120, 230, 20, 20),
                Resources.Load("ImagesForCreator/Candy_6_Diamond", typeof(Texture2D)) as Texture2D);
            GUI.DrawTexture(new Rect(240, 230, 20, 20),
                Resources.Load("ImagesForCreator/Candy_7_Diamond", typeof(Texture2D)) as Texture2D);
            // Each of the seven top rows follows this pattern: the count field, then that many 75
            // px entry fields at x = 50 + 80*i. A count of 3 draws fields at x 50, 130 and 210,
            // with at most 50 characters each.
            topCount[54] = CountField(new Rect(20, 25, 25, 20), topCount[54]);
            if (topCount[54] != string.Empty)
            {
                // int.Parse reads the count field again on every frame. The field keeps a typed
                // character only when it is a digit, so it gives a count.
                for (int i = 0; i < int.Parse(topCount[54]); i++)
                {
                    OnTopBlueDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 25, 75, 20),
                        OnTopBlueDiamond_value[i], 50);
                }

                // Slots from the count up to 14 are blanked on every pass. After lowering a count
                // from 5 to 2, entries 2 to 4 are empty, so raising the count again shows blank
                // fields rather than the old text.
                for (int i = int.Parse(topCount[54]); i < 14; i++)
                {
                    OnTopBlueDiamond_value[i] = string.Empty;
                }
            }

            // Orange row, index 55, at y 50; same pattern as the blue row.
            topCount[55] = CountField(new Rect(20, 50, 25, 20), topCount[55]);
            if (topCount[55] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[55]); i++)
                {
                    OnTopOrangeDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 50, 75, 20),
                        OnTopOrangeDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[55]); i < 14; i++)
                {
                    OnTopOrangeDiamond_value[i] = string.Empty;
                }
            }

            topCount[56] = CountField(new Rect(20, 75, 25, 20), topCount[56]);
            if (topCount[56] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[56]); i++)
                {
                    OnTopPurpleDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 75, 75, 20),
                        OnTopPurpleDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[56]); i < 14; i++)
                {
                    OnTopPurpleDiamond_value[i] = string.Empty;
                }
            }

            topCount[57] = CountField(new Rect(20, 100, 25, 20), topCount[57]);
            if (topCount[57] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[57]); i++)
                {
                    OnTopYellowDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 100, 75, 20),
                        OnTopYellowDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[57]); i < 14; i++)
                {
                    OnTopYellowDiamond_value[i] = string.Empty;
                }
            }

            topCount[58] = CountField(new Rect(20, 125, 25, 20), topCount[58]);
            if (topCount[58] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[58]); i++)
                {
                    OnTopGreenDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 125, 75, 20),
                        OnTopGreenDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[58]); i < 14; i++)
                {
                    OnTopGreenDiamond_value[i] = string.Empty;
                }
            }

            // Red row, index 59, at y 150; same pattern.
            topCount[59] = CountField(new Rect(20, 150, 25, 20), topCount[59]);
            if (topCount[59] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[59]); i++)
                {
                    OnTopRedDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 150, 75, 20),
                        OnTopRedDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[59]); i < 14; i++)
                {
                    OnTopRedDiamond_value[i] = string.Empty;
                }
            }

            topCount[60] = CountField(new Rect(20, 175, 25, 20), topCount[60]);
            if (topCount[60] != string.Empty)
            {
                for (int i = 0; i < int.Parse(topCount[60]); i++)
                {
                    OnTopPinkDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 175, 75, 20),
                        OnTopPinkDiamond_value[i], 50);
                }

                for (int i = int.Parse(topCount[60]); i < 14; i++)
                {
                    OnTopPinkDiamond_value[i] = string.Empty;
                }
            }

            // The interval fields take up to two characters and the entry-column fields up to 50.
            // Both are stored exactly as typed, with no digit check like CountField's.
            GUI.Label(new Rect(20, 192, 200, 20), "Interval - EntryColumn (ie. 2,5,7)");
            topInterval[54] = GUI.TextField(new Rect(20, 210, 25, 20), topInterval[54], 2);
            topInterval[55] = GUI.TextField(new Rect(140, 210, 25, 20), topInterval[55], 2);
            topInterval[56] = GUI.TextField(new Rect(260, 210, 25, 20), topInterval[56], 2);
            topInterval[57] = GUI.TextField(new Rect(380, 210, 25, 20), topInterval[57], 2);
            topInterval[58] = GUI.TextField(new Rect(20, 230, 25, 20), topInterval[58], 2);
            topInterval[59] = GUI.TextField(new Rect(140, 230, 25, 20), topInterval[59], 2);
            topInterval[60] = GUI.TextField(new Rect(260, 230, 25, 20), topInterval[60], 2);
            // Each entry-column field sits just right of its color's interval field, 30 px further
            // along the same row.
            blueDiamondEntryCol = GUI.TextField(new Rect(50, 210, 65, 20), blueDiamondEntryCol, 50);
            orangeDiamondEntryCol = GUI.TextField(new Rect(170, 210, 65, 20), orangeDiamondEntryCol, 50);
            purpleDiamondEntryCol = GUI.TextField(new Rect(290, 210, 65, 20), purpleDiamondEntryCol, 50);
            yellowDiamondEntryCol = GUI.TextField(new Rect(410, 210, 65, 20), yellowDiamondEntryCol, 50);
            greenDiamondEntryCol = GUI.TextField(new Rect(50, 230, 65, 20), greenDiamondEntryCol, 50);
            redDiamondEntryCol = GUI.TextField(new Rect(170, 230, 65, 20), redDiamondEntryCol, 50);
            pinkDiamondEntryCol = GUI.TextField(new Rect(290, 230, 65, 20), pinkDiamondEntryCol, 50);
        }

        // Unlike the seven top rows, the on-board list has one count, one set of entries and one
        // exit-column string.
        onBoard = GUI.Toggle(new Rect(0, 250, 170, 20), onBoard, "OnBoardIcebag (ie. 2,5,7)");
        if (onBoard)
        {
            // Same count-and-entries pattern as the top rows, with entry fields on y 270 starting
            // at x 50.
            OnBoardDiamond_count = CountField(new Rect(10, 270, 25, 20), OnBoardDiamond_count);
            if (OnBoardDiamond_count != string.Empty)
            {
                for (int i = 0; i < int.Parse(OnBoardDiamond_count); i++)
                {
                    OnBoardDiamond_value[i] = GUI.TextField(new Rect(50 + 80 * i, 270, 75, 20),
                        OnBoardDiamond_value[i], 50);
                }

                // Blanking the slots past the count keeps the Menu join below from ever seeing
                // entries beyond the current count.
                for (int i = int.Parse(OnBoardDiamond_count); i < 14; i++)
                {
                    OnBoardDiamond_value[i] = string.Empty;
                }
            }

            GUI.Label(new Rect(10, 290, 150, 20), "ExitColumn (ie. 2,5,7)");
            // diamondExitCol is kept as typed, up to 50 characters.
            diamondExitCol = GUI.TextField(new Rect(140, 290, 60, 20), diamondExitCol, 50);
        }

        // The Menu button is drawn after EndScrollView, so it sits at fixed window coordinates and
        // does not scroll with the fields.
        GUI.EndScrollView();
        if (GUI.Button(new Rect(400, 290, 80, 20), "Menu"))
        {
            // Joins the on-board entries with '@' between them and none at the end. Count 3 with
            // entries a, b and c gives "a@b@c". An empty or "0" count gives an empty string, which
            // the first-pass branch reads as nothing saved.
            colorDiamondCount = string.Empty;
            if (OnBoardDiamond_count != string.Empty)
            {
                for (int i = 0; i < int.Parse(OnBoardDiamond_count); i++)
                {
                    if (i == int.Parse(OnBoardDiamond_count) - 1)
                    {
                        colorDiamondCount += OnBoardDiamond_value[i];
                    }
                    else
                    {
                        colorDiamondCount = colorDiamondCount + OnBoardDiamond_value[i] + "@";
                    }
                }
            }

            // All seven top strings are cleared before rebuilding, so a row whose count field is
            // empty saves an empty string.
            topCounter[54] = string.Empty;
            topCounter[55] = string.Empty;
            topCounter[56] = string.Empty;
            topCounter[57] = string.Empty;
            topCounter[58] = string.Empty;
            topCounter[59] = string.Empty;
            topCounter[60] = string.Empty;
            if (topCount[54] != string.Empty)
            {
                // top[54] is set whenever the count field is non-empty, even for "0", in which
                // case topCounter[54] stays empty. This handler does not clear it when the count
                // is empty.
                top[54] = true;
                for (int i = 0; i < int.Parse(topCount[54]); i++)
                {
                    // The last entry is appended without '@', matching the split done when the
                    // arrays are reloaded.
                    if (i == int.Parse(topCount[54]) - 1)
                    {
                        topCounter[54] += OnTopBlueDiamond_value[i];
                    }
                    else
                    {
                        topCounter[54] = topCounter[54] + OnTopBlueDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[55] != string.Empty)
            {
                top[55] = true;
                for (int i = 0; i < int.Parse(topCount[55]); i++)
                {
                    if (i == int.Parse(topCount[55]) - 1)
                    {
                        topCounter[55] += OnTopOrangeDiamond_value[i];
                    }
                    else
                    {
                        topCounter[55] = topCounter[55] + OnTopOrangeDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[56] != string.Empty)
            {
                top[56] = true;
                for (int i = 0; i < int.Parse(topCount[56]); i++)
                {
                    if (i == int.Parse(topCount[56]) - 1)
                    {
                        topCounter[56] += OnTopPurpleDiamond_value[i];
                    }
                    else
                    {
                        topCounter[56] = topCounter[56] + OnTopPurpleDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[57] != string.Empty)
            {
                top[57] = true;
                for (int i = 0; i < int.Parse(topCount[57]); i++)
                {
                    if (i == int.Parse(topCount[57]) - 1)
                    {
                        topCounter[57] += OnTopYellowDiamond_value[i];
                    }
                    else
                    {
                        topCounter[57] = topCounter[57] + OnTopYellowDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[58] != string.Empty)
            {
                top[58] = true;
                for (int i = 0; i < int.Parse(topCount[58]); i++)
                {
                    if (i == int.Parse(topCount[58]) - 1)
                    {
                        topCounter[58] += OnTopGreenDiamond_value[i];
                    }
                    else
                    {
                        topCounter[58] = topCounter[58] + OnTopGreenDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[59] != string.Empty)
            {
                top[59] = true;
                for (int i = 0; i < int.Parse(topCount[59]); i++)
                {
                    if (i == int.Parse(topCount[59]) - 1)
                    {
                        topCounter[59] += OnTopRedDiamond_value[i];
                    }
                    else
                    {
                        topCounter[59] = topCounter[59] + OnTopRedDiamond_value[i] + "@";
                    }
                }
            }

            if (topCount[60] != string.Empty)
            {
                top[60] = true;
                for (int i = 0; i < int.Parse(topCount[60]); i++)
                {
                    if (i == int.Parse(topCount[60]) - 1)
                    {
                        topCounter[60] += OnTopPinkDiamond_value[i];
                    }
                    else
                    {
                        topCounter[60] = topCounter[60] + OnTopPinkDiamond_value[i] + "@";
                    }
                }
            }

            // Clearing isFirst makes the next pass of diamondWindow reload the arrays from the
            // strings just built.
            isFirst = false;
            // blockScreen is the only screen flag left set, so the editor returns to the block
            // screen.
            candyScreen = false;
            blockScreen = true;
            moveCandyScreen = false;
            stickScreen = false;
            bugScreen = false;
            diamondScreen = false;
            objectiveScreen = false;
            personScreen = false;
            bigWormScreen = false;
            // The scroll views and containers return to the origin, with candyScroll offset by 10
            // on x. objectRoot and SelectedObjectText are switched to objectRoot1 and
            // SelectedObjectText1.
            blockScroll.transform.localPosition = new Vector3(0f, 0f, 0f);
            candyScroll.transform.localPosition = new Vector3(10f, 0f, 0f);
            BlockContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
            CandyContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
            ExtraContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
            layer = 256;
            objectRoot = objectRoot1;
            SelectedObjectText = SelectedObjectText1;
            idsTxt.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }
}
