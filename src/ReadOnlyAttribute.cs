using System;
using UnityEngine;

/// <summary>
/// Marks a serialized field that the inspector shows but does not let anyone edit: its value is
/// set by the code at run time (counters, states), so it is there to be watched.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ReadOnlyAttribute : PropertyAttribute
{
}
