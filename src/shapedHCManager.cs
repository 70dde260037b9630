/*
 * Stores a color value, a count and a list of blocks; the passed list reference replaces the empty
 * default.
 */
using System.Collections.Generic;
using UnityEngine;

public class shapedHCManager
{
    // Has all the shapedHC information

    public int _Color;
    public int _Count;
    public List<BlockManager> _ShapeBlocks = new List<BlockManager>();
    public shapedHCManager(int Color, int Count, List<BlockManager> ShapeBlocks)
    {
        _Color = Color;
        _Count = Count;
        _ShapeBlocks = ShapeBlocks;
    }
}
