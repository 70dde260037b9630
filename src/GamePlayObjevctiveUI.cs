/*
 * Lays out the objective items for the current orientation and TotalObjectives. In landscape the
 * horizontal layout group is turned off and the active children get fixed anchored positions for
 * one to four objectives. In portrait each active child's grid is set up and the horizontal layout
 * group is turned back on, with side padding chosen by count. Every orientation change calls
 * SetObjectives 0.1 s later, but only while this component is enabled. Finally, each objective
 * count text above zero under GamePlayUI.ObjectiveRoot is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayObjevctiveUI : MonoBehaviour
{
    /// <summary>
    /// Starts at -1 and is set by other code. In landscape, a value outside 1 to 4 matches no case,
    /// so no child is positioned or has its grid set up.
    /// </summary>
    [System.NonSerialized]
    public int TotalObjectives = -1;
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
    }

    private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        // Deferred by 0.1 s; each change queues its own call.
        Invoke("SetObjectives", 0.1f);
    }

    public void SetObjectives()
    {
        
        if (OrientationDetector.Instance.currentOrientation==ScreenOrientation.Landscape)
        {
            // Turned off so it does not overwrite the anchored positions set below.
            GetComponent<HorizontalLayoutGroup>().enabled = false;
            // i counts active children only, so inactive ones take no slot; with two objectives
            // the first is placed at (60, 0) and the second at (60, -75).
            int i = 1;
            switch (TotalObjectives)
            {
                case 1:

                    foreach (Transform t in transform)
                    {
                        if (t.gameObject.activeSelf)
                        {
                            SetGridLayout(t);
                            if (i == 1)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -30);
                            }
                            i++;
                        }
                    }
                    break;
                case 2:
                    foreach (Transform t in transform)
                    {
                        if (t.gameObject.activeSelf)
                        {
                            SetGridLayout(t);
                            if (i == 1)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, 0);
                            }
                            else if (i == 2)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(60, -75);
                            }
                            i++;
                        }
                    }
                    break;
                case 3:
                    foreach (Transform t in transform)
                    {
                        if (t.gameObject.activeSelf)
                        {
                            SetGridLayout(t);
                            if (i == 1)
                            {
                                // Three objectives: two side by side at x 17 and 88, the third
                                // between them at (55, -75).
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(17, 0);
                            }
                            else if (i == 2)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(88, 0);
                            }
                            else if (i == 3)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(55, -75);
                            }
                            i++;
                        }
                    }
                    break;
                case 4:
                    foreach (Transform t in transform)
                    {
                        if (t.gameObject.activeSelf)
                        {
                            SetGridLayout(t);
                            // Four objectives form a 2x2 block, with columns at x 17 and 88 and
                            // rows at y 0 and -75.
                            if (i == 1)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(17, 0);
                            }
                            else if (i == 2)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(88, 0);
                            }
                            else if (i == 3)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(17, -75);
                            }
                            else if (i == 4)
                            {
                                t.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(88, -75);
                            }
                            i++;
                        }
                    }
                    break;
            }
        }
        else
        {
            foreach (Transform t in transform)
            {
                if (t.gameObject.activeSelf)
                {
                    SetGridLayout(t);

                }

            }
            // Portrait side padding is 30 for two objectives, 15 for three, and 0 for any other
            // count.
            if (TotalObjectives == 2)
            {
                GetComponent<HorizontalLayoutGroup>().padding.left = 30;
                GetComponent<HorizontalLayoutGroup>().padding.right = 30;
            }
            else if (TotalObjectives == 3)
            {
                GetComponent<HorizontalLayoutGroup>().padding.left = 15;
                GetComponent<HorizontalLayoutGroup>().padding.right = 15;
            }
            else
            {
                GetComponent<HorizontalLayoutGroup>().padding.left = 0;
                GetComponent<HorizontalLayoutGroup>().padding.right = 0;
            }

            // Turned on after the padding is set, so the children are laid out with the new
            // values.
            GetComponent<HorizontalLayoutGroup>().enabled = true;
        }


        foreach (Transform t in GamePlayUI.instance.ObjectiveRoot)
        {
            if (t.Find("txt-Count") != null)
            {
                if (t.Find("txt-Count").GetComponent<Text>() != null)
                {
                    // int.Parse throws a FormatException on non-numeric text; counts of zero or
                    // less are not hidden here, only left as they are.
                    if (int.Parse(t.Find("txt-Count").GetComponent<Text>().text) > 0)
                    {
                        t.Find("txt-Count").GetComponent<Text>().enabled = true;
                    }
                }
            }

        }
    }
    void SetGridLayout(Transform obj)
    {
        // In landscape the top padding is 0 and the grid is rebuilt through CHangePadding; in
        // portrait it is -15. Below two objectives the grid has two fixed columns of 50x50 cells,
        // otherwise two fixed rows of 42x42 cells.
        GridLayoutGroup group = obj.GetComponent<GridLayoutGroup>();

        if (OrientationDetector.Instance.currentOrientation == ScreenOrientation.Landscape)
        {
            group.padding.top = 0;
            // Starts the coroutine by name, passing the group as its argument.
            StartCoroutine("CHangePadding",group);
        }
        else
        {
            group.padding.top = -15;
        }
        if (TotalObjectives < 2)
        {
            group.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            group.constraintCount = 2;
            group.cellSize = new Vector2(50, 50);
        }
        else
        {
            group.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            group.constraintCount = 2;

            group.cellSize = new Vector2(42, 42);
        }

    }
    IEnumerator CHangePadding(GridLayoutGroup group)
    {
        // Turning the grid off and back on 0.1 s later makes it lay out again with the new
        // padding.
        group.enabled = false;
        yield return new WaitForSeconds(0.1f);
        group.enabled = true;
    }
    private void OnDisable()
    {
        // Matches the subscription in OnEnable, so a disabled component gets no orientation
        // events.
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
