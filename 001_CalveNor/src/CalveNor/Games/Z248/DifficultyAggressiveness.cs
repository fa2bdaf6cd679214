/*
 * Four ordered Z248 difficulty levels, Low (0) to ExtraHigh (3), separate from the Z048 enum.
 */
using Il2CppDummyDll;

namespace CalveNor.Games.Z248;

[Token(Token = "0x20006CC")]
public enum DifficultyAggressiveness
{
	[Token(Token = "0x4002382")]
	Low,
	[Token(Token = "0x4002383")]
	Normal,
	[Token(Token = "0x4002384")]
	High,
	[Token(Token = "0x4002385")]
	ExtraHigh
}
