/*
 * Groups a set of blocks with a list of color ids and keeps one status flag per color id, in the
 * same order, all starting true.
 */
using System.Collections.Generic;
using UnityEngine;

public class JamSliceManager {

    public List<BlockManager> _JamSliceBlocks;
    public List<string> _ColorIds;
    public List<bool> _ColorStatus = new List<bool>();

    public JamSliceManager(List<BlockManager> JamSliceBlocks, List<string> colorIds)
    {
        _JamSliceBlocks = JamSliceBlocks;
        _ColorIds = colorIds;
        // For example, three color ids give the flags [true, true, true].
        for(int i=0;i<colorIds.Count;i++)
        {
            _ColorStatus.Add(true);
        }
    }
}
