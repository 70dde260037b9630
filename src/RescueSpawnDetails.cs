/*
 * Serializable record of an object moved for the rescue screen: its transform, original parent,
 * position, scale, sorting layer and order, orientation and a ValueAssigned flag.
 * RescueScreen.OnDisable reparents Obj to ObjectParent.
 */
using UnityEngine;
using DG.Tweening;

[System.Serializable]
public class RescueSpawnDetails
{
	public Transform Obj;
	public Transform ObjectParent;
	public Vector3 OrigionalPosition;
	public int SortingOrder;
	public string SortingLayer;
	public Vector3 OrigionalScale;
	public ScreenOrientation orientation;
	public bool ValueAssigned;

	/// <summary>
	/// Declaring the full constructor removes the implicit parameterless one, so this keeps plain
	/// construction available.
	/// </summary>
	public RescueSpawnDetails ()
	{
		
	}

	/// <summary>
	/// Sorting order comes before sorting layer here; _valuesAssigned defaults to false.
	/// </summary>
	public RescueSpawnDetails (Transform _obj, Transform _objectparent, Vector3 _origionalPosition, int _sortingOrder, string _sortingLayer,
		Vector3 _origionalScale, ScreenOrientation _orientation, bool _valuesAssigned = false)
	{
		Obj = _obj;
		ObjectParent = _objectparent;
		OrigionalPosition = _origionalPosition;
		SortingLayer = _sortingLayer;
		SortingOrder = _sortingOrder;
		OrigionalScale = _origionalScale;
		ValueAssigned = _valuesAssigned;
		orientation = _orientation;
	}
}
