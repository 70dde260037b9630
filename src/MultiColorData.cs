/*
 * Marks one color done and moves finished entries to the end of both lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MultiColorData : MonoBehaviour
{
    public List<string> colors;
    public List<bool> colorsStatus;

    public void ChangeStatusToDone(int id)
    {
        colorsStatus[id] = true;
        colors[id] = "-1";
        // OrderBy is stable, so ["2","5","3"] with id 0 becomes ["5","3","-1"]; int.Parse throws
        // on non-numeric entries.
        colors = colors.OrderBy(i => int.Parse(i) < 0).ToList();
        colorsStatus = colorsStatus.OrderBy(i => i == true).ToList();
    }
}
