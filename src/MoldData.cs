/*
 * Holds two parallel lists: color ids and a done flag for each color.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoldData : MonoBehaviour
{
    public List<string> colors;
    public List<bool> colorsStatus;
}
