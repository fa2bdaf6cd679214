/*
 * Serialisable sphere with an origin point and a radius. raggio is a read-only alias for
 * raggioSfera.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x200005B")]
[System.Serializable]
public class Sfera
{
	// Fields
	public Vector3 origine;
	[Token(Token = "0x40001DD")]
	[FieldOffset(Offset = "0x1C")]
	public float raggioSfera;

	public float raggio => raggioSfera;
}
