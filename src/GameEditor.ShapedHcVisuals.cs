/*
 * Builds the visual pieces for shaped entries described by three parallel string lists,
 * shapedHCRow, shapedHCX and shapedHCY. The coroutine loads one prefab per valid entry, attaches
 * it to a block under BlockContainer and records it in shapedHcObjects. resetVisualShapedHc later
 * destroys every recorded object, so it depends on that list being filled by the coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public partial class GameEditor : MonoBehaviour
{
    /// <summary>
    /// Walks the lists by shared index, bounded by shapedHCX.Count, so shapedHCRow and shapedHCY
    /// need at least as many entries.
    /// </summary>
    IEnumerator setShapedHcVisually()
    {
        // In a Unity coroutine this defers the placement work by one frame after StartCoroutine.
        yield return 0;

        for (int i = 0; i < shapedHCX.Count; i++)
        {


            // An entry is used only when its row value is positive and both coordinates are zero
            // or more; int.Parse throws on any non-numeric string.
            if (int.Parse(shapedHCRow[i]) > 0 && int.Parse(shapedHCX[i]) > -1 && int.Parse(shapedHCY[i]) > -1)
            {

                // The row value picks the resource by name, so row "4" loads GamePlay/shapedHC_4.
                GameObject shapedHcPrefabs = Instantiate(Resources.Load("GamePlay/shapedHC_" + shapedHCRow[i])) as GameObject;
                shapedHcPrefabs.name = "shapedHc";
                // Default anchor built from the raw strings; row values outside "1" to "16" keep
                // it.
                Transform blockPosition = BlockContainer.transform.Find("Block_" + shapedHCX[i] + "_" + shapedHCY[i]);
                // Each listed row value shifts the anchor block. For example, row "4" at x 3, y 5
                // becomes Block_4_6, and rows "9" and "10" add 2 to x. Rows "11", "12" and "14"
                // keep the same cell but rebuild the name from parsed integers, so "03" becomes
                // "3".
                if (shapedHCRow[i] == "1")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "2")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "3")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "4")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + (int.Parse(shapedHCY[i]) + 1));

                }
                else if (shapedHCRow[i] == "5")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + (int.Parse(shapedHCY[i]) + 1));

                }
                else if (shapedHCRow[i] == "6")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "7")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "8")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "9")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 2) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "10")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 2) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "11")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "12")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "13")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + (int.Parse(shapedHCY[i]) + 1));

                }
                else if (shapedHCRow[i] == "14")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + int.Parse(shapedHCY[i]));

                }
                else if (shapedHCRow[i] == "15")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i])) + "_" + (int.Parse(shapedHCY[i]) + 1));

                }
                else if (shapedHCRow[i] == "16")
                {
                    blockPosition = BlockContainer.transform.Find("Block_" + (int.Parse(shapedHCX[i]) + 1) + "_" + int.Parse(shapedHCY[i]));

                }

                // If Find returned null, SetParent(null) leaves the piece at the scene root.
                shapedHcPrefabs.transform.SetParent(blockPosition);
                // Scale and position are set after parenting, so both are relative to the anchor
                // block. The piece is 0.8 of the block's size and is offset by -1 on z.
                shapedHcPrefabs.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                shapedHcPrefabs.transform.localPosition = new Vector3(0, 0, -1);
                // Recorded here so resetVisualShapedHc can find it later.
                shapedHcObjects.Add(shapedHcPrefabs);
            }
        }

    }


    /// <summary>
    /// The list is left unchanged. A destroyed entry compares equal to null under Unity's equality,
    /// so repeated calls skip it.
    /// </summary>
    private void resetVisualShapedHc()
    {
        foreach (GameObject createdColorCube in shapedHcObjects)
        {
            if (createdColorCube != null)
            {
                Destroy(createdColorCube);
            }
        }
    }
}
