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
	}

	public void Inizializza(Action callbackInizializzazioneRuntime = null)
	{
	}

	private IEnumerator InizializzaCoroutine(Action callbackInizializzazioneRuntime = null)
	{
		return default(IEnumerator);
	}

	public GameObject GetItemDisponibile()
	{
		return default(GameObject);
	}

	public GameObject Istanzia(Vector3 posizione)
	{
		return default(GameObject);
	}

	public GameObject Istanzia(Vector3 posizione, Vector3 rotazioneLocale)
	{
		return default(GameObject);
	}

	public GameObject Instantiate(Vector3 posizione)
	{
		return default(GameObject);
	}

	public GameObject Instantiate(Vector3 posizione, Vector3 rotazioneLocale)
	{
		return default(GameObject);
	}

	public GameObject Instantiate(Vector3 posizione, Quaternion rotazione, [Optional] [DefaultParameterValue(false)] bool usaRotazioneInEulerAngles, [Optional] Vector3 rotazioneEuler)
	{
		return default(GameObject);
	}

	/// <summary>
	/// Entries that are null or already destroyed are skipped, so gaps in the array are tolerated;
	/// nothing is removed from the pool.
	/// </summary>
	public void DisattivaTutti()
	{
		foreach (GameObject obj in this.oggettiPool)
		{
			if (obj != null)
			{
				// Disables the whole object, so its components stop running until it is taken from
				// the pool again.
				obj.gameObject.SetActive(false);
			}
		}
	}

	private void Reset()
	{
	}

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

	/// <summary>
	/// Per the tooltip, whether the pool may grow when an item is requested and none is left.
	/// </summary>
	[Tooltip("Può espandersi se abbiamo finito gli elementi e ne chiediamo uno?")]
	public bool canExpand;

	[ReadOnly]
	public bool inizializzato;

	[Header("Performance")]
	public float delay;

	/// <summary>
	/// Per the tooltip, the wait between each Instantiate while the pool is built, spreading
	/// creation over several frames.
	/// </summary>
	[Tooltip("Tempo tra ogni Instantiate() nella generazione del Pool")]
	public float tempoYieldCiclo;

	[Header("Evento chiamato dopo che gli oggetti sono stati creati")]
	public UnityEvent callbackInizializzazione;

	/// <summary>
	/// Can be filled by hand in the inspector; the tooltip says to leave it alone otherwise.
	/// </summary>
	[Tooltip("Se si vuole manualmente mettere oggetti nel pool. Altrimenti NON toccare.")]
	public GameObject[] oggettiPool;
}
