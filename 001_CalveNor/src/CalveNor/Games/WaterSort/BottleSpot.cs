/*
 * Unity component marking a place in the scene that refers to one BottleController.
 */
using Il2CppDummyDll;
using UnityEngine;

namespace CalveNor.Games.WaterSort;

[Token(Token = "0x2000655")]
public class BottleSpot : MonoBehaviour
{
	[FieldOffset(Offset = "0x18")]
	[Token(Token = "0x400206E")]
	public BottleController bottle;
}
