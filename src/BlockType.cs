/// <summary>
/// Cell-type codes of BlockManager._BlockType, compared and assigned through int casts. Each
/// colour has a pair: the blocker code (42, 43, 46) while a piece sits in the cell and the movable
/// code (44, 45, 47) once the cell is emptied; the board code turns 42/43/46 into 44/45/47 when it
/// clears a cell and back when a piece lands.
/// </summary>
public enum BlockType
{
    blocker = 42,
    greenblocker = 43,
    movable = 44,
    greenmovable = 45,
    yellowblocker = 46,
    yellowmovable = 47
}
