/*
 * Unity asset holding a list of compact puzzles, kept in binary form as an asset and also marked
 * for JSON.
 */
using System;
using System.Collections.Generic;
using Il2CppDummyDll;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.ChessPuzzles;

[PreferBinarySerialization]
[JsonObject]
[Token(Token = "0x20006F6")]
[Serializable]
public class PuzzleBucket : ScriptableObject
{
	[FieldOffset(Offset = "0x18")]
	[Token(Token = "0x400248B")]
	public List<PuzzleCompact> puzzles;
}
