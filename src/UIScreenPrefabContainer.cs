using UnityEngine;

/// <summary>
/// The asset the screen stack holds for the screens that are not prespawned in the scene; those
/// screens are loaded from Resources by name.
/// </summary>
public class UIScreenPrefabContainer : ScriptableObject
{
}
