/*
 * Serialisable entry pairing a SystemLanguage with its multi-line text and an int resize value,
 * editable in the Unity inspector.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

[System.Serializable]
[Token(Token = "0x20000F4")]
public class Traduzione
{
	// Fields
	[Token(Token = "0x400058D")]
	[FieldOffset(Offset = "0x10")]
	public SystemLanguage lingua;
	[Token(Token = "0x400058E")]
	[FieldOffset(Offset = "0x18")]
	[TextArea]
	public string testo;
	[Token(Token = "0x400058F")]
	[FieldOffset(Offset = "0x20")]
	public int resize;
}
