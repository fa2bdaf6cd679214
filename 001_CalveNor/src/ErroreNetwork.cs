/*
 * Result codes for network account calls. NessunErrore comes first, so it is the zero default. The
 * others name specific failures, with ErroreSconosciuto last.
 */
using Il2CppDummyDll;

[Token(Token = "0x200007A")]
public enum ErroreNetwork
{
	// Fields
	[Token(Token = "0x4000225")]
	NessunErrore,
	[Token(Token = "0x4000226")]
	ErroreParsing,
	[Token(Token = "0x4000227")]
	CampoNonDisponibile,
	[Token(Token = "0x4000228")]
	UsernameNonDisponibile,
	[Token(Token = "0x4000229")]
	MailNonDisponibile,
	[Token(Token = "0x400022A")]
	PasswordErrata,
	[Token(Token = "0x400022B")]
	UsernameNonTrovato,
	[Token(Token = "0x400022C")]
	MailNonTrovata,
	[Token(Token = "0x400022D")]
	MailNecessaria,
	[Token(Token = "0x400022E")]
	ErroreDiRete,
	[Token(Token = "0x400022F")]
	ErroreSconosciuto
}
