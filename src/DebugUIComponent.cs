using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The debug menu of the object it sits on: a list of named calls that can be listed and invoked
/// (see DebugUIElement.Invoke for when they run).
/// </summary>
public class DebugUIComponent : MonoBehaviour
{
	readonly List<DebugUIElement> elements = new List<DebugUIElement>();

	public IList<DebugUIElement> Elements
	{
		get { return elements.AsReadOnly(); }
	}

	/// <summary>Adds a call under the caption; the returned element can change its caption later.</summary>
	public DebugUIElement AddMethodCall(Action call, string caption)
	{
		var element = new DebugUIElement(call, caption);
		elements.Add(element);
		return element;
	}
}
