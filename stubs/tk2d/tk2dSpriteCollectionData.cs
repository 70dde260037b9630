// Stand-in for 2D Toolkit's sprite collection (tk2dSpriteCollectionData): the table of a collection's
// sprite names, by id. With no art here, a name asked for the first time is added to the table, so the
// same name always gives the same id and an id gives back its name. It is an asset: sprites (and their
// copies) share it.
using System.Collections.Generic;

public class tk2dSpriteCollectionData : UnityEngine.Object
{
    // The collection of the sprites that were given none.
    internal static readonly tk2dSpriteCollectionData Shared = new tk2dSpriteCollectionData();

    internal List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    internal int GetSpriteIdByName(string name)
    {
        for (int i = 0; i < spriteDefinitions.Count; i++)
        {
            if (spriteDefinitions[i].name == name)
            {
                return i;
            }
        }
        spriteDefinitions.Add(new tk2dSpriteDefinition { name = name });
        return spriteDefinitions.Count - 1;
    }
}
