using UnityEngine;

/// <summary>
/// Marked serializable so Unity can store it in inspector fields.
/// </summary>
[System.Serializable]
public struct IntVector2 
{
	public int x, z;

	public IntVector2 (int x, int z) 
	{
		this.x = x;
		this.z = z;
	}
	// Operators are special methods that allow us to use common operations (e.g., +) with our own
	// data structures. Here, we overload the existing "+" operator to work with the IntVector2 struct.
	public static IntVector2 operator +(IntVector2 a, IntVector2 b) 
	{
		// a is a copy of the struct, so the caller's left operand is unchanged.
		a.x += b.x;
		a.z += b.z;
		return a;
	}
}
