/*
 * Four ordered difficulty levels for Z048, from Low (0) up to ExtraHigh (3).
 */
using Il2CppDummyDll;

namespace CalveNor.Games.Z048;

[Token(Token = "0x200076B")]
public enum DifficultyAggressiveness
{
	[Token(Token = "0x4002736")]
	Low,
	[Token(Token = "0x4002737")]
	Normal,
	[Token(Token = "0x4002738")]
	High,
	[Token(Token = "0x4002739")]
	ExtraHigh
}
