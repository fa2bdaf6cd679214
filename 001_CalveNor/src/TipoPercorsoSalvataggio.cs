/*
 * Save-path choices. The first three are numbered 0 to 2, then AppDataLocal, LocalLow and
 * Documents follow as 3 to 5.
 */
using Il2CppDummyDll;

[Token(Token = "0x20000CB")]
public enum TipoPercorsoSalvataggio
{
	// Fields
	[Token(Token = "0x4000400")]
	Automatico,
	[Token(Token = "0x4000401")]
	Portable,
	[Token(Token = "0x4000402")]
	Manuale,
	AppDataLocal,
	LocalLow,
	Documents
}
