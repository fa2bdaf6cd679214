/*
 * Watermelon state saved as JSON. It holds only the number of sweeps the player has left.
 */
using Il2CppDummyDll;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.Games.Watermelon;

[JsonObject]
[Token(Token = "0x200067E")]
internal class PersistentInfo
{
	[Token(Token = "0x4002185")]
	[FieldOffset(Offset = "0x10")]
	public int numSweepsRemaining;
}
