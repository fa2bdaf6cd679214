/*
 * Wraps a UnityEvent and counts the listeners added from code, next to the persistent
 * Inspector-set ones that UnityEvent counts itself. The generic subclass adds a typed event that
 * Invoke(T) uses.
 */
using System;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

[Serializable]
public class EventoWrapped
{
	[SerializeField] public UnityEvent evento;
	
	// contatore di quanti componenti stanno già usando l’evento
	private int runtimeListenerCount;

	public int GetPersistentEventCount() => evento.GetPersistentEventCount();
	public int GetRuntimeEventCount() => runtimeListenerCount;
	public int GetEventCount() => GetPersistentEventCount() + GetRuntimeEventCount();

	public void Invoke() {
		evento.Invoke();
	} 
	
	public void AddRuntimeListener(UnityAction funzione)
	{
		evento.AddListener(funzione);
		runtimeListenerCount++;
	}
    
	public void RemoveRuntimeListener(UnityAction funzione)
	{
		evento.RemoveListener(funzione);
		runtimeListenerCount = Mathf.Max(0, runtimeListenerCount - 1);
	}
}

[Serializable]
public class EventoWrapped<T> : EventoWrapped
{
	/// <summary>
	/// The new modifier hides the base field, so only Invoke(T) uses this event; the inherited
	/// listener and count methods still act on the untyped one.
	/// </summary>
	[SerializeField] public new UnityEvent<T> evento;

	public void Invoke(T parametro)
	{
		evento.Invoke(parametro);
	}
}
