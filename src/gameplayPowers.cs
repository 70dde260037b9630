using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An in-game power that can be bought during a level: its id, its picture and its pack tiers.
/// </summary>
[System.Serializable]
public class gameplayPowers
{
    public int PowerId;
    public Sprite ImgPower;
    public List<gameplayPowerDetails> powerDetails;
}
