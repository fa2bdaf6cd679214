using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool;

/// <summary>
/// Ball colours for a four player pool game; NONE is last and marks no colour.
/// </summary>
[Token(Token = "0x20003B8")]
public enum BilliardType
{
	// Fields
	[Token(Token = "0x4001168")]
	RED,
	[Token(Token = "0x4001169")]
	BLUE,
	[Token(Token = "0x400116A")]
	GREEN,
	[Token(Token = "0x400116B")]
	YELLOW,
	[Token(Token = "0x400116C")]
	WHITE,
	[Token(Token = "0x400116D")]
	BLACK,
	[Token(Token = "0x400116E")]
	NONE
}
