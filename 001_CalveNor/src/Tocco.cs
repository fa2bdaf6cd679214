/*
 * Follows one pointer (a finger, the mouse, or a virtual position set from code) over one
 * Touchable's object. It turns that pointer into press, enter, exit, keep, drag, long press,
 * release, tap, double tap, swipe and cancel events from manager.eventiTocco. The owner calls
 * Update each frame: the first call starts the touch and decides whether it lives, and later calls
 * read the pointer, turn it into a world point by raycast or UI rectangle, and fire events.
 * Whether the pointer is on the object is worked out inside GetWorldPosition, cached, and applied
 * only by CheckIsOnGameObject.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using Il2CppDummyDll;
using NaughtyAttributes;

[Token(Token = "0x20000EC")]
[Serializable]
public class Tocco
{
	[Token(Token = "0x600051D")]
	[Address(RVA = "0x24F5A5C", Offset = "0x24F5A5C", VA = "0x24F5A5C")]
	public Touchable GetTouchable()
	{
		return manager;
	}

	[Token(Token = "0x1700004D")]
	public bool isOverUI
	{
		[Token(Token = "0x600051E")]
		[Address(RVA = "0x24F5A64", Offset = "0x24F5A64", VA = "0x24F5A64")]
		get
		{
			return IsOverUI();
		}
	}

	[Address(RVA = "0x24F5E68", Offset = "0x24F5E68", VA = "0x24F5E68")]
	[Token(Token = "0x6000520")]
	public float VelocitaMediaScreen()
	{
		// Average speed along the path, not along the straight line; a touch that has lasted no
		// time gives 0 instead of dividing by zero. For example, 0.6 of path over 0.2 s gives 3.
		return tempoTocco > 0 ? distanzaPercorsaScreen / tempoTocco : 0f;
	}

	[Token(Token = "0x6000521")]
	[Address(RVA = "0x24F5E78", Offset = "0x24F5E78", VA = "0x24F5E78")]
	public float VelocitaMediaWorld()
	{
		return tempoTocco > 0 ? distanzaPercorsaWorld / tempoTocco : 0f;
	}

	[Address(RVA = "0x24F5CB4", Offset = "0x24F5CB4", VA = "0x24F5CB4")]
	[Token(Token = "0x6000522")]
	private void Start()
	{
		tempoInizioTocco = Time.time;
		// The position found here is the press point that release, drag and swipe are measured
		// from.
		posizioneDelCursore = GetPixelPosition();
		posizioneInizialeScreen = posizioneDelCursore;
		// Also caches whether the pointer is on the object; CheckIsOnGameObject applies it while
		// inizializziato is still false, so no enter or exit fires for the starting state.
		trackedPosition = GetWorldPosition(true, true);
		lastTrackedPosition = trackedPosition;
		posizioneAncorataTrasformata = trackedPosition;
		CheckIsOnGameObject();
		inizializziato = true;

		// A touch that lands off the object is marked destroyed without any event, unless the
		// manager lets presses start anywhere.
		if (isOnGameObject || manager.dontRequirePressesToBeOnGameObject)
			OnPress();
		else
			isDistrutto = true;
	}

	[Address(RVA = "0x24F63E8", Offset = "0x24F63E8", VA = "0x24F63E8")]
	[Token(Token = "0x6000523")]
	public void Update()
	{
		if (isDistrutto)
			return;
		if (!inizializziato)
		{
			Start();
			return;
		}

		// tempoTocco stays 0 on the starting frame and grows from the second Update on.
		tempoTocco += manager.deltaTime;
		Vector3 posizionePrecedente = posizioneDelCursore;
		posizioneDelCursore = GetPixelPosition();
		lastTrackedPosition = trackedPosition;
		trackedPosition = GetWorldPosition(true, true);
		// Path lengths add up every frame's step, so moving back and forth counts in full even
		// when the pointer ends where it began.
		distanzaPercorsaScreen += manager.Normalizza((posizioneDelCursore - posizionePrecedente).magnitude);
		distanzaPercorsaWorld += (trackedPosition - lastTrackedPosition).magnitude;

		// Virtual touches have no device phase; they end only when Distruggi or Cancella is called
		// on them.
		if (tipoTocco != TipoTocco.Virtuale)
		{
			TouchPhase fase = FaseInput();
			if (fase == TouchPhase.Canceled)
			{
				Cancella();
				return;
			}
			if (fase == TouchPhase.Ended)
			{
				Distruggi();
				return;
			}
		}

		// Applies the on-object value cached by the GetWorldPosition call above, firing enter or
		// exit only when it changes.
		CheckIsOnGameObject();
		if (!oggettoPremuto)
			return;

		OnKeep();
		// Drag starts on accumulated path, not on distance from the press point. On the frame it
		// starts no onDrag is sent, and afterwards onDrag fires only on frames where the cursor
		// moved.
		if (!hasDragged && distanzaPercorsaScreen > manager.dragDistanceThreshold)
			OnBeginDrag();
		else if (hasDragged && posizioneDelCursore != posizionePrecedente)
			OnDrag();
		// Long press fires once, and never after a drag has started; with longPressTimeThreshold
		// 0.5 it fires on the first Update where tempoTocco reaches 0.5.
		if (!hasLongPressed && !hasDragged && tempoTocco >= manager.longPressTimeThreshold)
			OnLongPress();
	}

	[Address(RVA = "0x24F3B1C", Offset = "0x24F3B1C", VA = "0x24F3B1C")]
	[Token(Token = "0x6000524")]
	public void SetPosizioneVirtuale(Vector3 posizioneVirtuale, bool usaPosizioneWorld = false)
	{
		// With usaPosizioneWorld the point is taken as a world point and projected to screen
		// pixels with the touch's camera.
		this.posizioneVirtuale = usaPosizioneWorld ? GetTelecamera().WorldToScreenPoint(posizioneVirtuale) : posizioneVirtuale;
	}

	[Token(Token = "0x6000525")]
	[Address(RVA = "0x24F5E88", Offset = "0x24F5E88", VA = "0x24F5E88")]
	private Vector3 GetPixelPosition()
	{
		switch (tipoTocco)
		{
			case TipoTocco.Touch:
				// A finger missing from Input.touches leaves the cursor where it was last seen.
				foreach (Touch touch in Input.touches)
				{
					if (touch.fingerId == fingerId)
						return touch.position;
				}
				return posizioneDelCursore;
			case TipoTocco.Mouse:
				return Input.mousePosition;
			default:
				return posizioneVirtuale;
		}
	}

	[Address(RVA = "0x24F5FA4", Offset = "0x24F5FA4", VA = "0x24F5FA4")]
	[Token(Token = "0x6000526")]
	private Vector3 GetWorldPosition(bool usaPosizionePixelInCache = false, bool controllaSeIsOnGameObject = false)
	{
		Vector3 posizionePixel = usaPosizionePixelInCache ? posizioneDelCursore : GetPixelPosition();
		Camera telecamera = GetTelecamera();
		Vector3 posizioneWorld;
		bool sullOggetto;

		// UI objects work in screen space: the world position is the pixel position, and the hit
		// test is the RectTransform rectangle with a null camera.
		if (manager.IsUI)
		{
			posizioneWorld = posizionePixel;
			sullOggetto = RectTransformUtility.RectangleContainsScreenPoint((RectTransform)transformOggetto, posizionePixel, null);
		}
		else
		{
			Ray raggio = telecamera.ScreenPointToRay(posizionePixel);
			// A raycastLength of 0 or less means an unlimited ray.
			float lunghezza = manager.raycastLength > 0 ? manager.raycastLength : Mathf.Infinity;
			if (manager.is2dCollider)
			{
				RaycastHit2D hit = Physics2D.GetRayIntersection(raggio, lunghezza, manager.layerMask);
				// A hit counts only if it is the object itself or one of its children; a hit on
				// any other collider means off the object.
				sullOggetto = hit.collider != null && hit.transform.IsChildOf(transformOggetto);
				// For 2D the point is placed at the object's depth along z, measured from the
				// camera, whether or not anything was hit.
				posizioneWorld = telecamera.ScreenToWorldPoint(new Vector3(posizionePixel.x, posizionePixel.y, transformOggetto.position.z - telecamera.transform.position.z));
			}
			else if (Physics.Raycast(raggio, out informazioniRaycast, lunghezza, manager.layerMask))
			{
				sullOggetto = informazioniRaycast.transform.IsChildOf(transformOggetto);
				posizioneWorld = informazioniRaycast.point;
			}
			else
			{
				sullOggetto = false;
				// On a 3D miss the point is placed at the camera-to-object distance under the
				// pointer, so the world position still follows it.
				posizioneWorld = telecamera.ScreenToWorldPoint(new Vector3(posizionePixel.x, posizionePixel.y, Vector3.Distance(telecamera.transform.position, transformOggetto.position)));
			}
		}

		// Through the UI only when allowed, or when the object is itself UI.
		if (controllaSeIsOnGameObject)
			SetIsOnGameObjectInCache(sullOggetto && (manager.canPassThroughUI || manager.IsUI || !IsOverUI()));

		return posizioneWorld;
	}

	[Token(Token = "0x6000527")]
	[Address(RVA = "0x24F6AB8", Offset = "0x24F6AB8", VA = "0x24F6AB8")]
	private void SetIsOnGameObjectInCache(bool valore)
	{
		// Only stores the value; the change and its events happen in CheckIsOnGameObject.
		valoreIsOnGameObjectDaSettare = valore;
	}

	[Token(Token = "0x6000528")]
	[Address(RVA = "0x24F6328", Offset = "0x24F6328", VA = "0x24F6328")]
	private void CheckIsOnGameObject()
	{
		SetIsOnGameObject(valoreIsOnGameObjectDaSettare);
	}

	[Token(Token = "0x6000529")]
	[Address(RVA = "0x24F6AC4", Offset = "0x24F6AC4", VA = "0x24F6AC4")]
	private void SetIsOnGameObject(bool valore)
	{
		// An unchanged value fires nothing, so enter and exit strictly alternate.
		if (valore == isOnGameObject)
			return;
		isOnGameObject = valore;
		if (!inizializziato)
			return;
		if (valore)
			OnEnter();
		else
			OnExit();
	}

	[Address(RVA = "0x24F62C4", Offset = "0x24F62C4", VA = "0x24F62C4")]
	[Token(Token = "0x600052A")]
	public Vector3 GetScreenPosition(bool usaPosizionePixelInCache = false)
	{
		return usaPosizionePixelInCache ? posizioneDelCursore : GetPixelPosition();
	}

	[Address(RVA = "0x24F5A68", Offset = "0x24F5A68", VA = "0x24F5A68")]
	[Token(Token = "0x600052B")]
	public bool IsOverUI()
	{
		// Virtual touches never count as over UI, and with no EventSystem in the scene no touch
		// does.
		if (tipoTocco == TipoTocco.Virtuale || EventSystem.current == null)
			return false;
		return EventSystem.current.IsPointerOverGameObject(fingerId);
	}

	[Token(Token = "0x600052C")]
	[Address(RVA = "0x24F6CA8", Offset = "0x24F6CA8", VA = "0x24F6CA8")]
	public void Cancella()
	{
		if (isDistrutto)
			return;
		// Cancella and Distruggi share the isDistrutto guard, so whichever runs first wins and the
		// other does nothing.
		tempoFineTocco = Time.time;
		OnCancel();
		isDistrutto = true;
	}

	[Token(Token = "0x600052D")]
	[Address(RVA = "0x24F6DA8", Offset = "0x24F6DA8", VA = "0x24F6DA8")]
	public void Distruggi()
	{
		if (isDistrutto)
			return;
		tempoFineTocco = Time.time;
		OnRelease();
		isDistrutto = true;
	}

	[Address(RVA = "0x24F74F4", Offset = "0x24F74F4", VA = "0x24F74F4")]
	[Token(Token = "0x600052E")]
	private bool CheckDoubleTap()
	{
		// A tap near a recorded one completes a double tap and consumes that record; otherwise
		// this tap is recorded for the next tap to find.
		IstanzaTap tapPrecedente = GetIstanzaTap();
		if (tapPrecedente != null)
		{
			manager.DistruggiIstanzaTap(tapPrecedente);
			return true;
		}
		manager.CreaIstanzaTap(new IstanzaTap(manager, posizioneDelCursore));
		return false;
	}

	[Address(RVA = "0x24F7048", Offset = "0x24F7048", VA = "0x24F7048")]
	[Token(Token = "0x600052F")]
	private IstanzaTap GetIstanzaTap()
	{
		// The first record within doubleTapDistanceThreshold, in list order, is the one taken.
		foreach (IstanzaTap tap in manager.istanzeTap)
		{
			if (manager.Normalizza(Vector3.Distance(tap.posizione, posizioneDelCursore)) <= manager.doubleTapDistanceThreshold)
				return tap;
		}
		return null;
	}

	[Address(RVA = "0x24F6330", Offset = "0x24F6330", VA = "0x24F6330")]
	[Token(Token = "0x6000530")]
	private void OnPress()
	{
		oggettoPremuto = true;
		// ultimoInput is static, so it holds the pointer of whichever Tocco instance wrote last.
		ultimoInput = new PointerEventData(EventSystem.current) { position = posizioneDelCursore, pressPosition = posizioneDelCursore };
		// onEnter is sent before onPress unless onPressNotCallOnEnter is set.
		if (!manager.onPressNotCallOnEnter)
			Invoca(manager.eventiTocco.onEnter);
		Invoca(manager.eventiTocco.onPress);
	}

	[Token(Token = "0x6000531")]
	[Address(RVA = "0x24F6B28", Offset = "0x24F6B28", VA = "0x24F6B28")]
	private void OnEnter()
	{
		// Lets a touch that began off the object become pressed when it slides onto it.
		if (manager.onEnterCountsAsPressed)
			oggettoPremuto = true;
		Invoca(manager.eventiTocco.onEnter);
	}

	[Address(RVA = "0x24F6760", Offset = "0x24F6760", VA = "0x24F6760")]
	[Token(Token = "0x6000532")]
	private void OnKeep()
	{
		Invoca(manager.eventiTocco.onKeep);
	}

	[Address(RVA = "0x24F6BF0", Offset = "0x24F6BF0", VA = "0x24F6BF0")]
	[Token(Token = "0x6000533")]
	private void OnExit()
	{
		Invoca(manager.eventiTocco.onExit);
	}

	[Address(RVA = "0x24F6EE4", Offset = "0x24F6EE4", VA = "0x24F6EE4")]
	[Token(Token = "0x6000534")]
	private void OnRelease()
	{
		// A touch that was never pressed releases silently.
		if (!oggettoPremuto)
			return;
		ultimoInput = new PointerEventData(EventSystem.current) { position = posizioneDelCursore, pressPosition = posizioneInizialeScreen };
		Invoca(manager.eventiTocco.onRelease);
		oggettoPremuto = false;

		// Release is sent even off the object, but tap and swipe need the pointer on it unless
		// presses may start anywhere.
		if (!isOnGameObject && !manager.dontRequirePressesToBeOnGameObject)
			return;
		// A tap is a short touch with no drag and no long press; it becomes a double tap when
		// CheckDoubleTap finds an earlier tap nearby.
		if (!hasDragged && !hasLongPressed && tempoTocco <= manager.tapTimeThreshold)
		{
			if (CheckDoubleTap())
				OnDoubleTap();
			else
				OnTap();
		}

		// Swipe distance is the straight line from press to release, while its speed uses the full
		// path. Swipe is checked apart from the tap test, so one release can send both.
		float distanzaSwipe = manager.Normalizza((posizioneDelCursore - posizioneInizialeScreen).magnitude);
		// Example: with swipeTimeThreshold 0.3, a 0.2 s touch whose normalised displacement is 0.4
		// against a threshold of 0.25, and whose average speed meets swipeSpeedThreshold, fires
		// onSwipe.
		if (tempoTocco <= manager.swipeTimeThreshold && distanzaSwipe >= manager.swipeDistanceThreshold && VelocitaMediaScreen() >= manager.swipeSpeedThreshold)
			OnSwipe();
	}

	[Token(Token = "0x6000535")]
	[Address(RVA = "0x24F68F8", Offset = "0x24F68F8", VA = "0x24F68F8")]
	private void OnBeginDrag()
	{
		hasDragged = true;
		Invoca(manager.eventiTocco.onBeginDrag);
	}

	[Token(Token = "0x6000536")]
	[Address(RVA = "0x24F69D8", Offset = "0x24F69D8", VA = "0x24F69D8")]
	private void OnDrag()
	{
		ultimoInput = new PointerEventData(EventSystem.current) { position = posizioneDelCursore, pressPosition = posizioneInizialeScreen };
		Invoca(manager.eventiTocco.onDrag);
	}

	[Token(Token = "0x6000537")]
	[Address(RVA = "0x24F731C", Offset = "0x24F731C", VA = "0x24F731C")]
	private void OnTap()
	{
		Invoca(manager.eventiTocco.onTap);
	}

	[Address(RVA = "0x24F71AC", Offset = "0x24F71AC", VA = "0x24F71AC")]
	[Token(Token = "0x6000538")]
	private void OnDoubleTap()
	{
		Invoca(manager.eventiTocco.onDoubleTap);
	}

	[Token(Token = "0x6000539")]
	[Address(RVA = "0x24F6818", Offset = "0x24F6818", VA = "0x24F6818")]
	private void OnLongPress()
	{
		hasLongPressed = true;
		Invoca(manager.eventiTocco.onLongPress);
	}

	[Token(Token = "0x600053A")]
	[Address(RVA = "0x24F7634", Offset = "0x24F7634", VA = "0x24F7634")]
	private void OnSwipe()
	{
		Invoca(manager.eventiTocco.onSwipe);
	}

	[Token(Token = "0x600053B")]
	[Address(RVA = "0x24F6CC8", Offset = "0x24F6CC8", VA = "0x24F6CC8")]
	private void OnCancel()
	{
		// Only a pressed touch sends onCancel, and it is marked unpressed first.
		if (!oggettoPremuto)
			return;
		oggettoPremuto = false;
		Invoca(manager.eventiTocco.onCancel);
	}

	public Tocco()
	{
	}

	/// <summary>
	/// A touch of manager's object; it starts on its first Update.
	/// </summary>
	public Tocco(Touchable manager, int fingerId, Tocco.TipoTocco tipoTocco)
	{
		this.manager = manager;
		this.fingerId = fingerId;
		this.tipoTocco = tipoTocco;
		gameObject = manager.gameObject;
		transformOggetto = manager.transform;
	}

	/// <summary>
	/// The pointer of the last press, release or drag, for the UI that wants one (a ScrollRect).
	/// </summary>
	public static PointerEventData ultimoInput;

	private void Invoca(EventoTocco evento)
	{
		if (evento != null)
			evento.Invoke(this);
	}

	private Camera GetTelecamera()
	{
		// Uses manager.telecamera if set, else Camera.main.
		return manager.telecamera != null ? manager.telecamera : Camera.main;
	}

	/// <summary>
	/// Where the finger or mouse is in its touch: Ended once it has lifted.
	/// </summary>
	private TouchPhase FaseInput()
	{
		if (tipoTocco == TipoTocco.Mouse)
			return Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0) ? TouchPhase.Moved : TouchPhase.Ended;
		foreach (Touch touch in Input.touches)
		{
			if (touch.fingerId == fingerId)
				return touch.phase;
		}
		// A finger that has vanished from Input.touches is treated as lifted.
		return TouchPhase.Ended;
	}

	/// <summary>
	/// Takes the anchor again where the touch is now.
	/// </summary>
	public void AggiornaAncora()
	{
		// Recomputes the world point without changing the cached on-object value.
		posizioneAncorataTrasformata = GetWorldPosition(true, false);
	}

	[Token(Token = "0x4000529")]
	[FieldOffset(Offset = "0x10")]
	public int fingerId;

	[FieldOffset(Offset = "0x14")]
	[Token(Token = "0x400052A")]
	public Tocco.TipoTocco tipoTocco;

	[Token(Token = "0x400052B")]
	[FieldOffset(Offset = "0x18")]
	private Touchable manager;

	[Token(Token = "0x400052C")]
	[FieldOffset(Offset = "0x20")]
	public GameObject gameObject;

	// The tag of the touched object: whose area the touch is on.
	public string tag => gameObject.tag;

	/// <summary>
	/// Screen position: pixels of the virtual touch, and of the cursor at the last Update.
	/// </summary>
	public Vector3 posizioneVirtuale;

	public Vector3 posizioneDelCursore;

	public Vector3 posizioneInizialeScreen;

	/// <summary>
	/// World positions: where the touch grabbed the object, and where it is now and was last frame.
	/// </summary>
	public Vector3 posizioneAncorataTrasformata;

	public Vector3 trackedPosition;

	public Vector3 currentGlobalPosition => trackedPosition;

	public Vector3 lastTrackedPosition;

	[Token(Token = "0x4000533")]
	[FieldOffset(Offset = "0x70")]
	public RaycastHit informazioniRaycast;

	[FieldOffset(Offset = "0x108")]
	[Token(Token = "0x400053D")]
	public bool isOnGameObject;

	[FieldOffset(Offset = "0x109")]
	[Token(Token = "0x400053E")]
	public bool oggettoPremuto;

	[FieldOffset(Offset = "0x10A")]
	[Token(Token = "0x400053F")]
	public bool hasDragged;

	[Token(Token = "0x4000540")]
	[FieldOffset(Offset = "0x10B")]
	public bool hasLongPressed;

	[Token(Token = "0x4000541")]
	[FieldOffset(Offset = "0x10C")]
	public bool isDistrutto;

	/// <summary>
	/// The finger is still down on the object.
	/// </summary>
	public bool inTocco => oggettoPremuto && !isDistrutto;

	[Token(Token = "0x4000542")]
	[FieldOffset(Offset = "0x110")]
	public Transform transformOggetto;

	[Token(Token = "0x4000543")]
	[FieldOffset(Offset = "0x118")]
	public float tempoTocco;

	[Token(Token = "0x4000544")]
	[FieldOffset(Offset = "0x11C")]
	public float tempoInizioTocco;

	[FieldOffset(Offset = "0x120")]
	[Token(Token = "0x4000545")]
	public float tempoFineTocco;

	/// <summary>Screen position of the touch, and its phase: ended once released or cancelled.</summary>
	public Vector3 position => posizioneDelCursore;
	/// <summary>
	/// Reads START until time has been counted, KEEP after that, and END once tempoFineTocco is
	/// stamped; on the starting frame tempoTocco is 0, so it reads START.
	/// </summary>
	public CalveNor.Utility.EnumTouchPhase Phase => tempoFineTocco > 0f ? CalveNor.Utility.EnumTouchPhase.END : tempoTocco > 0f ? CalveNor.Utility.EnumTouchPhase.KEEP : CalveNor.Utility.EnumTouchPhase.START;

	[Token(Token = "0x4000546")]
	[FieldOffset(Offset = "0x124")]
	public float distanzaPercorsaWorld;

	[Token(Token = "0x4000547")]
	[FieldOffset(Offset = "0x128")]
	public float distanzaPercorsaScreen;

	/// <summary>
	/// False until Start has run; before then SetIsOnGameObject fires no events.
	/// </summary>
	[Token(Token = "0x400054A")]
	[FieldOffset(Offset = "0x144")]
	public bool inizializziato;

	/// <summary>
	/// On-object value cached by GetWorldPosition, waiting for CheckIsOnGameObject to apply it.
	/// </summary>
	[FieldOffset(Offset = "0x145")]
	[Token(Token = "0x400054B")]
	private bool valoreIsOnGameObjectDaSettare;

	[Token(Token = "0x400054C")]
	[FieldOffset(Offset = "0x148")]
	private RaycastHit2D[] hits2D;

	/// <summary>
	/// Virtuale skips device phases and UI checks, and its position comes from
	/// SetPosizioneVirtuale.
	/// </summary>
	[Token(Token = "0x20000ED")]
	public enum TipoTocco
	{
		[Token(Token = "0x400054E")]
		Touch,
		[Token(Token = "0x400054F")]
		Mouse,
		[Token(Token = "0x4000550")]
		Virtuale
	}
}
