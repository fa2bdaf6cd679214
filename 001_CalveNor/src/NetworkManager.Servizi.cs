using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetworkManager
{
	/// <summary>
	/// Runs the manager's requests: one object kept across scenes.
	/// </summary>
	private class Esecutore : MonoBehaviour
	{
	}

	private static Esecutore esecutore;
	private static NetworkManager _instanza;

	/// <summary>
	/// The shared manager.
	/// </summary>
	public static NetworkManager instanza => _instanza ?? (_instanza = new NetworkManager());

	public static NetworkManager GetNetworkManager => instanza;

	/// <summary>
	/// Raised when a connection check finds the network.
	/// </summary>
	public EventoInLista eventoConnessioneWIFI = new EventoInLista();

	public NetworkManager()
	{
		if (esecutore == null)
		{
			GameObject oggetto = new GameObject("NetworkManager");
			UnityEngine.Object.DontDestroyOnLoad(oggetto);
			esecutore = oggetto.AddComponent<Esecutore>();
		}
		scriptPadre = esecutore;
	}

	/// <summary>
	/// Posts the form to url; callback follows when it succeeds.
	/// </summary>
	public void SendWWW(string url, WWWForm form, Action callback)
	{
		CaricaValore(url, form, (Action<string>)(risposta => callback?.Invoke()));
	}

	public void PrendiInStringaDaURLExternal(string url, Action<string> callbackSuccesso, Action<string> callbackFallimento)
	{
		ScaricaValore(url, callbackSuccesso, callbackFallimento);
	}

	/// <summary>
	/// A connection check to run as a coroutine: risultato receives whether it found the network.
	/// </summary>
	public IEnumerator CheckConnessioneInternet(Action<bool> risultato, int tempoTimeOut = 20)
	{
		return CheckConnectionCoroutine(() =>
		{
			risultato(true);
			eventoConnessioneWIFI.Invoca();
		}, () => risultato(false), tempoTimeOut);
	}
}

/// <summary>
/// Callbacks in a list: each is registered once.
/// </summary>
public class EventoInLista
{
	private readonly List<Action> lista = new List<Action>();

	public void RegistraInLista(Action azione)
	{
		if (!lista.Contains(azione))
			lista.Add(azione);
	}

	public void UnregistraRimuoviDaLista(Action azione)
	{
		lista.Remove(azione);
	}

	public void Invoca()
	{
		foreach (Action azione in lista.ToArray())
			azione();
	}
}
