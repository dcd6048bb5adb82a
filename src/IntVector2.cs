using System;
using UnityEngine;

/// <summary>
/// A cell of the dungeon grid: x across, y along. In the world the grid lies flat, so y is the
/// world z (see ToVector3X0Z and Vector3.ToIntVector2XZ).
/// </summary>
[Serializable]
public struct IntVector2 : IEquatable<IntVector2>
{
	public int x;
	public int y;

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static IntVector2 up { get { return new IntVector2(0, 1); } }
	public static IntVector2 down { get { return new IntVector2(0, -1); } }
	public static IntVector2 left { get { return new IntVector2(-1, 0); } }
	public static IntVector2 right { get { return new IntVector2(1, 0); } }

	/// <summary>Up, right, down and left, as a new array each time.</summary>
	public static IntVector2[] cardinalDirections
	{
		get { return new[] { up, right, down, left }; }
	}

	/// <summary>The cell as a world offset on the ground plane: (x, 0, y).</summary>
	public Vector3 ToVector3X0Z()
	{
		return new Vector3(x, 0f, y);
	}

	public static IntVector2 operator +(IntVector2 a, IntVector2 b) { return new IntVector2(a.x + b.x, a.y + b.y); }
	public static IntVector2 operator -(IntVector2 a, IntVector2 b) { return new IntVector2(a.x - b.x, a.y - b.y); }
	public static IntVector2 operator -(IntVector2 a) { return new IntVector2(-a.x, -a.y); }
	public static bool operator ==(IntVector2 a, IntVector2 b) { return a.x == b.x && a.y == b.y; }
	public static bool operator !=(IntVector2 a, IntVector2 b) { return !(a == b); }

	public bool Equals(IntVector2 other) { return this == other; }
	public override bool Equals(object obj) { return obj is IntVector2 && this == (IntVector2)obj; }
	public override int GetHashCode() { return x * 7919 + y; }
	public override string ToString() { return "(" + x + ", " + y + ")"; }
}

/// <summary>Conversions between world positions and grid cells.</summary>
public static class IntVector2Extensions
{
	/// <summary>The grid cell of a world offset on the ground plane: x and z rounded to whole cells.</summary>
	public static IntVector2 ToIntVector2XZ(this Vector3 v)
	{
		return new IntVector2(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.z));
	}
}
