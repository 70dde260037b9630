/// <summary>
/// Cell-type codes compared with BlockManager._BlockType (an int): 0 is no cell and 1 a pebble
/// cell, the two codes the board leaves out of its usable cells.
/// </summary>
public static class eBlockType
{
    public const int None = 0;
    public const int Pebble = 1;
}
