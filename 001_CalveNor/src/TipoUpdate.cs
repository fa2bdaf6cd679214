/*
 * Selects a Unity update callback, Update, LateUpdate or FixedUpdate, with Nessuno as a fourth
 * choice.
 */
using Il2CppDummyDll;

[Token(Token = "0x2000048")]
public enum TipoUpdate
{
	// Fields
	[Token(Token = "0x4000198")]
	Update,
	[Token(Token = "0x4000199")]
	LateUpdate,
	[Token(Token = "0x400019A")]
	FixedUpdate,
	[Token(Token = "0x400019B")]
	Nessuno
}
