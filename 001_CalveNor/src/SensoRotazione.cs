/*
 * Two rotation senses, Orario and Antiorario. Orario is the zero default.
 */
using System.Runtime.CompilerServices;
using Il2CppDummyDll;

[Token(Token = "0x2000046")]
public enum SensoRotazione
{
	// Fields
	[Token(Token = "0x4000188")]
	Orario,
	[Token(Token = "0x4000189")]
	Antiorario
}
