/*
 * Follows two touches on one Touchable and turns their relative motion into pinch, pan and rotate
 * events. The first Update only records the starting distances, angle and centre, and fires the
 * begin event. Each later Update measures the change since the previous frame and since the start.
 * It starts a kind of gesture once that kind's threshold is passed, then reports it as changed on
 * every later frame. Distruggi or Cancella ends the gesture once, after which Update does nothing.
 * All events go through manager.eventiGesture, and each handler receives this Gesture.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using Il2CppDummyDll;

/// <summary>
/// Has no timer of its own: it advances only when its owner calls Update each frame, and it reads
/// every threshold from manager.
/// </summary>
[Token(Token = "0x20000EB")]
[Serializable]
public class Gesture
{
	[Token(Token = "0x600050C")]
	[Address(RVA = "0x24F47C4", Offset = "0x24F47C4", VA = "0x24F47C4")]
	public Touchable GetTouchable()
	{
		return manager;
	}

	[Token(Token = "0x600050E")]
	[Address(RVA = "0x24F4858", Offset = "0x24F4858", VA = "0x24F4858")]
	private void Start()
	{
		// Time.time marks the start for callers, while tempoGesture is summed from
		// manager.deltaTime and stays 0 on this frame.
		tempoInizioGesture = Time.time;
		// Screen distances go through manager.Normalizza so they compare with the manager's
		// thresholds; world distances use the tracked points as they are.
		distanzaTocchiInizialeScreen = manager.Normalizza(Vector3.Distance(tocco_1.posizioneDelCursore, tocco_2.posizioneDelCursore));
		distanzaTocchiScreen = distanzaTocchiInizialeScreen;
		distanzaTocchiInizialeWorld = Vector3.Distance(tocco_1.trackedPosition, tocco_2.trackedPosition);
		distanzaTocchiWorld = distanzaTocchiInizialeWorld;
		rotazioneIniziale = GetRotation();
		rotazione = rotazioneIniziale;
		// The starting midpoint is the reference for pan, which is judged by how far the midpoint
		// has moved from here.
		centroIniziale = (tocco_1.posizioneDelCursore + tocco_2.posizioneDelCursore) / 2f;
		iniziata = true;
		OnGestureBegin();
	}

	[Token(Token = "0x600050F")]
	[Address(RVA = "0x24F4D14", Offset = "0x24F4D14", VA = "0x24F4D14")]
	public void Update()
	{
		// After an end or a cancel the gesture stays dead, even if Update keeps being called.
		if (isDistrutta)
			return;
		if (!iniziata)
		{
			// The first call only starts the gesture; classification waits for the next Update,
			// when a previous frame exists to measure against.
			Start();
			return;
		}

		tempoGesture += manager.deltaTime;
		float distanzaScreen = manager.Normalizza(Vector3.Distance(tocco_1.posizioneDelCursore, tocco_2.posizioneDelCursore));
		// Deltas are per frame: a screen distance of 0.30 last frame and 0.34 now gives
		// deltaDistanzaTocchiScreen 0.04.
		deltaDistanzaTocchiScreen = distanzaScreen - distanzaTocchiScreen;
		distanzaTocchiScreen = distanzaScreen;
		float distanzaWorld = Vector3.Distance(tocco_1.trackedPosition, tocco_2.trackedPosition);
		deltaDistanzaTocchiWorld = distanzaWorld - distanzaTocchiWorld;
		distanzaTocchiWorld = distanzaWorld;
		float rotazioneAttuale = GetRotation();
		// DeltaAngle keeps the step inside -180 to 180, so going from 170 to -170 degrees gives
		// 20, not -340.
		deltaRotazione = Mathf.DeltaAngle(rotazione, rotazioneAttuale);
		rotazione = rotazioneAttuale;

		// With allowOnlyOneGestureAtATime the first kind recognised is the only one.
		bool libera = !manager.allowOnlyOneGestureAtATime || !(hasPinched || hasPanned || hasRotated);
		float spostamentoCentro = manager.Normalizza(Vector3.Distance((tocco_1.posizioneDelCursore + tocco_2.posizioneDelCursore) / 2f, centroIniziale));
		// Change of spread since the start, in either direction; it both starts a pinch and, when
		// large, stops a pan.
		float variazioneDistanza = Mathf.Abs(distanzaTocchiScreen - distanzaTocchiInizialeScreen);

		// Pinch is tested first, so when spread and midpoint both pass their thresholds on one
		// frame, pinch wins.
		if (hasPinched)
			OnPinchChanged();
		else if (libera && variazioneDistanza > manager.pinchDistanceThreshold)
			OnPinchBegin();

		// A pan never starts on a frame where hasPinched is set, whatever
		// allowOnlyOneGestureAtATime says. It also needs the spread to stay within
		// touchesDistanceThresholdForPan, so two fingers moving together pan while fingers moving
		// apart do not.
		if (hasPanned)
			OnPanChanged();
		else if ((libera || hasPanned) && !hasPinched && spostamentoCentro > manager.panDistanceThreshold && variazioneDistanza <= manager.touchesDistanceThresholdForPan)
			OnPanBegin();

		if (hasRotated)
			OnRotateChanged();
		else if (!manager.allowOnlyOneGestureAtATime || !(hasPinched || hasPanned))
		{
			// Rotation is measured from the starting angle, not per frame: with rotationThreshold
			// 15, an angle going from 10 to 30 degrees starts it.
			if (Mathf.Abs(Mathf.DeltaAngle(rotazioneIniziale, rotazione)) > manager.rotationThreshold)
				OnRotateBegin();
		}

		// Fires on every frame after the first, whatever has been recognised.
		OnGestureKeep();
	}

	[Token(Token = "0x6000510")]
	[Address(RVA = "0x24F49C0", Offset = "0x24F49C0", VA = "0x24F49C0")]
	private float GetRotation()
	{
		// Angle of the line from tocco_1 to tocco_2 in degrees, between -180 and 180; with tocco_2
		// straight above tocco_1 it is 90.
		Vector3 direzione = tocco_2.posizioneDelCursore - tocco_1.posizioneDelCursore;
		return Mathf.Atan2(direzione.y, direzione.x) * Mathf.Rad2Deg;
	}

	[Token(Token = "0x6000511")]
	[Address(RVA = "0x24F5824", Offset = "0x24F5824", VA = "0x24F5824")]
	public void Distruggi()
	{
		if (isDistrutta)
			return;
		// isDistrutta is set only after the end handlers have run.
		tempoFineGesture = Time.time;
		OnGestureEnd();
		isDistrutta = true;
	}

	[Address(RVA = "0x24F5908", Offset = "0x24F5908", VA = "0x24F5908")]
	[Token(Token = "0x6000512")]
	public void Cancella()
	{
		if (isDistrutta)
			return;
		// Same steps as Distruggi, but fires onGestureCancel instead of onGestureEnd.
		tempoFineGesture = Time.time;
		OnGestureCancel();
		isDistrutta = true;
	}

	[Token(Token = "0x6000513")]
	[Address(RVA = "0x24F4C50", Offset = "0x24F4C50", VA = "0x24F4C50")]
	private void OnGestureBegin()
	{
		Invoca(manager.eventiGesture.onGestureBegin);
	}

	[Token(Token = "0x6000514")]
	[Address(RVA = "0x24F538C", Offset = "0x24F538C", VA = "0x24F538C")]
	private void OnPinchBegin()
	{
		// The flag is set before the handlers run, so they and every later Update see the pinch as
		// started and send onPinchChanged.
		hasPinched = true;
		Invoca(manager.eventiGesture.onPinchBegin);
	}

	[Address(RVA = "0x24F5450", Offset = "0x24F5450", VA = "0x24F5450")]
	[Token(Token = "0x6000515")]
	private void OnPinchChanged()
	{
		Invoca(manager.eventiGesture.onPinchChanged);
	}

	[Token(Token = "0x6000516")]
	[Address(RVA = "0x24F5514", Offset = "0x24F5514", VA = "0x24F5514")]
	private void OnPanBegin()
	{
		hasPanned = true;
		Invoca(manager.eventiGesture.onPanBegin);
	}

	[Token(Token = "0x6000517")]
	[Address(RVA = "0x24F55D8", Offset = "0x24F55D8", VA = "0x24F55D8")]
	private void OnPanChanged()
	{
		Invoca(manager.eventiGesture.onPanChanged);
	}

	[Address(RVA = "0x24F569C", Offset = "0x24F569C", VA = "0x24F569C")]
	[Token(Token = "0x6000518")]
	private void OnRotateBegin()
	{
		hasRotated = true;
		Invoca(manager.eventiGesture.onRotateBegin);
	}

	[Address(RVA = "0x24F5760", Offset = "0x24F5760", VA = "0x24F5760")]
	[Token(Token = "0x6000519")]
	private void OnRotateChanged()
	{
		Invoca(manager.eventiGesture.onRotateChanged);
	}

	[Address(RVA = "0x24F52C8", Offset = "0x24F52C8", VA = "0x24F52C8")]
	[Token(Token = "0x600051A")]
	private void OnGestureKeep()
	{
		Invoca(manager.eventiGesture.onGestureKeep);
	}

	[Address(RVA = "0x24F5844", Offset = "0x24F5844", VA = "0x24F5844")]
	[Token(Token = "0x600051B")]
	private void OnGestureEnd()
	{
		Invoca(manager.eventiGesture.onGestureEnd);
	}

	[Token(Token = "0x600051C")]
	[Address(RVA = "0x24F5928", Offset = "0x24F5928", VA = "0x24F5928")]
	private void OnGestureCancel()
	{
		Invoca(manager.eventiGesture.onGestureCancel);
	}

	public Gesture()
	{
	}

	/// <summary>
	/// Two touches of manager's object; the gesture begins on its first Update.
	/// </summary>
	public Gesture(Touchable manager, Tocco tocco_1, Tocco tocco_2)
	{
		this.manager = manager;
		this.tocco_1 = tocco_1;
		this.tocco_2 = tocco_2;
		// gameObject is copied from manager so handlers can tell which object the gesture is on.
		gameObject = manager.gameObject;
	}

	/// <summary>
	/// Events left null are skipped.
	/// </summary>
	private void Invoca(EventoGesture evento)
	{
		if (evento != null)
			evento.Invoke(this);
	}

	/// <summary>
	/// False until the first Update has run Start.
	/// </summary>
	private bool iniziata;

	private Vector3 centroIniziale;

	/// <summary>
	/// Set by Distruggi or Cancella; once it is true, neither can fire again and Update returns at
	/// once.
	/// </summary>
	public bool isDistrutta;

	[Token(Token = "0x4000510")]
	[FieldOffset(Offset = "0x10")]
	private Touchable manager;

	[Token(Token = "0x4000511")]
	[FieldOffset(Offset = "0x18")]
	public Tocco tocco_1;

	[FieldOffset(Offset = "0x20")]
	[Token(Token = "0x4000512")]
	public Tocco tocco_2;

	[FieldOffset(Offset = "0x28")]
	[Token(Token = "0x4000513")]
	public GameObject gameObject;

	/// <summary>
	/// Seconds since the gesture began, summed from manager.deltaTime; tempoInizioGesture and
	/// tempoFineGesture are Time.time stamps.
	/// </summary>
	[Token(Token = "0x4000514")]
	[FieldOffset(Offset = "0x30")]
	public float tempoGesture;

	[FieldOffset(Offset = "0x34")]
	[Token(Token = "0x4000515")]
	public float tempoInizioGesture;

	[Token(Token = "0x4000516")]
	[FieldOffset(Offset = "0x38")]
	public float tempoFineGesture;

	[FieldOffset(Offset = "0x84")]
	[Token(Token = "0x400051D")]
	public float distanzaTocchiInizialeScreen;

	[FieldOffset(Offset = "0x88")]
	[Token(Token = "0x400051E")]
	public float distanzaTocchiScreen;

	/// <summary>
	/// The delta fields hold the change between the two most recent Updates.
	/// </summary>
	[FieldOffset(Offset = "0x8C")]
	[Token(Token = "0x400051F")]
	public float deltaDistanzaTocchiScreen;

	[FieldOffset(Offset = "0x90")]
	[Token(Token = "0x4000520")]
	public float distanzaTocchiInizialeWorld;

	[FieldOffset(Offset = "0x94")]
	[Token(Token = "0x4000521")]
	public float distanzaTocchiWorld;

	[FieldOffset(Offset = "0x98")]
	[Token(Token = "0x4000522")]
	public float deltaDistanzaTocchiWorld;

	/// <summary>
	/// Angles in degrees, as GetRotation gives them.
	/// </summary>
	[FieldOffset(Offset = "0x9C")]
	[Token(Token = "0x4000523")]
	public float rotazioneIniziale;

	[Token(Token = "0x4000524")]
	[FieldOffset(Offset = "0xA0")]
	public float rotazione;

	[FieldOffset(Offset = "0xA4")]
	[Token(Token = "0x4000525")]
	public float deltaRotazione;

	/// <summary>
	/// Each of these flags turns true once and never resets, so a started kind keeps receiving its
	/// Changed event until the gesture ends.
	/// </summary>
	[FieldOffset(Offset = "0xA8")]
	[Token(Token = "0x4000526")]
	public bool hasPinched;

	[Token(Token = "0x4000527")]
	[FieldOffset(Offset = "0xA9")]
	public bool hasPanned;

	[FieldOffset(Offset = "0xAA")]
	[Token(Token = "0x4000528")]
	public bool hasRotated;
}
