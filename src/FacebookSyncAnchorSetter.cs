/*
 * Holds two sets of RectTransform layout values, one for portrait and one for landscape, covering
 * anchors, pivot, position, offsets and size. Four flags select which kinds of values are meant to
 * be updated. The class itself contains no code that reads or applies them.
 */
using UnityEngine;

public class FacebookSyncAnchorSetter : MonoBehaviour
{
	/// <summary>
	/// Each flag is paired with one group of the portrait and landscape fields below.
	/// </summary>
	public bool doUpdatePosition;
	public bool doUpdateOffset;
	public bool doUpdatePivot;
	public bool doUpdateSizeDelta;

	[Header("Portrait Settings")]
	public Vector2 Anchor_min_P;
	public Vector2 Anchor_max_P;
	public Vector2 Pivot_P;
	public Vector2 Position_P;
	public Vector2 offsetMax_P = Vector2.zero;
	public Vector2 offsetMin_P = Vector2.zero;
	public Vector2 size_P;

	[Header("Landscape Settings")]
	public Vector2 Anchor_min_L;
	public Vector2 Anchor_max_L;
	public Vector2 Pivot_L;
	public Vector2 Position_L;
	public Vector2 offsetMax_L = Vector2.zero;
	public Vector2 offsetMin_L = Vector2.zero;
	public Vector2 size_L;
	RectTransform currentRect;
}
