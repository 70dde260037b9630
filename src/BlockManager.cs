/*
 * Holds one board cell: its transform, candy, row and column, jelly sprites, type, a random turn
 * value, neighbour links and four stick flags that StickManager sets. The constructor layers the
 * candy and jelly by depth according to the row. The init methods record each orthogonal neighbour
 * both in its own field and in _AdjacentBlocks.
 */
using System.Collections.Generic;
using LannoLin.Controllers;
using UnityEngine;

public class BlockManager
{

    public BlockManager _LeftDownAdjacentBlock;
    public BlockManager _LeftUpperAdjacentBlock;
    public BlockManager _RightUpperAdjacentBlock;
    public BlockManager _RightDownAdjacentBlock;


    public BlockManager _UpAdjacentBlock;
    public BlockManager _DownAdjacentBlock;
    public BlockManager _RightAdjacentBlock;
    public BlockManager _LeftAdjacentBlock;
    public List<int> _PossibleMoves = new List<int>();
    public List<BlockManager> _AdjacentBlocks = new List<BlockManager>();

    public int _CurrentTurn;

    public GameObject _Candy;

    public Transform _Block;
    public int _RowID;
    public int _ColumnID;
    public tk2dSprite _BlockOuterSprite;
    public tk2dSprite _BlockInnerSprite;
    public int _BlockType;

    public bool _LeftStick;
    public bool _RightStick;
    public bool _TopStick;
    public bool _BottomStick;

    public BlockManager()
    {
    }

    /// <summary>
    /// Emits from every child of the DetroyEffect transform, so each child needs a legacy
    /// ParticleEmitter. If DetroyEffect is absent, the foreach over a null transform throws.
    /// </summary>
    public void AddParticleEffect()
    {
        foreach (Transform child in _Block.Find("DetroyEffect"))
        {
            child.GetComponent<ParticleEmitter>().Emit();
        }
		
    }

    /// <summary>
    /// Each init call appends to _AdjacentBlocks without checking, so a repeated or null neighbour
    /// is added again. The four diagonal fields are not set by these methods.
    /// </summary>
    public void initUpAdjacentBlock(BlockManager b)
    {
        _UpAdjacentBlock = b;
        _AdjacentBlocks.Add(b);
    }

    public void initDownAdjacentBlock(BlockManager b)
    {
        _DownAdjacentBlock = b;
        _AdjacentBlocks.Add(b);
    }

    public void initLeftAdjacentBlock(BlockManager b)
    {
        _LeftAdjacentBlock = b;
        _AdjacentBlocks.Add(b);
    }

    public void initRightAdjacentBlock(BlockManager b)
    {
        _RightAdjacentBlock = b;
        _AdjacentBlocks.Add(b);
    }

    public BlockManager(Transform Block,
        GameObject Candy,
        int RowId,
        int ColumnId,
        tk2dSprite BlockOuterJelly,
        tk2dSprite BlockInnerJelly,
        int BlockType)
    {
        _Block = Block;
        _Candy = Candy;
        _RowID = RowId;
        // The outer argument goes to the outer field and the inner argument to the inner field.
        _BlockOuterSprite = BlockOuterJelly;
        _BlockInnerSprite = BlockInnerJelly;

        _ColumnID = ColumnId;
        _BlockType = BlockType;
        // With int arguments Random.Range excludes the upper bound, so this is 0 or 1.
        _CurrentTurn = Random.Range(0,2);

        

        _Block.position = new Vector3(_Block.position.x, _Block.position.y, 1.0f);
        // The block sits at z 1, while the candy z rises 0.1 per row from -0.2: row 0 gives -0.2
        // and row 3 gives 0.1. The inner jelly then sits 0.099 below the candy and the outer 0.09
        // below it; for row 3 that gives 0.001 and 0.01.
        float z = (RowId * 0.1f) + (-0.2f);
        if (_Candy != null)
        {
            _Candy.transform.position = new Vector3(_Candy.transform.position.x, _Candy.transform.position.y, z);
        }

        // Requires root/Jelly_Inner and root/Jelly_Outer under the block. If either is absent,
        // Find returns null and the position writes throw.
        Transform BlockInnerGameObject = _Block.transform.Find("root").Find("Jelly_Inner");
        Transform BlockOuterGameObject = _Block.transform.Find("root").Find("Jelly_Outer");

        BlockInnerGameObject.position = new Vector3(BlockInnerGameObject.position.x, BlockInnerGameObject.position.y, z - 0.099f);
        BlockOuterGameObject.position = new Vector3(BlockOuterGameObject.position.x, BlockOuterGameObject.position.y, z - 0.09f);
    }
}
