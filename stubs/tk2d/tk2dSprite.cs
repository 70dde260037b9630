// Stand-in for 2D Toolkit's sprite component (tk2dSprite): a tk2dBaseSprite (see there).
public class tk2dSprite : tk2dBaseSprite
{
}
