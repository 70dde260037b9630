/*
 * Caches every sprite in Resources/<name>/<name>, keyed by collection name, so each sheet loads
 * once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpriteLoader {

    static Dictionary<string, Sprite[]> SpriteData = new Dictionary<string, Sprite[]>();
    public static Sprite GetSpriteFromSheet(string CollectionName , string SpriteName)
    {
        Sprite[] sprites;
        if (!SpriteData.TryGetValue(CollectionName, out sprites))
        {
            SpriteData.Add(CollectionName, Resources.LoadAll<Sprite>(CollectionName + "/" + CollectionName));
            SpriteData.TryGetValue(CollectionName, out sprites);
        }

        // SingleOrDefault returns null when no sprite has that name and throws if several do.
        return sprites.SingleOrDefault(item => item.name == SpriteName.ToString());
        
    }
}
