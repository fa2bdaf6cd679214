/*
 * Turns optional animation values into targets for one element and tweens toward them. Each target
 * is computed from the element's initial state, which StatoInizialeElemento.Di records the first
 * time and returns unchanged afterwards. Because of this, repeated effects never build on each
 * other, and an unset value sends its part back to the start. Every target goes to
 * StatoInizialeElemento.Anima on its own channel: scale, movement, rotation or colour. Anima ends
 * any tween already running on that channel, then tweens from the current value or applies the
 * target at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What one animation changes: the values with impostato set; the others return to the element's
/// initial state.
/// </summary>
public partial class ParametriAnimazione
{
	/// <summary>
	/// Multiplies the initial scale; larghezza and altezza multiply the initial sizeDelta's x and
	/// y.
	/// </summary>
	public ValoreImpostabile<float> scala = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> larghezza = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> altezza = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> angolo = new ValoreImpostabile<float>();
	public ValoreImpostabile<Color> colore = new ValoreImpostabile<Color>();
	/// <summary>
	/// An offset from the initial local position, not from the current one.
	/// </summary>
	public ValoreImpostabile<Vector3> posizione = new ValoreImpostabile<Vector3>();
	/// <summary>
	/// Added on x and y only by the movement effect; CalcolaDestinazione ignores it.
	/// </summary>
	public PosizioneImpostabile posizioneInterna = new PosizioneImpostabile();

	/// <summary>
	/// Whether any of the values is set; the button works it out at start.
	/// </summary>
	[NonSerialized] public bool HaParametriImpostati;

	/// <summary>
	/// Reads and writes delay, the wait Anima puts before the tween starts.
	/// </summary>
	public float ritardo
	{
		get { return delay; }
		set { delay = value; }
	}

	/// <summary>
	/// Where the animation takes a value: scaled by scala, moved by posizione, turned by angolo
	/// (on z). With nothing set it stays where it is.
	/// </summary>
	public Vector3 CalcolaDestinazione(Vector3 valoreAttuale)
	{
		// Scale comes before the offset, so the offset is not scaled: (2,0,10) with scala 1.5,
		// posizione (1,1,0) and angolo 30 gives (3,0,15), then (4,1,15), then (4,1,45).
		Vector3 destinazione = valoreAttuale;
		if (scala.impostato)
			destinazione *= scala.valore;
		if (posizione.impostato)
			destinazione += posizione.valore;
		if (angolo.impostato)
			destinazione.z += angolo.valore;
		return destinazione;
	}

	/// <summary>
	/// A negative duration (the default -1) falls back to the field durata; 0 passes through, and
	/// with no delay Anima then applies the end at once.
	/// </summary>
	private float Durata(float duration) => duration >= 0 ? duration : durata;

	/// <summary>
	/// Scale (or width and height, with usaRectTransform) of the element, from statoIniziale's
	/// values when given; callbackDimensione receives the size reached.
	/// </summary>
	public void ApplicaEffetto(Bottone.Elemento.Scala scala, Action callback = null, bool animazioneIstantanea = false, ParametriAnimazione statoIniziale = null, float duration = -1f, Action<Vector2> callbackDimensione = null)
	{
		if (scala.elemento == null || scala.elemento.gameObject == null)
			return;
		// Records the initial state only if the element has none yet, so every later effect
		// measures against that same first state.
		StatoInizialeElemento stato = StatoInizialeElemento.Di(scala.elemento.gameObject, scala.elemento.graphic);
		Transform t = scala.elemento.gameObject.transform;
		if (scala.usaRectTransform && t is RectTransform rt)
		{
			// With statoIniziale given, the start is that parameter set's size instead of the
			// current one, so the element first snaps there and then eases to fine.
			Vector2 inizio = statoIniziale != null ? statoIniziale.Dimensione(stato) : rt.sizeDelta;
			// E.g. initial size (100,50) with larghezza 2 and altezza unset gives (200,50).
			Vector2 fine = Dimensione(stato);
			// callbackDimensione receives the size once the effect completes, and also on the
			// instant path after applica(1).
			stato.Anima(StatoInizialeElemento.Canale.Scala, k => rt.sizeDelta = Vector2.LerpUnclamped(inizio, fine, k), Durata(duration), delay, curva, animazioneIstantanea, () => { callback?.Invoke(); callbackDimensione?.Invoke(rt.sizeDelta); });
		}
		else
		{
			// E.g. initial scale (1,1,1) with scala 0.8 ends at (0.8,0.8,0.8).
			Vector3 inizio = statoIniziale != null ? statoIniziale.Scala(stato) : t.localScale;
			Vector3 fine = Scala(stato);
			stato.Anima(StatoInizialeElemento.Canale.Scala, k => t.localScale = Vector3.LerpUnclamped(inizio, fine, k), Durata(duration), delay, curva, animazioneIstantanea, () => { callback?.Invoke(); callbackDimensione?.Invoke(t.localScale); });
		}
	}

	public void ApplicaEffetto(Bottone.Elemento.Movimento movimento, Action callback = null, bool animazioneIstantanea = false)
	{
		if (movimento.elemento == null || movimento.elemento.gameObject == null)
			return;
		StatoInizialeElemento stato = StatoInizialeElemento.Di(movimento.elemento.gameObject, movimento.elemento.graphic);
		Transform t = movimento.elemento.gameObject.transform;
		Vector3 inizio = t.localPosition;
		// E.g. initial (0,10,0), posizione (5,0,0) and posizioneInterna.y -3 give (5,7,0); this
		// overload takes no duration override.
		Vector3 fine = stato.posizione + (posizione.impostato ? posizione.valore : Vector3.zero)
			+ new Vector3(posizioneInterna.x.impostato ? posizioneInterna.x.valore : 0f, posizioneInterna.y.impostato ? posizioneInterna.y.valore : 0f, 0f);
		stato.Anima(StatoInizialeElemento.Canale.Movimento, k => t.localPosition = Vector3.LerpUnclamped(inizio, fine, k), durata, delay, curva, animazioneIstantanea, callback);
	}

	public void ApplicaEffetto(Bottone.Elemento.Rotazione rotazione, Action callback = null, bool animazioneIstantanea = false)
	{
		if (rotazione.elemento == null || rotazione.elemento.gameObject == null)
			return;
		StatoInizialeElemento stato = StatoInizialeElemento.Di(rotazione.elemento.gameObject, rotazione.elemento.graphic);
		Transform t = rotazione.elemento.gameObject.transform;
		Quaternion inizio = t.localRotation;
		// Only z is offset from the initial Euler angles; the slerp depends only on the end
		// orientation, so an angolo of 360 means no turn.
		Quaternion fine = Quaternion.Euler(stato.rotazione + new Vector3(0f, 0f, angolo.impostato ? angolo.valore : 0f));
		stato.Anima(StatoInizialeElemento.Canale.Rotazione, k => t.localRotation = Quaternion.SlerpUnclamped(inizio, fine, k), durata, delay, curva, animazioneIstantanea, callback);
	}

	/// <summary>
	/// The colour set here; otherwise the pressed or deactivated colour for those animations, and
	/// the initial one for the rest.
	/// </summary>
	public void ApplicaEffetto(Bottone.Elemento.Colore colore, Action callback = null, bool animazioneIstantanea = false)
	{
		Graphic graphic = colore.elemento != null ? colore.elemento.graphic : null;
		if (graphic == null)
			return;
		StatoInizialeElemento stato = StatoInizialeElemento.Di(graphic.gameObject, graphic);
		Color inizio = graphic.color;
		// Matches this object by reference against the element's onPress and onDeactivate
		// parameter sets to pick the colour for those animations.
		Color fine = this.colore.impostato ? this.colore.valore
			: this == colore.onPress ? colore.valorePremuto
			: this == colore.onDeactivate ? colore.valoreDisattivato
			: colore.valoreIniziale;
		stato.Anima(StatoInizialeElemento.Canale.Colore, k => graphic.color = Color.LerpUnclamped(inizio, fine, k), durata, delay, curva, animazioneIstantanea, callback);
	}

	private Vector3 Scala(StatoInizialeElemento stato)
	{
		return scala.impostato ? stato.scala * scala.valore : stato.scala;
	}

	private Vector2 Dimensione(StatoInizialeElemento stato)
	{
		return new Vector2(larghezza.impostato ? stato.dimensione.x * larghezza.valore : stato.dimensione.x, altezza.impostato ? stato.dimensione.y * altezza.valore : stato.dimensione.y);
	}
}

/// <summary>
/// AnimationParameters is ParametriAnimazione's English twin (JButton): the same values, run on
/// an element for one animation.
/// </summary>
public partial class AnimationParameters
{
	/// <summary>
	/// Set by JButton.Element.DoAnimation from the scale settings just before Run.
	/// </summary>
	[NonSerialized] public bool useRectTransform;

	public ValoreImpostabile<float> scale = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> width = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> height = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> angle = new ValoreImpostabile<float>();
	public ValoreImpostabile<Vector3> position = new ValoreImpostabile<Vector3>();
	public ValoreImpostabile<Color> color = new ValoreImpostabile<Color>();

	/// <summary>
	/// Colour does not count here, so a set holding only a colour makes the transform Run below
	/// return scale, position and rotation to their initial values.
	/// </summary>
	private bool HasValues => scale.impostato || width.impostato || height.impostato || angle.impostato || position.impostato;

	/// <summary>
	/// Applies the values set here to the target; with none set it goes back to its initial state.
	/// </summary>
	public void Run(MonoBehaviour owner, GameObject target, bool instant)
	{
		StatoInizialeElemento state = StatoInizialeElemento.Di(target);
		Transform t = target.transform;
		// With nothing set, every transform channel is animated back to the initial state.
		bool all = !HasValues;
		if (all || scale.impostato || width.impostato || height.impostato)
		{
			if (useRectTransform && t is RectTransform rt)
			{
				Vector2 from = rt.sizeDelta;
				// With scale set but width and height unset, this target is the initial size.
				Vector2 to = new Vector2(width.impostato ? state.dimensione.x * width.valore : state.dimensione.x, height.impostato ? state.dimensione.y * height.valore : state.dimensione.y);
				state.Anima(StatoInizialeElemento.Canale.Scala, k => rt.sizeDelta = Vector2.LerpUnclamped(from, to, k), duration, delay, curve, instant, null);
			}
			else
			{
				Vector3 from = t.localScale;
				Vector3 to = scale.impostato ? state.scala * scale.valore : state.scala;
				state.Anima(StatoInizialeElemento.Canale.Scala, k => t.localScale = Vector3.LerpUnclamped(from, to, k), duration, delay, curve, instant, null);
			}
		}
		if (all || position.impostato)
		{
			Vector3 from = t.localPosition;
			// No inner offset is applied here, unlike ParametriAnimazione's movement effect.
			Vector3 to = state.posizione + (position.impostato ? position.valore : Vector3.zero);
			state.Anima(StatoInizialeElemento.Canale.Movimento, k => t.localPosition = Vector3.LerpUnclamped(from, to, k), duration, delay, curve, instant, null);
		}
		if (all || angle.impostato)
		{
			Quaternion from = t.localRotation;
			Quaternion to = Quaternion.Euler(state.rotazione + new Vector3(0f, 0f, angle.impostato ? angle.valore : 0f));
			state.Anima(StatoInizialeElemento.Canale.Rotazione, k => t.localRotation = Quaternion.SlerpUnclamped(from, to, k), duration, delay, curve, instant, null);
		}
	}

	/// <summary>
	/// Colours the graphic with the colour set here, or back to its initial one.
	/// </summary>
	public void Run(MonoBehaviour owner, Graphic target, bool instant)
	{
		StatoInizialeElemento state = StatoInizialeElemento.Di(target.gameObject, target);
		Color from = target.color;
		// The initial colour is the one the graphic had on the first Di call; later colour changes
		// do not update it.
		Color to = color.impostato ? color.valore : state.colore;
		state.Anima(StatoInizialeElemento.Canale.Colore, k => target.color = Color.LerpUnclamped(from, to, k), duration, delay, curve, instant, null);
	}
}
