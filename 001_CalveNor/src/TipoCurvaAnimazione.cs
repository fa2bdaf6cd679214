/*
 * Animation curve shapes, numbered from Lineare (0) to Pulse (8), then Dritta as a separate value
 * 9.
 */
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x200009F")]
public enum TipoCurvaAnimazione
{
	// Fields
	[Token(Token = "0x4000240")]
	Lineare,
	[Token(Token = "0x4000241")]
	LineareInversa,
	[Token(Token = "0x4000242")]
	Smooth,
	[Token(Token = "0x4000243")]
	Esponenziale,
	[Token(Token = "0x4000244")]
	Logaritmica,
	[Token(Token = "0x4000245")]
	LogaritmicaInversa,
	[Token(Token = "0x4000246")]
	BackOut,
	[Token(Token = "0x4000247")]
	BackIn,
	[Token(Token = "0x4000248")]
	Pulse,

	// The names Tween and CurvaAnimazione use
	Dritta,
	/// <summary>
	/// Each name from here on is an alias with the same number as the value it names. A switch
	/// cannot list a name and its alias as separate cases, and ToString may return either name.
	/// </summary>
	ConEntrata = Esponenziale,
	ConUscita = Logaritmica,
	ConEntrataEdUscita = Smooth,
	ConEntrataFineMolto = BackIn,
	SpecialeZoomImmagine = BackOut,
	lineare = Lineare,
	lineareInverso = LineareInversa,
	smooth = Smooth,
	esponenziale = Esponenziale,
	logaritmico = Logaritmica,
	logaritmicoInverso = LogaritmicaInversa,
	backOut = BackOut,
	backIn = BackIn
}
