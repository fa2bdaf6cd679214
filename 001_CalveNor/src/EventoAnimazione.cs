using System;
using Il2CppDummyDll;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Pairs a UnityEvent with the point in an animation's progress at which it fires.
/// </summary>
[Token(Token = "0x2000057")]
[System.Serializable]
public class EventoAnimazione
{
	// Fields
	[RangeStackable(0, 1f)]
	[Tooltip("A che progresso (in percentuale) dobbiamo chiamare l\'evento?")]
	[Token(Token = "0x40001C6")]
	[FieldOffset(Offset = "0x10")]
	public float percentualeProgresso;
	[Token(Token = "0x40001C7")]
	[FieldOffset(Offset = "0x18")]
	public UnityEvent evento;
}
