/*
 * Animates a squash-and-stretch on the object's local scale from a looping phase in 0..1 that
 * Update advances and wraps. While playing, the phase becomes stretch through the curve or a
 * sine-based default, events fire when stretch rises past their thresholds, and Aggiorna turns
 * stretch into a scale whose X times Y stays 1, optionally moving the object to hold its base.
 * When not playing, Aggiorna still runs each frame with the current stretch. PlayOneShot starts
 * play and a coroutine stops it once the phase wraps.
 */
using System.Collections;
using UnityEngine;

public class SquashStretch : MonoBehaviour
{
	#region Impostazioni

	[Header("Impostazioni")]
	[Tooltip("-1 ciccione, 1 magro")]
	[SerializeField]
	[Range(-1.0f, 1.0f)]
	public float stretch;
	[Tooltip("La scala relativa massima che può assumere lo stretch/squash")]
	[SerializeField]
	[Range(1.0f, 10.0f)]
	public float modificatore;
	[Tooltip("L'asse di stretching")] public Asse asse;
	public bool mantieniPivotAllaBase;
	[Tooltip("Se TRUE in base alla velocita cambia la forma")]
	[Header("Fisica")]
	public bool isVelocityBased;
	[Tooltip("La velocità con cui cambia forma")]
	public float velocitaLerpVelocityBased;
	[Tooltip("1 = parallelo all'asse (+Y), -1 = direzione opposta (-Y)")]
	public float direzioneAsse; 
	#endregion

	#region Animazione
	[Tooltip("Per bloccare l'animazione o per non farla partire onStart()")]
	[Header("Animazione")]
	[Space(10.0f)]
	public bool isPlaying;
	[Tooltip("Velocita dell'animazione. Più è alta, più è veloce")]
	public float velocita;
	[Tooltip("Non segue la Time.timeScale. Utile per UI")]
	public bool timeIndipendent;
	[Tooltip("Curva di easing dell'animazione")]
	public AnimationCurve curva;
	[Tooltip("Per aggiungere delay alle animazioni. Utile per esempio per un battito cardiaco (TumTum-Pausa-TumTum)")]
	public float pausaTraAnimazioni;
	[Tooltip("Per aggiungere offset alle animazioni. Utile quando ci sono oggetti uno di fianco all'altro")]
	[Range(0.0f, 1.0f)]
	public float offsetAnimazione;

	#region Vari
	[ReadOnly]
	[RangeStackable(0, 1.0f)]
	public float percentualeProgresso;
	[SerializeField]
	[Space(10)]
	[ButtonInspector("BottonePlayOneShot", "Play", 0f, 1f, 1.8f, false, false, false)] private bool inspector_bottone_PlayOneShot;

	[Space(10)]
	[Header("Eventi chiamati nell'animazione")]
	[Reordable]
	public EventoAnimazione[] eventiAnimazione;
	[SerializeField][ButtonInspector("AggiungiEvento", null, 0f, 1f, 1.8f, false, false, false)] private bool inspector_bottone_54;

	private Transform trans;

	private float scalaMassima;
	private float scalaMinima;
	private float volume;
	private float deltaTime;
	private float timerPausaTraAnimazioni;
	private float oldPercentualeProgresso;
	private bool animazioneOneShotConclusa;
	/// <summary>
	/// Animation phase, started at offsetAnimazione so neighbours with different offsets run out of
	/// step.
	/// </summary>
	private float valoreParametro;

	private float deltaSpeed;
	private float wantedStretch;
	private Vector3 offsetPivot;

	#endregion
	#endregion

	private void Start()
	{
		trans = this.transform;
		valoreParametro = offsetAnimazione;
	}

	void AggiungiEvento()
	{
		if (eventiAnimazione == null)
			eventiAnimazione = new EventoAnimazione[1];
		else
		{
			EventoAnimazione temp = new EventoAnimazione();
			eventiAnimazione.AddToArray(temp);
			Tools.CollapseAll<EventoAnimazione>(ref eventiAnimazione);
		}
	}



	private void Update()
	{
		// With timeIndipendent each frame adds a fixed 0.01, ignoring timeScale and frame time: at
		// velocita 1 one loop takes 100 frames.
		deltaTime = timeIndipendent ? 0.01f : Time.deltaTime; // Cambio la usata in base a time/ts indipendent

		if (!isPlaying)
		{
			// Aggiorno anche se non è in play.
			Aggiorna();
			// Returning here freezes the phase, so a stopped animation resumes where it was.
			return;
		}

		// Avanzo il timestretch (l'offset è applicato una volta in Start)
		valoreParametro += deltaTime * velocita;

		// Sistemo la percentuale rimanente dell'offset
		if (valoreParametro >= 1.0f)
			valoreParametro = valoreParametro - 1.0f;
		else if (valoreParametro <= 0.0f)
			valoreParametro = 1.0f + valoreParametro;

		// Pausa tra le diverse animazioni (Pausa tra andata e ritorno)
		if (valoreParametro >= 0.99f || valoreParametro <= 0.01f)
		{
			// Within 0.01 of either end, Update returns before stretch, events and scale change
			// until the timer reaches pausaTraAnimazioni. The phase keeps advancing meanwhile, so
			// the hold also ends once it leaves the window. With a pause of 0, the first check
			// passes and no frame is held.
			timerPausaTraAnimazioni = timerPausaTraAnimazioni + deltaTime;

			if (timerPausaTraAnimazioni < pausaTraAnimazioni)
				return;
			else if (timerPausaTraAnimazioni >= pausaTraAnimazioni)
				timerPausaTraAnimazioni = 0.0f;
		}

		if (Application.isPlaying)
		{
            // A curve needs two or more keys. Otherwise sin(π·phase), which is 0 at both ends and
            // 1 at 0.5, goes through Tools.Exp with 3.
            if (curva != null && curva.length > 1)
				stretch = curva.Evaluate(valoreParametro);
			else
			
				stretch = Tools.Exp(Mathf.Sin(Mathf.PI * valoreParametro), 3);

			if (eventiAnimazione != null)
			{
                for (int i = 0; i < eventiAnimazione.Length; i++)
				{
                    if (eventiAnimazione[i] != null)
					{
						// oldPercentualeProgresso holds last frame's stretch, so an event fires
						// only when stretch rises through its threshold. With 0.5, going 0.4 then
						// 0.6 fires it, and falling back does not.
						if (stretch >= eventiAnimazione[i].percentualeAttivazione && oldPercentualeProgresso < eventiAnimazione[i].percentualeAttivazione)
							eventiAnimazione[i].evento.Invoke();
					}
				}
			}
		}

		// Aggiorno
		Aggiorna();

		//Aggiorno i vecchi valori
		oldPercentualeProgresso = stretch;

	}

	/// <summary>
	/// Gestisco la scalatura
	/// </summary>
	private void Aggiorna()
	{
		// Near-zero stretch leaves scale and position as they were instead of snapping to 1.
		if (Mathf.Abs(stretch) <= 0.001f)
            return;

		// Posiziono il pivot alla base se richiesto e modifico la scala in base a stretch 
		if (mantieniPivotAllaBase)
		{
			wantedStretch = 1.0f -  Mathf.Abs(stretch);
			// Shifts the object along its up axis by the offset for the current stretch, replacing
			// the offset applied on the previous call.
			Vector3 nuovoOffsetPivot = -transform.up * transform.localScale.y * direzioneAsse * (1 - Mathf.Abs(stretch)) / 2.0f;
			// The offset uses localScale.y from the previous call, since the new scale is written
			// below.
			this.transform.position = transform.position - offsetPivot + nuovoOffsetPivot;
			offsetPivot = nuovoOffsetPivot;
		}
		else
			wantedStretch = 1.0f +  Mathf.Abs(stretch);
		

		// Negative stretch uses the reciprocal, so opposite values mirror each other. With
		// modificatore 1, stretch 0.5 gives (0.67, 1.5, 1) on Y and -0.5 gives (1.5, 0.67, 1). For
		// negative stretch the denominator is at least 1, and Z is always written as 1.
		float fattore = stretch >= 0 ? stretch * modificatore + 1 : 1.0f / (1 - stretch * modificatore);
		if (asse == Asse.Y)
			trans.localScale = new Vector3(1.0f / fattore, fattore, 1);
		else if (asse == Asse.X)
			trans.localScale = new Vector3(fattore, 1.0f / fattore, 1);
	}


	void BottonePlayOneShot()
	{

		if (!Application.isPlaying)
		{
			Debug.LogWarning("Non funziona in edit mode!");
			return;
		}

		this.StartCoroutine(PlayOneShotCoroutine());
	}


	public void PlayOneShot()
	{
		this.StartCoroutine(PlayOneShotCoroutine());
	}

	public void Squash() => PlayOneShot();


	IEnumerator PlayOneShotCoroutine()
	{
		isPlaying = true;
		// Waits until Update wraps the parameter back, which marks the end of the cycle.
		float valorePrecedente = valoreParametro;
		// Only a wrap, such as 0.995 to 0.005, makes the phase smaller and ends this wait.
		while (valoreParametro >= valorePrecedente)
		{
			valorePrecedente = valoreParametro;
			yield return null;
		}
		isPlaying = false;

	}


	public void SetIsPlaying(bool val)
	{
		isPlaying = val;
	}


	void Reset()
	{
		// Popolo i parametri di default
		velocita = 1.0f;
		asse = Asse.Y;
		pausaTraAnimazioni = 0.0f;
		modificatore = 1.0f;
		stretch = 0;
		deltaTime = 0.01f;
		mantieniPivotAllaBase = true;

		if (this.GetComponent<Rigidbody>())
		{
			isVelocityBased = true;
			direzioneAsse = -1;
			velocitaLerpVelocityBased = 0.001f;
		}

		eventiAnimazione = new EventoAnimazione[1];
	}

	void OnValidate()
	{
		scalaMassima = 1 + modificatore;
		scalaMinima = 1 - modificatore;

		// Keeping velocita above zero keeps the phase moving forward, which the one-shot wait for
		// a wrap relies on.
		velocita = Mathf.Clamp(velocita, float.Epsilon, 20000);
		modificatore = Mathf.Clamp(modificatore, float.Epsilon, 20000);
		velocitaLerpVelocityBased = Mathf.Clamp(velocitaLerpVelocityBased, float.Epsilon, 20000);
		direzioneAsse = Mathf.Clamp(direzioneAsse, -1, 1);


		if (oldPercentualeProgresso > 1 - velocitaLerpVelocityBased && percentualeProgresso < velocitaLerpVelocityBased && !animazioneOneShotConclusa)
			animazioneOneShotConclusa = true;

		if (oldPercentualeProgresso < 1 + velocitaLerpVelocityBased && percentualeProgresso > 1 - velocitaLerpVelocityBased)
			animazioneOneShotConclusa = false;

		offsetAnimazione = Mathf.Clamp(offsetAnimazione, 0, 1);
	}
}
