/*
 * Editor asset, created from the Create menu near its top (order -10), holding one large
 * multi-line text.
 */
using System.Runtime.CompilerServices;
using Il2CppDummyDll;
using UnityEngine;

[Token(Token = "0x20000A8")]
[CreateAssetMenu(fileName = "TODO", order = -10, menuName = "ObvaLix/TODO lista")]
public class ListaTODO : ScriptableObject
{
	// Fields
	[TextArea(20, 100)]
	[Token(Token = "0x40002F2")]
	[FieldOffset(Offset = "0x18")]
	public string TODO;
}
