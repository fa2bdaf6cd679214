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

	/// <summary>
	/// Set once the event has been called in this cycle of the animation.
	/// </summary>
	[NonSerialized] public bool hasChiamato;

	public UnityEvent eventoAnimazione => evento;
	public float percentualeAttivazione => percentualeProgresso;
	public float progressoVolume => percentualeProgresso;
	public float evaluate => percentualeProgresso;

	/// <summary>
	/// The progress from which the event may be called again: the end of the cycle.
	/// </summary>
	public float time => 1f;

	/// <summary>
	/// Keeps the progress within the animation.
	/// </summary>
	public void OnValueChanged()
	{
		percentualeProgresso = Mathf.Clamp01(percentualeProgresso);
	}
}

public static class EventoAnimazioneExtensionMethod
{
	/// <summary>
	/// A copy of the array with elemento added at the end.
	/// </summary>
	public static T[] AddToArray<T>(this T[] array, T elemento)
	{
		T[] nuovo = new T[array.Length + 1];
		Array.Copy(array, nuovo, array.Length);
		nuovo[array.Length] = elemento;
		return nuovo;
	}

	public static float ToFloat(this Enum valore)
	{
		return Convert.ToSingle(valore);
	}
}
