using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorials and the levels they show on.
/// </summary>
[CreateAssetMenu(menuName = "GPScriptables/HelpLevelManager", fileName = "HelpLevelManager")]
public class HelpLevelManager : ScriptableObject
{
    public List<HelpDetails> lst_HelpDetails = new List<HelpDetails>();
}
