/*
 * Serialisable sprite and scale pair, set in the Unity inspector, that says how one Watermelon
 * fruit kind is drawn.
 */
using System;
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.Watermelon;

[Serializable]
[Token(Token = "0x200067D")]
public class FruitInf
{
	[Token(Token = "0x4002183")]
	[FieldOffset(Offset = "0x10")]
	[SerializeField]
	public Sprite image;

	[Token(Token = "0x4002184")]
	[FieldOffset(Offset = "0x18")]
	[SerializeField]
	public float scale;
}
