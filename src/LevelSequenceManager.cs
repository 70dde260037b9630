using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level sequences a player can be given.
/// </summary>
[CreateAssetMenu(menuName = "GPScriptables/LevelSequenceManager", fileName = "LevelSequenceManager")]
public class LevelSequenceManager : ScriptableObject
{
    public List<LevelSequenceDetails> lst_LevelSequenceDetails = new List<LevelSequenceDetails>();
}
