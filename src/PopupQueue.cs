/*
 * Holds one queued popup request: name, popup flag, priority, optional type and optional key-value
 * tags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupQueue {

	public bool isPopup;
	public string name;
	public Type type;
	public PopupPriority priority;
	public List<KeyValuePair<object, object>> tagValues = new List<KeyValuePair<object, object>>();

	public PopupQueue(string _name, bool _isPopUp,PopupPriority _priority, Type _type = null,List<KeyValuePair<object, object>> _tagValue = null)
	{
		isPopup = _isPopUp;
		name = _name;
		priority = _priority;
		type = _type;
		// Overwrites the field's empty list, so tagValues is null when no list is passed.
		tagValues = _tagValue;
	}

	
}
