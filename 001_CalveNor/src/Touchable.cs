using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CalveNor.SyviRex;

/// <summary>
/// Makes an object touchable: each finger (or the mouse, or a virtual touch) on it becomes a Tocco,
/// two of them a Gesture, and their phases are raised through eventiTocco and eventiGesture. The
/// settings are JTouchable's, whose Italian face this is.
/// </summary>
public class Touchable : JTouchable
{
	[Header("Callback")]
	public EventiTocco eventiTocco;
	[Header("Callback Gestures")]
	public EventiGesture eventiGesture;

	[Space(10)]
	public List<Tocco> touchesData = new List<Tocco>();
	public List<Gesture> gesturesData = new List<Gesture>();
	public List<IstanzaTap> istanzeTap = new List<IstanzaTap>();

	/// <summary>
	/// Drag a Draggable hands over to the object it holds.
	/// </summary>
	public float drag;

	/// <summary>
	/// A touch is there, including one released this frame.
	/// </summary>
	public bool isTouching => touchesData.Count > 0;

	/// <summary>
	/// A touch is being held: it lasted beyond the frame it pressed and is not released yet.
	/// </summary>
	public bool isHolding => touchesData.Exists(t => !t.isDistrutto && t.tempoTocco > 0);

	public EventoTocco onPress => eventiTocco.onPress ?? (eventiTocco.onPress = new EventoTocco());
	public EventoTocco onKeep => eventiTocco.onKeep ?? (eventiTocco.onKeep = new EventoTocco());
	public EventoTocco onRelease => eventiTocco.onRelease ?? (eventiTocco.onRelease = new EventoTocco());

	private bool isUI;

	public bool IsUI => isUI;

	/// <summary>Drops the touches on it, so no release or tap follows.</summary>
	public void CancelClick() => CancellaTuttiTocchi();

	private void Start()
	{
		PrendiReference();
	}

	private void PrendiReference()
	{
		myTrans = transform;
		if (telecamera == null)
			telecamera = Camera.main;
		is2dCollider = GetComponent<Collider2D>() != null;
		isUI = myTrans is RectTransform;
		eventSystem = EventSystem.current;
	}

	private void Update()
	{
		if (!runOnFixedUpdate)
			Aggiorna(Time.deltaTime);
	}

	private void FixedUpdate()
	{
		if (runOnFixedUpdate)
			Aggiorna(Time.fixedDeltaTime);
	}

	private void Aggiorna(float deltaTime)
	{
		if (myTrans == null)
			PrendiReference();
		this.deltaTime = deltaTime;

		// Touches released last frame leave now, so every script saw them during their last frame.
		touchesData.RemoveAll(t => t.isDistrutto);
		foreach (Tocco tocco in touchesData.ToArray())
			tocco.Update();

		// New touches start after the others moved on: their first frame is their press.
		if (!allowOnlyVirtualTouches)
		{
			if (Input.touchCount > 0)
			{
				foreach (Touch touch in Input.touches)
				{
					if (touch.phase == TouchPhase.Began && TrovaToccoConFingerId(touch.fingerId) == null)
					{
						if (maximumTouchesAllowed <= 0 || Input.touchCount <= maximumTouchesAllowed)
							CreaTocco(touch.fingerId, Tocco.TipoTocco.Touch);
					}
				}
			}
			else if (UsaMouse() && Input.GetMouseButtonDown(0) && TrovaToccoConFingerId(-1) == null)
			{
				CreaTocco(-1, Tocco.TipoTocco.Mouse);
			}
		}

		AggiornaGesture();

		foreach (IstanzaTap tap in istanzeTap.ToArray())
			tap.Update();
	}

	private void AggiornaGesture()
	{
		List<Tocco> tocchiSulloggetto = touchesData.FindAll(t => !t.isDistrutto && t.oggettoPremuto);
		if (gesturesData.Count == 0 && tocchiSulloggetto.Count >= 2)
		{
			Gesture gesture = new Gesture(this, tocchiSulloggetto[0], tocchiSulloggetto[1]);
			gesturesData.Add(gesture);
		}

		foreach (Gesture gesture in gesturesData.ToArray())
		{
			if (gesture.tocco_1.isDistrutto || gesture.tocco_2.isDistrutto)
				gesture.Distruggi();
			else
				gesture.Update();
		}
		gesturesData.RemoveAll(g => g.isDistrutta);
	}

	/// <summary>
	/// When no finger is down the mouse stands in for one, as in the editor.
	/// </summary>
	private bool UsaMouse()
	{
		return Input.touchCount == 0;
	}

	private Tocco CreaTocco(int fingerId, Tocco.TipoTocco tipoTocco, Vector3 posizioneVirtualeIniziale = default(Vector3), bool usaPosizioneWorld = false)
	{
		Tocco tocco = new Tocco(this, fingerId, tipoTocco);
		if (tipoTocco == Tocco.TipoTocco.Virtuale)
			tocco.SetPosizioneVirtuale(posizioneVirtualeIniziale, usaPosizioneWorld);
		if (maximumTouchesAllowedOnThisTouchable > 0 && touchesData.FindAll(t => !t.isDistrutto).Count >= maximumTouchesAllowedOnThisTouchable)
			return null;

		tocco.Update();
		// A touch that did not land on the object is ignored, unless presses elsewhere are wanted.
		if (tocco.isDistrutto)
			return null;
		touchesData.Add(tocco);
		return tocco;
	}

	/// <summary>
	/// A touch driven by a script: its position is given (in pixels, or in world units with
	/// usaPosizioneWorld) and it lasts until DistruggiTocco or CancellaTocco.
	/// </summary>
	public Tocco CreaToccoVirtuale(Vector3 posizioneVirtualeIniziale, bool usaPosizioneWorld = false)
	{
		if (myTrans == null)
			PrendiReference();
		return CreaTocco(TrovaFingerIdPerToccoVirtuale(), Tocco.TipoTocco.Virtuale, posizioneVirtualeIniziale, usaPosizioneWorld);
	}

	private int TrovaFingerIdPerToccoVirtuale()
	{
		int fingerId = 100;
		while (TrovaToccoConFingerId(fingerId) != null)
			fingerId++;
		return fingerId;
	}

	public Tocco TrovaToccoConFingerId(int fingerId)
	{
		return touchesData.Find(t => t.fingerId == fingerId && !t.isDistrutto);
	}

	public void DistruggiTocco(Tocco tocco)
	{
		tocco.Distruggi();
	}

	public void CancellaTocco(Tocco tocco)
	{
		tocco.Cancella();
	}

	public void CancellaTuttiTocchi()
	{
		foreach (Gesture gesture in gesturesData.ToArray())
			gesture.Cancella();
		foreach (Tocco tocco in touchesData.ToArray())
			tocco.Cancella();
	}

	private void OnDisable()
	{
		CancellaTuttiTocchi();
		touchesData.Clear();
		gesturesData.Clear();
		istanzeTap.Clear();
	}

	public void CreaIstanzaTap(IstanzaTap tap)
	{
		istanzeTap.Add(tap);
	}

	public void DistruggiIstanzaTap(IstanzaTap tap)
	{
		istanzeTap.Remove(tap);
	}

	/// <summary>
	/// Screen distances are measured as a share of the screen's longer side, so thresholds hold on
	/// any resolution.
	/// </summary>
	public float Normalizza(float distanzaPixel)
	{
		return distanzaPixel / Mathf.Max(Screen.width, Screen.height);
	}
}
