/*
 * On start, copies the RGB of ColorToChange into both particle systems' start colours while
 * keeping each one's existing alpha.
 */
using UnityEngine;

public class bomb_hint_anim : MonoBehaviour
{

	public Color ColorToChange;
	public ParticleSystem line1;
	public ParticleSystem line2;

	// Use this for initialization
	void Start ()
	{
		line1.startColor = new Color (ColorToChange.r, ColorToChange.g, ColorToChange.b, line1.startColor.a);	
		line2.startColor = new Color (ColorToChange.r, ColorToChange.g, ColorToChange.b, line2.startColor.a);
	}
}
