using System;
using UnityEngine;
using UnityEngine.Events;

// The serializable UnityEvent types the components expose in the inspector.

[Serializable]
public class UnityEventStringa : UnityEvent<string>
{
}

[Serializable]
public class UnityEventTransform : UnityEvent<Transform>
{
}

[Serializable]
public class UnityEventTrigger : UnityEvent<TriggerCollisionCallback, Collider>
{
}

[Serializable]
public class UnityEventTrigger2D : UnityEvent<TriggerCollisionCallback, Collider2D>
{
}

[Serializable]
public class UnityEventCollisione : UnityEvent<TriggerCollisionCallback, Collision>
{
}

[Serializable]
public class UnityEventCollisione2D : UnityEvent<TriggerCollisionCallback, Collision2D>
{
}

/// <summary>
/// An EventoWrapped that carries a float: the caller sets VariabileEvento, then calls Invoke.
/// </summary>
[Serializable]
public class EventoWrappedFloat : EventoWrapped<float>
{
	[NonSerialized] public float VariabileEvento;

	public new void Invoke()
	{
		Invoke(VariabileEvento);
	}
}

public delegate void EventoRenderTexture();
