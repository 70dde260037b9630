using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Replacement sounds for themed events, by the name of the clip they replace. UIAudioController
/// plays a replacement instead of the original clip when one is held here.
/// </summary>
public class AudioReplaceManager : Singleton<AudioReplaceManager>
{
	public Dictionary<string, AudioClip> dict_downloadedFiles = new Dictionary<string, AudioClip>();
}
