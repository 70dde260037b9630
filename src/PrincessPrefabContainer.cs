using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "princess" shape prefabs of the level editor, loaded from Resources
/// "Scriptables/PrincessPrefabContainer".
/// </summary>
[CreateAssetMenu(menuName = "GPScriptables/PrincessPrefabContainer", fileName = "PrincessPrefabContainer")]
public class PrincessPrefabContainer : ScriptableObject
{
    public List<GameObject> princessPrefabs = new List<GameObject>();

    /// <summary>
    /// Returns a new copy of the prefab with the given name.
    /// </summary>
    public GameObject SpawnPrefab(string prefabName)
    {
        return Instantiate(princessPrefabs.Find(o => o.name == prefabName));
    }
}
