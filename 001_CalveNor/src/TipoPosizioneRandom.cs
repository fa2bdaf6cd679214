/*
 * Three ways to pick a random position. Box, Sfera and Circonferenza are aliases sharing those
 * three values.
 */
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x2000058")]
public enum TipoPosizioneRandom
{
	// Fields
	[Token(Token = "0x40001C9")]
	InsideBox,
	[Token(Token = "0x40001CA")]
	InsideSphere,
	[Token(Token = "0x40001CB")]
	OnSphere,
	Box = InsideBox,
	Sfera = InsideSphere,
	Circonferenza = OnSphere
}
