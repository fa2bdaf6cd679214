/*
 * Unity property attribute whose only data is the int livelloIndentazione.
 */
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x2000081")]
public class LineHorizontal : PropertyAttribute
{
	// Fields
	[Token(Token = "0x400023B")]
	[FieldOffset(Offset = "0x10")]
	public int livelloIndentazione;
}
