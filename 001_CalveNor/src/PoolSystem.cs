/*
 * Keeps a reusable set of instances of one prefab, where an object counts as free while it is
 * inactive. Initialization runs as a coroutine: after an optional delay, it tops up any objects
 * placed by hand to numeroOggetti with new clones, optionally waiting between clones. It then
 * marks the pool ready and fires both callbacks. Requests scan the array for the first inactive
 * object and, if allowed, add a new clone when none is free. The Instantiate variants place and
 * activate the object, and Recupera frees it again by deactivating it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Events;

public class PoolSystem : MonoBehaviour
{
	private void Start()
	{
		if (onStart)
			Inizializza();
	}

	public void Inizializza(Action callbackInizializzazioneRuntime = null)
	{
		// This only starts the coroutine, so the objects exist only after the delay and the
		// creation loop, and inizializzato stays false until then.
		if (!inizializzato)
			StartCoroutine(InizializzaCoroutine(callbackInizializzazioneRuntime));
	}

	private IEnumerator InizializzaCoroutine(Action callbackInizializzazioneRuntime = null)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		// Objects put in by hand count towards numeroOggetti.
		List<GameObject> oggetti = new List<GameObject>();
		if (oggettiPool != null)
			oggetti.AddRange(oggettiPool);
		// Objects placed by hand count towards the total. With 3 placed by hand and numeroOggetti
		// 10, 7 clones are made; with more than 10 placed by hand, none are made and all are kept.
		while (oggetti.Count < numeroOggetti)
		{
			oggetti.Add(CreaOggetto());
			if (tempoYieldCiclo > 0)
				yield return new WaitForSeconds(tempoYieldCiclo);
		}
		oggettiPool = oggetti.ToArray();

		// This runs after cloning, so each clone takes the prefab's active state at creation and
		// then the state CreaOggetto sets.
		if (disattivaPrefab && prefab != null)
			prefab.SetActive(false);
		inizializzato = true;

		// The inspector event runs before the callback passed in code.
		if (callbackInizializzazione != null)
			callbackInizializzazione.Invoke();
		if (callbackInizializzazioneRuntime != null)
			callbackInizializzazioneRuntime();
	}

	public GameObject GetItemDisponibile()
	{
		if (!inizializzato)
			Inizializza();

		if (oggettiPool != null)
		{
			// Returns the first inactive object in array order without activating it. A caller
			// that leaves it inactive will get the same object again.
			foreach (GameObject oggetto in oggettiPool)
			{
				if (oggetto != null && !oggetto.activeSelf)
					return oggetto;
			}
		}

		// When every object is active, a new clone is made and passed with oggettiPool to
		// AggiungiAllArray. Without canExpand, the caller gets null.
		if (!canExpand)
			return null;
		GameObject nuovo = CreaOggetto();
		LorrariaFramework.AggiungiAllArray(ref oggettiPool, nuovo);
		return nuovo;
	}

	public GameObject Istanzia(Vector3 posizione)
	{
		return Instantiate(posizione);
	}

	public GameObject Istanzia(Vector3 posizione, Vector3 rotazioneLocale)
	{
		return Instantiate(posizione, rotazioneLocale);
	}

	public GameObject Instantiate(Vector3 posizione)
	{
		GameObject oggetto = GetItemDisponibile();
		if (oggetto == null)
			return null;
		// The position is set before activation, so components enabled by SetActive see the new
		// place.
		oggetto.transform.position = posizione;
		oggetto.SetActive(true);
		return oggetto;
	}

	public GameObject Instantiate(Vector3 posizione, Vector3 rotazioneLocale)
	{
		GameObject oggetto = GetItemDisponibile();
		if (oggetto == null)
			return null;
		oggetto.transform.position = posizione;
		oggetto.transform.localEulerAngles = rotazioneLocale;
		oggetto.SetActive(true);
		return oggetto;
	}

	public GameObject Instantiate(Vector3 posizione, Quaternion rotazione, [Optional] [DefaultParameterValue(false)] bool usaRotazioneInEulerAngles, [Optional] Vector3 rotazioneEuler)
	{
		GameObject oggetto = GetItemDisponibile();
		if (oggetto == null)
			return null;
		// The Euler vector replaces the quaternion only when the flag is true.
		oggetto.transform.SetPositionAndRotation(posizione, usaRotazioneInEulerAngles ? Quaternion.Euler(rotazioneEuler) : rotazione);
		oggetto.SetActive(true);
		return oggetto;
	}

	public void DisattivaTutti()
	{
		foreach (GameObject obj in this.oggettiPool)
		{
			if (obj != null)
			{
				obj.gameObject.SetActive(false);
			}
		}
	}

	private void Reset()
	{
		numeroOggetti = 10;
		container = transform;
		onStart = true;
		disattivaOggettiPool = true;
	}

	/// <summary>
	/// A new object of the pool, under container and enabled or not as the pool asks.
	/// </summary>
	private GameObject CreaOggetto()
	{
		GameObject oggetto = UnityEngine.Object.Instantiate(prefab, container != null ? container : transform);
		// With disattivaOggettiPool set, new clones start out free for GetItemDisponibile.
		oggetto.SetActive(!disattivaOggettiPool);
		return oggetto;
	}

	// The names other scripts give the same calls and fields.
	public GameObject Ottieni()
	{
		GameObject oggetto = GetItemDisponibile();
		if (oggetto != null)
			oggetto.SetActive(true);
		return oggetto;
	}

	public GameObject GetPooledGameObject() => GetItemDisponibile();

	/// <summary>
	/// Gives an object back to the pool.
	/// </summary>
	public void Recupera(GameObject itemToFree)
	{
		// The object stays in the array and under its parent; deactivating it is what makes it
		// free.
		itemToFree.SetActive(false);
	}

	public int size => numeroOggetti;

	public GameObject[] gameObjects => oggettiPool;

	public GameObject cubePrefab => prefab;

	[Tooltip("Oggetto da spawnare")]
	public GameObject prefab;

	[Tooltip("Nascondi prefab quando crea il pool")]
	public bool disattivaPrefab;

	[Tooltip("Numero elementi pool")]
	public int numeroOggetti;

	[Tooltip("Gli oggetti del pool vanno creati Disabled?")]
	public bool disattivaOggettiPool;

	[Tooltip("Parent degli elementi del pool?")]
	public Transform container;

	[Tooltip("Genera il pool in Start()?")]
	public bool onStart;

	[Tooltip("Può espandersi se abbiamo finito gli elementi e ne chiediamo uno?")]
	public bool canExpand;

	[ReadOnly]
	public bool inizializzato;

	[Header("Performance")]
	public float delay;

	[Tooltip("Tempo tra ogni Instantiate() nella generazione del Pool")]
	public float tempoYieldCiclo;

	[Header("Evento chiamato dopo che gli oggetti sono stati creati")]
	public UnityEvent callbackInizializzazione;

	[Tooltip("Se si vuole manualmente mettere oggetti nel pool. Altrimenti NON toccare.")]
	public GameObject[] oggettiPool;
}
