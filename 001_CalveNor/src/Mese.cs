/*
 * The twelve months from Gennaio to Dicembre, numbered 1 to 12 rather than from 0. Zero has no
 * name.
 */
using Il2CppDummyDll;

[Token(Token = "0x2000047")]
public enum Mese
{
	// Fields
	[Token(Token = "0x400018B")]
	Gennaio = 1,
	[Token(Token = "0x400018C")]
	Febbraio,
	[Token(Token = "0x400018D")]
	Marzo,
	[Token(Token = "0x400018E")]
	Aprile,
	[Token(Token = "0x400018F")]
	Maggio,
	[Token(Token = "0x4000190")]
	Giugno,
	[Token(Token = "0x4000191")]
	Luglio,
	[Token(Token = "0x4000192")]
	Agosto,
	[Token(Token = "0x4000193")]
	Settembre,
	[Token(Token = "0x4000194")]
	Ottobre,
	[Token(Token = "0x4000195")]
	Novembre,
	[Token(Token = "0x4000196")]
	Dicembre
}
