// Stand-in for the Lightning Bolt asset's list holders (DigitalRuby.ThunderAndLightning.ReorderableList):
// a serializable wrapper of a List, here of points.
using System.Collections.Generic;
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
    public class ReorderableList<T>
    {
        public List<T> List = new List<T>();
    }

    public class ReorderableList_Vector3 : ReorderableList<Vector3>
    {
    }
}
