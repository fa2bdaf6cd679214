/*
 * Unity component that keeps a reference to the BottleController it belongs to.
 */
using Il2CppDummyDll;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Games.WaterSort;

[Token(Token = "0x2000648")]
public class AddIcon : MonoBehaviour
{
	[FieldOffset(Offset = "0x18")]
	[Token(Token = "0x4002000")]
	public BottleController parentBottle;
}
