/*
 * Holds a group of blocks that share one health counter starting at 4.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieObjManager
{
    public List<BlockManager> _PieObjBlocks = new List<BlockManager>();
    public int health = 4;

    public PieObjManager(List<BlockManager> PieObjBlocks) {
        this._PieObjBlocks = PieObjBlocks;
    }
}
