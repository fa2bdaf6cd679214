using UnityEngine.Events;

using System;
using UnityEngine;

[Serializable]
public class WrappedEvent
{

    [SerializeField]
    public UnityEvent evento;

    //Used to see if the event is set inside editor/scene, or dynamically using UnityAction at runtime through AddListener.
    int runtimeListenerCount = 0;

    #region UnityEvent and WrappedEvent integration

    public int GetPersistentEventCount()
    {
        return evento.GetPersistentEventCount();
    }

    public int GetRuntimeEventCount()
    {
        return runtimeListenerCount;
    }

    public int GetEventCount()
    {
        return GetPersistentEventCount() + GetRuntimeEventCount();
    }

    public void Invoke()
    {
        evento.Invoke();
    }

    //to keep track of how many listeners were added, to know if in editor, or through code
    public void AddRuntimeListener(UnityAction function)
    {
        evento.AddListener(function);
        // The count rises once per call, so adding the same function twice counts twice.
        runtimeListenerCount++;
    }

    public void RemoveRuntimeListener(UnityAction function)
    {
        evento.RemoveListener(function);
        // The guard keeps the count from going below zero, even when the function was never added.
        if (runtimeListenerCount > 0)
            runtimeListenerCount--;
    }

    public bool HasEvents()
    {
        return evento != null && GetEventCount() > 0;
    }

    public void InvokeUnityEvent()
    {
        evento.Invoke();
    }

    public void ClearRuntimeListeners()
    {
        // RemoveAllListeners drops only the listeners added from code; the ones set in the editor
        // stay, so only the runtime count is reset.
        evento.RemoveAllListeners();
        runtimeListenerCount = 0;
    }

    #endregion
}

[Serializable]
public class WrappedEvent<T> : WrappedEvent
{

    [SerializeField]
    public new UnityEvent<T> evento;

    public void Invoke(T parameter)
    {
        evento.Invoke(parameter);
    }
}
