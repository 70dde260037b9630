using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The default unlock level of each object and power.
/// </summary>
[CreateAssetMenu(menuName = "GPScriptables/ObjectUnlockMnager", fileName = "ObjectUnlockMnager")]
public class ObjectUnlockMnager : ScriptableObject
{
    public List<ObjectSequence> lst_ObjectUnlock = new List<ObjectSequence>();
}
