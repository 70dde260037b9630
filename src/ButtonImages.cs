/*
 * Holds an inspector-assigned list of sprites for other components to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonImages : MonoBehaviour {

	public List<Sprite> buttonImages;
}
