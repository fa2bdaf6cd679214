/*
 * Lists the ball kinds in the four-player pool game: four colours, White and Black, then None as
 * the last value.
 */
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool;

[Token(Token = "0x20003B8")]
public enum BilliardType
{
	// Fields
	[Token(Token = "0x4001168")]
	Red,
	[Token(Token = "0x4001169")]
	Blue,
	[Token(Token = "0x400116A")]
	Green,
	[Token(Token = "0x400116B")]
	Yellow,
	[Token(Token = "0x400116C")]
	White,
	[Token(Token = "0x400116D")]
	Black,
	[Token(Token = "0x400116E")]
	None
}
