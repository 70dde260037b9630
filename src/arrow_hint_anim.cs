/*
 * On start, tints both particle lines with ColorToChange and the sprite with lineColorToChange.
 */
using UnityEngine;

public class arrow_hint_anim : MonoBehaviour
{

	public Color ColorToChange;
	public Color lineColorToChange;
	public SpriteRenderer ImageToChangeColor;
	public ParticleSystem line1;
	public ParticleSystem line2;

	// Use this for initialization
	void Start ()
	{
		// Only the RGB channels are copied, so each particle system and the sprite keep their own
		// alpha.
		line1.startColor = new Color (ColorToChange.r, ColorToChange.g, ColorToChange.b, line1.startColor.a);	
		line2.startColor = new Color (ColorToChange.r, ColorToChange.g, ColorToChange.b, line2.startColor.a);
		ImageToChangeColor.color = new Color (lineColorToChange.r, lineColorToChange.g, lineColorToChange.b, ImageToChangeColor.color.a);
	}
}
