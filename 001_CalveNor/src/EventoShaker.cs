using UnityEngine.Events;

/// <summary>
/// Announces a shake volume that starts counting for the shakers.
/// </summary>
public class EventoRegisterShaker : UnityEvent<VolumeShaker>
{
	public static readonly EventoRegisterShaker instanza = new EventoRegisterShaker();
}

/// <summary>
/// Announces a shake volume that stops counting.
/// </summary>
public class EventoUnregisterShaker : UnityEvent<VolumeShaker>
{
	public static readonly EventoUnregisterShaker instanza = new EventoUnregisterShaker();
}
