/*
 * Eight compass directions in clockwise order, from Nord (0) through Est (2) and Sud (4) to
 * NordOvest (7).
 */
using Il2CppDummyDll;
using UnityEngine;
using UnityEngine.UI;

[Token(Token = "0x2000043")]
public enum Direzione2D
{
	// Fields
	[Token(Token = "0x4000179")]
	Nord,
	[Token(Token = "0x400017A")]
	NordEst,
	[Token(Token = "0x400017B")]
	Est,
	[Token(Token = "0x400017C")]
	SudEst,
	[Token(Token = "0x400017D")]
	Sud,
	[Token(Token = "0x400017E")]
	SudOvest,
	[Token(Token = "0x400017F")]
	Ovest,
	[Token(Token = "0x4000180")]
	NordOvest
}
