/*
 * Swings the object back and forth around its starting rotation and fires events whenever the
 * swing passes set points. Start records the transform and its starting angles. Update advances a
 * phase value, turns it into a 0–1 progress through a ping-pong and the easing curve, and maps
 * that progress to an angle between -angolo and +angolo on the chosen axis. Each completed swing
 * can start a pause, and PlayOneShot uses the same completion to run one swing and then restore
 * the pose. Events compare the previous and current progress, so they fire on crossings in either
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Pendolo : MonoBehaviour
{
	private void AggiungiEvento()
	{
		// Grows the event array by one default entry. Update reallocates ultimeAttivazioni when
		// its length no longer matches, so earlier activation times are dropped.
		Array.Resize<Pendolo.EventoAnimazione>(ref this.eventiAnimazione, this.eventiAnimazione.Length + 1);
	}

	private void Start()
	{
		this.trans = base.transform;
		this.rotazioneIniziale = this.trans.localEulerAngles;
		// Holds one last-activation time per event, all starting at 0. An event whose minimum
		// interval is longer than the current Time.time is skipped until that much time has
		// passed.
		this.ultimeAttivazioni = new float[this.eventiAnimazione != null ? this.eventiAnimazione.Length : 0];
	}

	private void Update()
	{
		this.deltaTime = this.timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!this.isPlaying || this.trans == null)
			return;
		if (this.timerPausaTraAnimazioni > 0f)
		{
			// While the pause runs, tempo does not advance, so the object holds its last pose.
			this.timerPausaTraAnimazioni -= this.deltaTime;
			return;
		}

		// One swing goes from one side to the other and back (tempo 0 to 2); the pause comes after
		// each swing.
		float tempoPrecedente = this.tempo;
		this.tempo += this.deltaTime * this.velocita;
		// This is true once tempo crosses a multiple of 2. For example, going from 1.9 to 2.05,
		// Floor gives 0 and then 1. The pose for this frame is still applied, and the pause takes
		// effect on the next Update.
		if (Mathf.Floor(this.tempo / 2f) > Mathf.Floor(tempoPrecedente / 2f))
		{
			this.timerPausaTraAnimazioni = this.pausaTraAnimazioni;
			this.animazioneOneShotConclusa = true;
		}
		// PingPong with length 1 rises from 0 to 1 and falls back over each 2 units of tempo. An
		// offset of 0.25 adds 0.5, so that object starts at the top while one with offset 0 starts
		// at the bottom.
		this.tempoNormalizzato = Mathf.PingPong(this.tempo + this.offsetAnimazione * 2f, 1f);
		this.oldPercentualeProgresso = this.percentualeProgresso;
		this.percentualeProgresso = this.curva.Evaluate(this.tempoNormalizzato);
		// The lerp is unclamped, so curve values outside 0–1 swing past the angle. With angolo 30,
		// progress 0 gives -30, 0.5 gives 0 and 1 gives +30, and the result is added to the
		// starting angles along the axis vector.
		this.valoreParametro = Mathf.LerpUnclamped(-this.angolo, this.angolo, this.percentualeProgresso);
		this.trans.localEulerAngles = this.rotazioneIniziale + this.asseRotazione.ottieniValori() * this.valoreParametro;

		if (this.eventiAnimazione == null)
			return;
		if (this.ultimeAttivazioni == null || this.ultimeAttivazioni.Length != this.eventiAnimazione.Length)
			this.ultimeAttivazioni = new float[this.eventiAnimazione.Length];
		for (int i = 0; i < this.eventiAnimazione.Length; i++)
		{
			Pendolo.EventoAnimazione evento = this.eventiAnimazione[i];
			float soglia = evento.posizioneNellAnimazione;
			// Crossings in both directions count, so a threshold inside the swing fires once going
			// out and once coming back. Equality counts only on arrival, so resting on the
			// threshold does not fire again.
			bool passato = (this.oldPercentualeProgresso < soglia && this.percentualeProgresso >= soglia) || (this.oldPercentualeProgresso > soglia && this.percentualeProgresso <= soglia);
			// The interval is measured with Time.time, which follows timeScale even when
			// timeIndipendent is set.
			if (!passato || Time.time - this.ultimeAttivazioni[i] < evento.tempoMinimoTraLeAttivazioni)
				continue;
			this.ultimeAttivazioni[i] = Time.time;
			// evento is a copy of the struct, but its lists and UnityEvent are references, so
			// these calls act on the configured objects.
			evento.oggettiDaAttivare?.ForEach(o => o.SetActive(true));
			evento.oggettiDaDisattivare?.ForEach(o => o.SetActive(false));
			evento.componentiDaAttivare?.ForEach(c => c.enabled = true);
			evento.componentiDaDisattivare?.ForEach(c => c.enabled = false);
			evento.eventoDaRichiamare?.Invoke();
		}
	}

	public void SetIsPlaying(bool val)
	{
		this.isPlaying = val;
	}

	private void BottonePlayOneShot()
	{
		if (Application.isPlaying)
			this.PlayOneShot();
	}

	public void PlayOneShot()
	{
		// Stops any coroutine on this component, including an earlier one-shot, before resetting
		// the phase.
		base.StopAllCoroutines();
		base.StartCoroutine(this.PlayOneShotCoroutine());
	}

	private IEnumerator PlayOneShotCoroutine()
	{
		// One swing, then the object stops back where it started.
		this.tempo = 0f;
		this.timerPausaTraAnimazioni = 0f;
		this.animazioneOneShotConclusa = false;
		this.isPlaying = true;
		// Update sets this flag when tempo reaches 2, which is one full out-and-back swing at the
		// current speed.
		while (!this.animazioneOneShotConclusa)
			yield return null;
		this.isPlaying = false;
		// Puts back the starting pose instead of leaving the last swing pose.
		this.trans.localEulerAngles = this.rotazioneIniziale;
	}

	private void Reset()
	{
		this.isPlaying = true;
		this.asseRotazione = Asse.Z;
		this.angolo = 30f;
		this.velocita = 1f;
		this.timeIndipendent = false;
		this.curva = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
		this.pausaTraAnimazioni = 0f;
		this.offsetAnimazione = 0f;
		this.eventiAnimazione = new Pendolo.EventoAnimazione[0];
	}

	private void OnValidate()
	{
		// Keeps the offset within one full period and blocks negative speed.
		this.offsetAnimazione = Mathf.Clamp01(this.offsetAnimazione);
		if (this.velocita < 0f)
			this.velocita = 0f;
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

	private Vector3 rotazioneIniziale;

	private float[] ultimeAttivazioni;

	[Serializable]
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
