/*
 * Creates a stick object between two blocks and marks which side of each block it touches by
 * comparing their underscore-separated names. It then picks a breakable sprite from breakCount and
 * parents the stick under the given transform at local z -2.1.
 */
using UnityEngine;

public class StickManager
{
    public GameObject _Stick;
    public BlockManager _FirstBlock;
    public BlockManager _SecondBlock;
    public bool _Breakable;
    public int _BreakCount;
    public int _Direction;



    public StickManager(BlockManager firstBlock, BlockManager secondBlock, bool breakable, Transform itsParents, int breakCount = 1)
    {
        _Stick = GameObject.Instantiate(GamePlayUI.instance.PrefabStick) as GameObject;

        string[] prefab = new string[2];
        string[] name = new string[2];

        // Names are expected as two numeric parts joined by '_'. Split replaces the preset arrays,
        // and int.Parse throws on a non-numeric part.
        prefab = firstBlock._Block.name.Split('_');
        name = secondBlock._Block.name.Split('_');

        // With the same first part, the smaller second part gets RightStick: 2_3 with 2_4 sets
        // first Right and second Left. With the same second part, the larger first part gets
        // TopStick: 5_1 with 4_1 sets first Top and second Bottom. If neither part matches, no
        // flags change.
        if (prefab[0] == name[0])
        {
            if (int.Parse(prefab[1]) < int.Parse(name[1]))
            {
                firstBlock._RightStick = true;
                secondBlock._LeftStick = true;
            }
            else
            {
                firstBlock._LeftStick = true;
                secondBlock._RightStick = true;
            }
        }
        else if (prefab[1] == name[1])
        {
            if (int.Parse(prefab[0]) > int.Parse(name[0]))
            {
                firstBlock._TopStick = true;
                secondBlock._BottomStick = true;
            }
            else
            {
                firstBlock._BottomStick = true;
                secondBlock._TopStick = true;
            }
        }


        // Counts 1 to 5 each pick a sprite; any other count, or a non-breakable stick, keeps the
        // prefab's sprite.
        if (breakable)
        {

            if (breakCount == 1)
            {
                _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable1");
            }
            else if (breakCount == 2)
            {

                _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable2");
            }
            else if (breakCount == 3)
            {

                _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable3");

            }
            else if (breakCount == 4)
            {

                _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable4");

            }
            else if (breakCount == 5)
            {
                
                _Stick.GetComponent<tk2dSprite>().SetSprite("stickBreakable");

            }
        }

        _Stick.transform.SetParent(itsParents);
        _Stick.transform.localScale = Vector3.one;
        _Stick.transform.localPosition = new Vector3(_Stick.transform.localPosition.x, _Stick.transform.localPosition.y, -2.1f);

        _FirstBlock = firstBlock;
        _SecondBlock = secondBlock;
        _Breakable = breakable;
        _BreakCount = breakCount;
    }

    public void setDirection(int direction)
    {
        _Direction = direction;
    }
}
