using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Swings the object on a chosen axis and fires the configured events at set points of each swing.
/// </summary>
public class Pendolo : MonoBehaviour
{
	private void AggiungiEvento()
	{
		// Grows the array by one default entry, so the new event starts with zero position, zero
		// minimum time and null lists; existing entries keep their order.
		Array.Resize<Pendolo.EventoAnimazione>(ref this.eventiAnimazione, this.eventiAnimazione.Length + 1);
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Only sets the flag; the inspector tooltip describes it as the way to stop the animation or
	/// keep it from starting on Start.
	/// </summary>
	public void SetIsPlaying(bool val)
	{
		this.isPlaying = val;
	}

	private void BottonePlayOneShot()
	{
	}

	public void PlayOneShot()
	{
	}

	private IEnumerator PlayOneShotCoroutine()
	{
		return default(IEnumerator);
	}

	private void Reset()
	{
	}

	private void OnValidate()
	{
	}

	[Tooltip("Per bloccare l'animazione o per non farla partire onStart()")]
	public bool isPlaying;

	[SerializeField]
	[Tooltip("Asse sul quale ruotare l'oggetto")]
	[Space(10f)]
	private Asse asseRotazione;

	[Tooltip("Angolo di rotazione. Considera che l'ampiezza parte dal centro")]
	public float angolo;

	[Tooltip("Velocita di rotazione sull'asse scelta")]
	public float velocita;

	[Tooltip("Non segue la Time.timeScale. Utile per UI")]
	public bool timeIndipendent;

	[Tooltip("Curva di easing dell'animazione")]
	public AnimationCurve curva;

	[Tooltip("Per aggiungere delay alle animazioni. Utile per esempio per un battito cardiaco (TumTum-Pausa-TumTum)")]
	public float pausaTraAnimazioni;

	[Tooltip("Per aggiungere offset alle animazioni. Utile quando ci sono oggetti uno di fianco all'altro")]
	[Range(0f, 1f)]
	public float offsetAnimazione;

	[ReadOnly]
	[RangeStackable(0, 1f)]
	public float percentualeProgresso;

	[SerializeField]
	[ButtonInspector("BottonePlayOneShot", "Play", 0f, 1f, 1.8f, false, false, false)]
	[Space(10f)]
	[EnableInPlayMode(true)]
	private bool inspector_bottone_PlayOneShot;

	[Header("Eventi chiamati nell'animazione")]
	[Space(10f)]
	[Reordable]
	public Pendolo.EventoAnimazione[] eventiAnimazione;

	[SerializeField]
	[ButtonInspector("AggiungiEvento", null, 0f, 1f, 1.8f, false, false, false)]
	private bool inspector_bottone_54;

	private Transform trans;

	private float tempo;

	private float valoreParametro;

	private float currentKeyframe;

	private float oldPercentualeProgresso;

	private float tempoNormalizzato;

	private float deltaTime;

	private float timerPausaTraAnimazioni;

	private bool animazioneOneShotConclusa;

	/// <summary>
	/// One trigger point in the animation with the objects and components to switch and the event
	/// to invoke.
	/// </summary>
	public struct EventoAnimazione
	{
		public float posizioneNellAnimazione;

		public float tempoMinimoTraLeAttivazioni;

		public List<GameObject> oggettiDaAttivare;

		public List<GameObject> oggettiDaDisattivare;

		public List<Behaviour> componentiDaAttivare;

		public List<Behaviour> componentiDaDisattivare;

		public UnityEvent eventoDaRichiamare;
	}
}
