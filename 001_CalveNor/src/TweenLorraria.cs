global using TweeningManager = Lorraria.LorrariaTween;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The one tween engine: Tween.cs is the tween, LorrariaTween.cs the manager that lists and updates
// the tweens (Tween.cs calls it TweeningManager). This part joins the two.

namespace Lorraria;

/// <summary>
/// Curve: the tween goes once from start to end. PingPong: there and back, once per repetition.
/// </summary>
public enum AnimationType
{
	Curve,
	PingPong
}

public enum tipoAggiornamento
{
	UPDATE,
	FIXEDUPDATE
}

/// <summary>
/// A tweened value, read as the type the tween animates.
/// </summary>
public struct ValoreTween
{
	public float valoreFloat;
	public Vector3 vettore;
	public Quaternion quaternione;
	public Color colore;

	public static implicit operator float(ValoreTween v) => v.valoreFloat;
	public static implicit operator Vector3(ValoreTween v) => v.vettore;
	public static implicit operator Vector2(ValoreTween v) => v.vettore;
	public static implicit operator Quaternion(ValoreTween v) => v.quaternione;
	public static implicit operator Color(ValoreTween v) => v.colore;
}

public partial class Tween
{
	public static int tweenGenerati;

	public List<GameObject> gameObjects = new List<GameObject>();
	public object datiAggiuntivi;
	public float ritardo => delay;
	public bool pausa => inPausa;
	public bool camminataTerminata => completato || prontoPerEssereEliminato;

	public Action<Vector3> eventoOnUpdateVector3;
	public Action<Vector2> eventoOnUpdateVector2;

	private AnimationType tipoAnimazione = AnimationType.Curve;
	private int ripetizioni = 1;
	private Action<ValoreTween> callback;
	private Type tipoValore;
	private object bersaglio;
	private object[] parametri = new object[0];
	private bool iniziato;
	private bool avanzatoInQuestoAggiornamento;
	private float valoreCurvaPrecedente;

	/// <summary>
	/// Calls metodoDaInvocare after ritardo seconds; it starts at once.
	/// </summary>
	public Tween(GameObject gameObject, Action<ValoreTween> metodoDaInvocare, float tempo, float ritardo)
		: this(gameObject, TipoTween.DelayedCall, tempo, 0)
	{
		callback = metodoDaInvocare;
		lorrariaTween = LorrariaTween.Animazione.DelayedCall;
		SetDelay(ritardo);
		Inizia();
	}

	/// <summary>
	/// A value tween: dati holds, in any order, the AnimationType, curve and repetitions, then the
	/// start and end values (object[]) and their Type. callback receives the value each update.
	/// </summary>
	public Tween(GameObject gameObject, Action<ValoreTween> callback, TipoTween tipoTween, float tempo, float ritardo, float valore, params object[] dati)
		: this(gameObject, tipoTween, tempo, valore, dati)
	{
		this.callback = callback;
		SetDelay(ritardo);
	}

	/// <summary>
	/// A colour, alpha or volume tween of bersaglio (a Graphic, SpriteRenderer, TextMesh, Renderer,
	/// Material, CanvasGroup or AudioSource); its first datum is the value to reach.
	/// </summary>
	public Tween(GameObject gameObject, object bersaglio, TipoTween tipoTween, float tempo, float ritardo, float valore, params object[] dati)
		: this(gameObject, tipoTween, tempo, valore, dati)
	{
		this.bersaglio = bersaglio;
		SetDelay(ritardo);
	}

	public Tween(GameObject gameObject, TipoTween tipoTween, float tempo, float valore, params object[] dati)
	{
		this.gameObject = gameObject;
		transform = gameObject != null ? gameObject.transform : null;
		if (gameObject != null)
			gameObjects.Add(gameObject);
		this.tipoTween = tipoTween;
		this.tempo = tempo;
		valoreFloatDaRaggiungere = valore;
		parametri = dati ?? new object[0];
		datiAggiuntivi = parametri;
		lorrariaTween = LorrariaTween.Animation;
		foreach (object dato in parametri)
		{
			if (dato is AnimationType tipo)
				tipoAnimazione = tipo;
			else if (dato is AnimationCurve curva)
				curvaAnimazione = curva;
			else if (dato is int numero)
				ripetizioni = Mathf.Max(1, numero);
			else if (dato is Type tipoDato)
				tipoValore = tipoDato;
			else if (dato is string proprieta)
				nomeProprietaColore = proprieta;
		}
	}

	private T Dato<T>(int indice = 0)
	{
		foreach (object dato in parametri)
		{
			if (dato is T valore && indice-- == 0)
				return valore;
		}
		return default(T);
	}

	private static Vector3 V(Quaternion q) => new Vector3(q.x, q.y, q.z);

	private static Quaternion Q(Vector3 v) => new Quaternion(v.x, v.y, v.z, 0);

	private void Da(Vector3 inizio, Vector3 fine)
	{
		valoreQuaternioneIniziale = Q(inizio);
		valoreQuaternioneDaRaggiungere = Q(fine);
	}

	/// <summary>
	/// Lists the tween with the manager (which starts it) and returns it; a second call does nothing.
	/// </summary>
	public Tween Inizia()
	{
		if (iniziato)
			return this;
		if (!LorrariaTween.Instance.listaTween.Contains(this))
		{
			LorrariaTween.Instance.AggiungiTween(this);
			return this;
		}

		iniziato = true;
		id = ++tweenGenerati;
		tempoCreazione = Time.time;
		if (curvaAnimazione == null)
			curvaAnimazione = LorrariaTween.Instance.curvaAnimazioneLineare ?? AnimationCurve.Linear(0f, 0f, 1f, 1f);
		PrendiValoriIniziali();
		return this;
	}

	/// <summary>
	/// Takes the start from the object as it is now and the end from the tween's data.
	/// </summary>
	private void PrendiValoriIniziali()
	{
		switch (tipoTween)
		{
			case TipoTween.Muovi:
				if (Dato<CurvaBezier>() != null)
				{
					curvaBezierMovimento = Dato<CurvaBezier>();
					lorrariaTween = LorrariaTween.PositionBezier;
				}
				else
				{
					lorrariaTween = LorrariaTween.Translate;
					Da(transform.position, Dato<Vector3>());
				}
				break;
			case TipoTween.POSIZIONEX:
			case TipoTween.POSIZIONEY:
			case TipoTween.POSIZIONEZ:
				lorrariaTween = LorrariaTween.Translate;
				Da(transform.position, SuAsse(transform.position, (int)tipoTween - (int)TipoTween.POSIZIONEX, valoreFloatDaRaggiungere));
				break;
			case TipoTween.Salto:
				lorrariaTween = LorrariaTween.Translate;
				Da(transform.position, transform.position + Dato<Vector3>());
				break;
			case TipoTween.Scala:
				lorrariaTween = LorrariaTween.Scale;
				Da(transform.localScale, Dato<Vector3>());
				break;
			case TipoTween.SCALAX:
			case TipoTween.SCALAY:
			case TipoTween.SCALAZ:
				lorrariaTween = LorrariaTween.Scale;
				Da(transform.localScale, SuAsse(transform.localScale, (int)tipoTween - (int)TipoTween.SCALAX, valoreFloatDaRaggiungere));
				break;
			case TipoTween.Punch:
				// Up to the punch scale and back: one PingPong.
				lorrariaTween = LorrariaTween.Scale;
				tipoAnimazione = AnimationType.PingPong;
				if (parametri.Length > 0 && parametri[0] is Vector3 punch)
					Da(transform.localScale, punch);
				else
					Da(Vector3.one * Dato<float>(1), Vector3.one * Dato<float>());
				break;
			case TipoTween.Ruota:
				lorrariaTween = LorrariaTween.Rotate;
				valoreQuaternioneIniziale = transform.rotation;
				valoreQuaternioneDaRaggiungere = parametri.Length > 0 && parametri[0] is Quaternion rotazione ? rotazione : Quaternion.Euler(Dato<Vector3>());
				break;
			case TipoTween.ROTAZIONEX:
			case TipoTween.ROTAZIONEY:
			case TipoTween.ROTAZIONEZ:
				lorrariaTween = LorrariaTween.Rotate;
				valoreQuaternioneIniziale = transform.rotation;
				valoreQuaternioneDaRaggiungere = Quaternion.Euler(SuAsse(transform.eulerAngles, (int)tipoTween - (int)TipoTween.ROTAZIONEX, valoreFloatDaRaggiungere));
				break;
			case TipoTween.POSIZIONELOCALESHAKE:
				IniziaShake();
				break;
			case TipoTween.Colore:
			case TipoTween.Alfa:
			case TipoTween.Audio:
				IniziaBersaglio();
				break;
			case TipoTween.Default:
				// A float runs from its start to its end; other values follow the share from 0 to 1.
				object[] valori = Dato<object[]>() ?? new object[0];
				lorrariaTween = LorrariaTween.ValoreFloat;
				bool valoreFloat = tipoValore == null || tipoValore == typeof(float);
				valoreFloatIniziale = valoreFloat && valori.Length > 1 ? Convert.ToSingle(valori[0]) : 0f;
				valoreFloatDaRaggiungere = valoreFloat && valori.Length > 1 ? Convert.ToSingle(valori[1]) : 1f;
				eventoOnUpdate = () => callback?.Invoke(ValoreAttuale());
				break;
		}

		// Values, colours, alphas, volumes and shakes follow the curve's share from 0 to 1.
		if (lorrariaTween == LorrariaTween.Animation)
		{
			lorrariaTween = LorrariaTween.ValoreFloat;
			valoreFloatIniziale = 0f;
			valoreFloatDaRaggiungere = 1f;
		}
	}

	/// <summary>
	/// A Vector3 start (position, scale).
	/// </summary>
	public Tween SetFrom(float x, float y, float z)
	{
		hasSetFrom = true;
		valoreQuaternioneIniziale = Q(new Vector3(x, y, z));
		return this;
	}

	private static Vector3 SuAsse(Vector3 vettore, int asse, float valore)
	{
		vettore[asse] = valore;
		return vettore;
	}

	/// <summary>
	/// The value of a value tween now, between the start and end it was given; vectors and colours
	/// are also kept in the tween's quaternion and colour values.
	/// </summary>
	private ValoreTween ValoreAttuale()
	{
		object[] valori = Dato<object[]>() ?? new object[0];
		float k = valoreFloatTweening;
		ValoreTween valore = new ValoreTween();
		valore.valoreFloat = valoreFloatTweening;
		if (valori.Length < 2)
			return valore;
		if (tipoValore == typeof(Color))
		{
			valoreColoreTweening = Color.LerpUnclamped((Color)valori[0], (Color)valori[1], k);
			valore.colore = valoreColoreTweening;
		}
		else if (tipoValore == typeof(Vector3) || tipoValore == typeof(Vector2))
		{
			Vector3 inizio = valori[0] is Vector2 inizio2 ? (Vector3)inizio2 : (Vector3)valori[0];
			Vector3 fine = valori[1] is Vector2 fine2 ? (Vector3)fine2 : (Vector3)valori[1];
			valore.vettore = Vector3.LerpUnclamped(inizio, fine, k);
			valoreQuaternioneTweening = Q(valore.vettore);
		}
		return valore;
	}

	private void IniziaShake()
	{
		Vector3 posizioneIniziale = parametri.Length > 1 && parametri[1] is Vector3 posizione ? posizione : transform.localPosition;
		Vector3 modificatoreAssi = parametri.Length > 2 && parametri[2] is Vector3 modificatore ? modificatore : Vector3.one;
		float magnitudine = Dato<float>();
		// The shake fades out with the curve, back to where it started.
		eventoOnUpdate = () =>
		{
			float forza = magnitudine * (1f - percentualeProgresso);
			transform.localPosition = posizioneIniziale + Vector3.Scale(UnityEngine.Random.insideUnitSphere * forza, modificatoreAssi);
		};
	}

	/// <summary>
	/// Colour, alpha and volume read the target's value now and write it each update. Renderers
	/// and materials go through the material colour kind.
	/// </summary>
	private void IniziaBersaglio()
	{
		listaMaterialiSulRenderer = new Material[0];
		listaMaterialiSulRendererChildren = new Material[0][];
		bool alfa = tipoTween == TipoTween.Alfa;
		float alfaDaRaggiungere = alfa ? Dato<float>() : 0f;
		float volumeDaRaggiungere = valoreFloatDaRaggiungere;
		Color coloreDaRaggiungere = Dato<Color>();
		if (string.IsNullOrEmpty(nomeProprietaColore))
			nomeProprietaColore = "_Color";

		switch (bersaglio)
		{
			case Material materiale:
				lorrariaTween = LorrariaTween.Color;
				usaSharedMaterial = true;
				myMaterial = materiale;
				valoreColoreIniziale = materiale.color;
				break;
			case Graphic graphic:
				Impostatore(graphic.color, c => graphic.color = c);
				break;
			case SpriteRenderer sprite:
				Impostatore(sprite.color, c => sprite.color = c);
				break;
			case TextMesh testo:
				Impostatore(testo.color, c => testo.color = c);
				break;
			case CanvasGroup gruppo:
				float alfaIniziale = gruppo.alpha;
				eventoOnUpdate = () => gruppo.alpha = Mathf.LerpUnclamped(alfaIniziale, alfaDaRaggiungere, valoreFloatTweening);
				return;
			case AudioSource sorgente:
				float volumeIniziale = sorgente.volume;
				eventoOnUpdate = () => sorgente.volume = Mathf.LerpUnclamped(volumeIniziale, volumeDaRaggiungere, valoreFloatTweening);
				return;
			case Renderer renderer:
				lorrariaTween = LorrariaTween.Color;
				listaMaterialiSulRenderer = renderer.materials;
				valoreColoreIniziale = listaMaterialiSulRenderer.Length > 0 ? listaMaterialiSulRenderer[0].GetColor(nomeProprietaColore) : Color.white;
				break;
		}
		valoreColoreDaRaggiungere = alfa ? new Color(valoreColoreIniziale.r, valoreColoreIniziale.g, valoreColoreIniziale.b, alfaDaRaggiungere) : coloreDaRaggiungere;
	}

	private void Impostatore(Color coloreAttuale, Action<Color> imposta)
	{
		valoreColoreIniziale = coloreAttuale;
		eventoOnUpdate = () => imposta(Color.LerpUnclamped(valoreColoreIniziale, valoreColoreDaRaggiungere, valoreFloatTweening));
	}

	/// <summary>
	/// Runs the tween on the manager's update (or fixed update, with runOnFixedUpdate).
	/// </summary>
	public void Aggiorna(tipoAggiornamento tipo)
	{
		if ((tipo == tipoAggiornamento.FIXEDUPDATE) != runOnFixedUpdate)
			return;
		if (prontoPerEssereEliminato)
		{
			LorrariaTween.Instance.RimuoviTween(this);
			return;
		}

		deltaTime = GetDeltaTime();
		Update();
		// A completed tween empties its slot in the list; the list keeps no empty slots.
		LorrariaTween.Instance.listaTween.RemoveAll(t => t == null);
	}

	/// <summary>
	/// Progress share of this update for the whole tween (every repetition).
	/// </summary>
	private void Avanza()
	{
		float durata = tempo * ripetizioni;
		percentualeProgresso = durata > 0 ? Mathf.Min(1f, percentualeProgresso + deltaTime / durata) : 1f;
		avanzatoInQuestoAggiornamento = true;
	}

	/// <summary>
	/// The curve at the progress: each repetition runs it once, PingPong there and back.
	/// </summary>
	private float ValoreCurva()
	{
		float fase = percentualeProgresso * ripetizioni;
		float t = percentualeProgresso >= 1f ? 1f : fase - Mathf.Floor(fase);
		if (tipoAnimazione == AnimationType.PingPong)
			t = percentualeProgresso >= 1f ? 0f : 1f - Mathf.Abs(2f * t - 1f);
		return curvaAnimazione != null ? curvaAnimazione.Evaluate(t) : t;
	}

	/// <summary>
	/// The manager's MetodoTweening: advances the tween and gives its value (for additive tweens,
	/// what to add this update).
	/// </summary>
	internal ValoreTween CalcolaValore()
	{
		Avanza();
		float k = ValoreCurva();
		float passo = k - valoreCurvaPrecedente;
		valoreCurvaPrecedente = k;
		ValoreTween valore = new ValoreTween();
		Vector3 inizio = V(valoreQuaternioneIniziale);
		Vector3 fine = V(valoreQuaternioneDaRaggiungere);
		switch (lorrariaTween)
		{
			case LorrariaTween.Animazione.Translate:
			case LorrariaTween.Animazione.Scale:
				valore.vettore = isAdditivo ? (fine - inizio) * passo : Vector3.LerpUnclamped(inizio, fine, k);
				break;
			case LorrariaTween.Animazione.Rotate:
				valore.quaternione = Quaternion.SlerpUnclamped(valoreQuaternioneIniziale, valoreQuaternioneDaRaggiungere, k);
				break;
			case LorrariaTween.Animazione.Color:
				valoreColoreTweening = isAdditivo ? (valoreColoreDaRaggiungere - valoreColoreIniziale) * passo : Color.LerpUnclamped(valoreColoreIniziale, valoreColoreDaRaggiungere, k);
				valore.colore = valoreColoreTweening;
				break;
			default:
				valore.valoreFloat = isAdditivo ? (valoreFloatDaRaggiungere - valoreFloatIniziale) * passo : Mathf.LerpUnclamped(valoreFloatIniziale, valoreFloatDaRaggiungere, k);
				break;
		}
		return valore;
	}

	/// <summary>
	/// Advances the tweens whose value the manager did not compute (curve animations, delays,
	/// bezier paths); a curve animation's value is the curve at that progress.
	/// </summary>
	private void ProcessaCurvaAnimazione()
	{
		if (!avanzatoInQuestoAggiornamento)
		{
			Avanza();
			if (lorrariaTween == LorrariaTween.Animation)
				valoreFloatTweening = ValoreCurva();
		}
		avanzatoInQuestoAggiornamento = false;
	}

	/// <summary>
	/// With local coordinates the start and end of a move or rotation are taken in the parent's space.
	/// </summary>
	private void CorreggiCoordinateLocali()
	{
		if (!localCoordinate || transform == null)
			return;
		if (lorrariaTween == LorrariaTween.Translate)
		{
			Vector3 fine = transform.parent != null ? transform.parent.InverseTransformPoint(V(valoreQuaternioneDaRaggiungere)) : V(valoreQuaternioneDaRaggiungere);
			Da(transform.localPosition, fine);
		}
		else if (lorrariaTween == LorrariaTween.Rotate)
		{
			valoreQuaternioneIniziale = transform.localRotation;
		}
	}

	private bool GetSharedMaterial()
	{
		return usaSharedMaterial;
	}

	private Material GetMyMaterial()
	{
		return myMaterial;
	}

	/// <summary>
	/// The manager learns the tween has finished: a delayed call makes its call.
	/// </summary>
	internal void Terminato()
	{
		if (lorrariaTween == LorrariaTween.Animazione.DelayedCall && completato)
			callback?.Invoke(new ValoreTween());
	}
}

public partial class LorrariaTween
{
	/// <summary>
	/// What a Tween animates.
	/// </summary>
	public enum Animazione
	{
		Animation,
		Translate,
		Scale,
		Rotate,
		Color,
		ValoreFloat,
		PositionBezier,
		RectTransformSize,
		RectTransformAnchored,
		Delay,
		DelayedCall
	}

	public const Animazione Animation = Animazione.Animation;
	public const Animazione Translate = Animazione.Translate;
	public const Animazione Scale = Animazione.Scale;
	public const Animazione Rotate = Animazione.Rotate;
	public const Animazione Color = Animazione.Color;
	public const Animazione ValoreFloat = Animazione.ValoreFloat;
	public const Animazione PositionBezier = Animazione.PositionBezier;
	public const Animazione RectTransformSize = Animazione.RectTransformSize;
	public const Animazione RectTransformAnchored = Animazione.RectTransformAnchored;
	public const Animazione Delay = Animazione.Delay;

	/// <summary>
	/// The manager; made on first use.
	/// </summary>
	public static new LorrariaTween instance => Instance;

	/// <summary>
	/// Materials at these indices and after take colour deltas while a delay runs.
	/// </summary>
	public int numeroMaterialiAggiuntiInscena;

	public AnimationCurve curvaLineare => curvaAnimazioneLineare;
	public AnimationCurve curvaDritta => curvaAnimazioneLineare;
	public AnimationCurve curvaConEntrata => curvaAnimazioneEsponenziale;
	public AnimationCurve curvaConUscita => curvaAnimazioneLogaritmica;
	public AnimationCurve curvaConEntrataEdUscita => curvaAnimazioneSmooth;
	public AnimationCurve curvaConEntrataFineMolto => curvaAnimazioneBackIn;
	public AnimationCurve curvaSpecialeZoomImmagine => curvaAnimazioneBackOut;

	public ValoreTween MetodoTweening(Tween tween)
	{
		return tween.CalcolaValore();
	}

	public void NotificaTweenCompletato(Tween tween)
	{
		tween.Terminato();
	}

	private static Tween __Colore(GameObject gameObject, Color coloreDaRaggiungere, float tempo)
	{
		return new Tween(gameObject, gameObject.GetComponent<Renderer>(), Tween.TipoTween.COLORE, tempo, 0, 0, coloreDaRaggiungere).Inizia();
	}

	private static Tween __Alpha(GameObject gameObject, float valoreDaRaggiungere, float tempo)
	{
		return new Tween(gameObject, gameObject.GetComponent<Renderer>(), Tween.TipoTween.ALPHA, tempo, 0, 0, valoreDaRaggiungere).Inizia();
	}
}
