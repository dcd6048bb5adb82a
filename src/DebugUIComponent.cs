using System;
using UnityEngine;

/// <summary>
/// The debug menu of the object it sits on: named calls (see DebugUIElement; nothing in this build
/// shows the menu or makes its calls).
/// </summary>
public class DebugUIComponent : MonoBehaviour
{
	/// <summary>Adds a call under the caption; the returned element can change its caption later.</summary>
	public DebugUIElement AddMethodCall(Action call, string caption)
	{
		return new DebugUIElement(call, caption);
	}
}
