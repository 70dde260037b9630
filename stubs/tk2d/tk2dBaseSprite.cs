// Stand-in for 2D Toolkit's base sprite component (tk2dBaseSprite): keeps the sprite shown (an id in its
// collection's name table), its colour, sorting order, scale and flips; draws nothing.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
    private tk2dSpriteCollectionData collection;
    private int _spriteId;
    private Color _color = Color.white;
    private Vector3 _scale = Vector3.one;
    private int sortingOrder;

    public tk2dSpriteCollectionData Collection
    {
        get { return collection ?? tk2dSpriteCollectionData.Shared; }
        set { collection = value; }
    }

    public int spriteId
    {
        get { return _spriteId; }
        set { _spriteId = value; }
    }

    /// <summary>The definition of the sprite shown; null if the id is not in the collection.</summary>
    public tk2dSpriteDefinition CurrentSprite
    {
        get
        {
            tk2dSpriteCollectionData data = Collection;
            return _spriteId >= 0 && _spriteId < data.spriteDefinitions.Count ? data.spriteDefinitions[_spriteId] : null;
        }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    /// <summary>Flipped on x: a negative x scale.</summary>
    public bool FlipX
    {
        get { return _scale.x < 0f; }
        set { _scale.x = value ? -Mathf.Abs(_scale.x) : Mathf.Abs(_scale.x); }
    }

    public bool FlipY
    {
        get { return _scale.y < 0f; }
        set { _scale.y = value ? -Mathf.Abs(_scale.y) : Mathf.Abs(_scale.y); }
    }

    public int SortingOrder
    {
        get { return sortingOrder; }
        set { sortingOrder = value; }
    }

    public int GetSpriteIdByName(string name)
    {
        return Collection.GetSpriteIdByName(name);
    }

    /// <summary>Shows the sprite of that name from this sprite's collection.</summary>
    public bool SetSprite(string spriteName)
    {
        _spriteId = Collection.GetSpriteIdByName(spriteName);
        return true;
    }
}
