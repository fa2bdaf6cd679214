/*
 * Animates the object's position along an easing curve as a progress value t advances from 0 to 1.
 * PlayOneShot starts a coroutine that advances t and toggles isPlaying. While isPlaying is set,
 * Update maps t through the curve and moves the object, either between two transforms or from a
 * captured start position along vettore. It then fires the events whose thresholds progress has
 * just crossed. RectTransforms are moved by their anchored position.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

public class Muovi : MonoBehaviour
{
	private bool IsMovimentoTransform()
	{
		return this.tipoMovimento == Muovi.TipoMovimento.Transform;
	}

	private void Start()
	{
		this.t = 0f;
		this.trans = base.transform;
		this.rectTrans = (this.trans as RectTransform);
		this.hasRectTrans = (this.rectTrans != null);
	}

	/// <summary>
	/// Inspector button target that grows the event array by one default slot.
	/// </summary>
	private void AggiungiEvento()
	{
		Array.Resize<EventoAnimazione>(ref this.eventiAnimazione, this.eventiAnimazione.Length + 1);
	}

	private void Update()
	{
		// Read before the isPlaying check so that the coroutine, which resumes after Update each
		// frame, always advances t by the current frame's delta.
		this.deltaTime = this.timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!this.isPlaying || this.trans == null)
			return;
		if (!this.partenzaPresa)
		{
			// The start position is captured once, on the first playing frame, and reused as the
			// origin for vettore. For a RectTransform, the Vector2 anchored position becomes a
			// Vector3 with z equal to 0.
			this.partenza = this.hasRectTrans ? (Vector3)this.rectTrans.anchoredPosition : (this.isLocale ? this.trans.localPosition : this.trans.position);
			this.partenzaPresa = true;
		}

		// t runs from 0 to 1 while a PlayOneShot plays; the offset shifts it along the curve.
		float k = this.offsetAnimazione > 0f ? Mathf.Repeat(this.t + this.offsetAnimazione, 1f) : this.t;
		// Offset example: t 0.8 with offset 0.3 samples the curve at 0.1, because Repeat wraps
		// into [0, 1). With offset 0, t is used as is. The curve value can leave [0, 1], and both
		// LerpUnclamped and the vettore scaling follow it past the endpoints.
		this.percentualeProgresso = this.curva.Evaluate(k);

		if (this.IsMovimentoTransform())
			this.trans.position = Vector3.LerpUnclamped(this.posizioneIniziale.position, this.posizioneFinale.position, this.percentualeProgresso);
		else if (this.hasRectTrans)
			this.rectTrans.anchoredPosition = this.partenza + this.vettore * this.percentualeProgresso;
		else if (this.isLocale)
			this.trans.localPosition = this.partenza + this.vettore * this.percentualeProgresso;
		else
			this.trans.position = this.partenza + this.vettore * this.percentualeProgresso;

		if (this.eventiAnimazione != null)
		{
			foreach (EventoAnimazione evento in this.eventiAnimazione)
			{
				// An event fires only when progress crosses its threshold upward between two
				// frames. With previous 0.4, current 0.55 and threshold 0.5, it fires. Staying at
				// or above 0.5 does not fire it again until progress drops below the threshold.
				if (evento != null && evento.evento != null && this.oldPercentualeProgresso < evento.percentualeProgresso && this.percentualeProgresso >= evento.percentualeProgresso)
					evento.evento.Invoke();
			}
		}
		this.oldPercentualeProgresso = this.percentualeProgresso;
	}

	private void BottonePlayOneShot()
	{
		this.PlayOneShot();
	}

	public void PlayOneShot()
	{
		// Stopping earlier coroutines leaves only one coroutine advancing t.
		base.StopAllCoroutines();
		base.StartCoroutine(this.PlayOneShotCoroutine());
	}

	/// <summary>
	/// Sets isPlaying, then advances t by velocita times deltaTime each frame until it reaches 1.
	/// Pinning t to 1 and waiting one more frame lets Update evaluate the end of the curve before
	/// isPlaying is cleared.
	/// </summary>
	private IEnumerator PlayOneShotCoroutine()
	{
		this.isPlaying = true;
		yield return null;
		while (this.t < 1f)
		{
			this.t += this.deltaTime * this.velocita;
			yield return null;
		}
		this.t = 1f;
		yield return null;
		this.isPlaying = false;
		yield break;
	}

	public void SetIsPlaying(bool val)
	{
		this.isPlaying = val;
	}

	/// <summary>
	/// Keeps offsetAnimazione within [0, 1] whenever it is edited in the Inspector.
	/// </summary>
	private void OnValidate()
	{
		if (this.offsetAnimazione < 0f)
		{
			this.offsetAnimazione = 0f;
		}
		if (this.offsetAnimazione > 1f)
		{
			this.offsetAnimazione = 1f;
		}
	}

	private void Reset()
	{
		this.tipoMovimento = Muovi.TipoMovimento.Vector3;
		this.isLocale = false;
		this.posizioneIniziale = null;
		this.posizioneFinale = null;
		this.velocita = 1f;
		this.timeIndipendent = false;
		this.curva = new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0f, 0f),
			new Keyframe(1f, 1f)
		});
		this.pausaTraAnimazioni = 0f;
		this.animazioneOneShotConclusa = false;
		this.percentualeProgresso = 0f;
		this.oldPercentualeProgresso = 0f;
		this.offsetAnimazione = 0f;
		this.eventiAnimazione = new EventoAnimazione[]
		{
			new EventoAnimazione()
		};
	}

	[Tooltip("Per bloccare l'animazione o per non farla partire onStart()")]
	public bool isPlaying = true;

	[Space(10f)]
	[Tooltip("Vector3 = usa un vettore dalla posizione iniziale\nTransform = usa due transform come limiti massimi")]
	public Muovi.TipoMovimento tipoMovimento;

	[Tooltip("Usa le coordinate locali?")]
	[EnableIf("!IsMovimentoTransform", false)]
	public bool isLocale;

	[EnableIf("!IsMovimentoTransform", false)]
	[Tooltip("Spostamento dalla posizione iniziale")]
	public Vector3 vettore;

	[EnableIf("IsMovimentoTransform", false)]
	[Tooltip("Posizione iniziale")]
	public Transform posizioneIniziale;

	[Tooltip("Posizione finale")]
	[EnableIf("IsMovimentoTransform", false)]
	public Transform posizioneFinale;

	[Tooltip("Velocita dell'animazione. Più è alte, più è veloce")]
	[Space(10f)]
	public float velocita = 1f;

	[Tooltip("Non segue la Time.timeScale. Utile per UI")]
	public bool timeIndipendent;

	[Tooltip("Curva di easing dell'animazione")]
	public AnimationCurve curva;

	[Tooltip("Per aggiungere delay alle animazioni. Utile per esempio per un battito cardiaco (TumTum-Pausa-TumTum)")]
	public float pausaTraAnimazioni;

	[Tooltip("Per aggiungere offset alle animazioni. Utile quando ci sono oggetti uno di fianco all'altro")]
	[Range(0f, 1f)]
	public float offsetAnimazione;

	[RangeStackable(0, 1f)]
	[ReadOnly]
	public float percentualeProgresso;

	[EnableInPlayMode(true)]
	[ButtonInspector("BottonePlayOneShot", "Play", 0f, 1f, 1.8f, false, false, false)]
	[Space(10f)]
	[SerializeField]
	private bool inspector_bottone_PlayOneShot;

	[Space(10f)]
	[Reordable]
	[Header("Eventi chiamati nell'animazione")]
	public EventoAnimazione[] eventiAnimazione;

	[ButtonInspector("AggiungiEvento", null, 0f, 1f, 1.8f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_54;

	private float tempo;

	private Transform trans;

	private float t;

	private float tempoPausa;

	private float deltaTime;

	private float timerPausaTraAnimazioni;

	private float valoreParametro;

	private bool animazioneOneShotConclusa;

	private float oldPercentualeProgresso;

	private RectTransform rectTrans;

	private bool hasRectTrans;

	private Vector3 partenza;

	private bool partenzaPresa;

	public enum TipoMovimento
	{
		Vector3,
		Transform
	}
}
