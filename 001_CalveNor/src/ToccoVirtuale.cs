/*
 * Drives virtual touches from the keyboard or from code. Pressing the bound key creates one
 * virtual Tocco on each chosen Touchable at this object's world position, and letting the key go
 * releases them all. The Horizontal and Vertical axes move the object and every live touch with
 * it. Touchables come either from a fixed list or from a scene search, done once at Start, on
 * every press, or whenever PrendiTouchables is called. Tap and DoubleTap script presses and
 * releases across frames with a coroutine, and isTapping keeps two such sequences from
 * overlapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using Il2CppDummyDll;
using NaughtyAttributes;

[Token(Token = "0x20000E7")]
public class ToccoVirtuale : MonoBehaviour
{
	[Token(Token = "0x60004F1")]
	[Address(RVA = "0x24F396C", Offset = "0x24F396C", VA = "0x24F396C")]
	private void Start()
	{
		// The list must exist before Press, Release or SetPosizione run.
		listaTocchiCreati = new List<Tocco>();
		// Without a fixed list and without a search on each press, the scene is searched only
		// here, so Touchables spawned later are missed until PrendiTouchables is called again.
		if (!specificaTouchable && !cercaTouchablesAdOgniTocco)
			PrendiTouchables();
	}

	[Token(Token = "0x60004F2")]
	[Address(RVA = "0x24F397C", Offset = "0x24F397C", VA = "0x24F397C")]
	public void PrendiTouchables()
	{
		touchables = FindObjectsOfType<Touchable>();
	}

	[Token(Token = "0x60004F3")]
	[Address(RVA = "0x24F3A00", Offset = "0x24F3A00", VA = "0x24F3A00")]
	public void SetPosizione(Vector3 posizione)
	{
		transform.position = posizione;
		// Each touch receives the world point and projects it to screen pixels itself.
		foreach (Tocco tocco in listaTocchiCreati)
			tocco.SetPosizioneVirtuale(posizione, true);
	}

	[Token(Token = "0x60004F4")]
	[Address(RVA = "0x24F3A48", Offset = "0x24F3A48", VA = "0x24F3A48")]
	private void Update()
	{
		// KeyDown and KeyUp on the same frame give only a press.
		if (Input.GetKeyDown(tastoAssociato))
			Press();
		else if (Input.GetKeyUp(tastoAssociato))
			Release();

		// Horizontal moves along x; Vertical moves along z on the horizontal plane, and along y
		// otherwise.
		Vector3 movimento = new Vector3(Input.GetAxis("Horizontal"), 0f, 0f);
		if (usaPianoOrizzontale)
			movimento.z = Input.GetAxis("Vertical");
		else
			movimento.y = Input.GetAxis("Vertical");
		if (movimento != Vector3.zero)
			SetPosizione(transform.position + movimento * velocitaSpostamento * Time.deltaTime);
	}

	[Token(Token = "0x60004F5")]
	[Address(RVA = "0x24F3B54", Offset = "0x24F3B54", VA = "0x24F3B54")]
	public void Press()
	{
		// A second press before a release creates nothing.
		if (haPremuto)
			return;
		if (!specificaTouchable && cercaTouchablesAdOgniTocco)
			PrendiTouchables();

		// One virtual touch on each touchable, at this object's position.
		foreach (Touchable touchable in specificaTouchable ? listaTouchable.lista : touchables)
		{
			// Null Touchables and null results are skipped; haPremuto is set even when no touch
			// was made.
			Tocco tocco = touchable != null ? touchable.CreaToccoVirtuale(transform.position, true) : null;
			if (tocco != null)
				listaTocchiCreati.Add(tocco);
		}
		haPremuto = true;
		if (debug)
			Debug.Log("ToccoVirtuale: Press (" + listaTocchiCreati.Count + ")");
	}

	[Token(Token = "0x60004F6")]
	[Address(RVA = "0x24F3D3C", Offset = "0x24F3D3C", VA = "0x24F3D3C")]
	public void Release()
	{
		// Distruggi sends release, and possibly tap or swipe, for each touch; the list is then
		// emptied so the next press starts fresh.
		foreach (Tocco tocco in listaTocchiCreati)
			tocco.Distruggi();
		listaTocchiCreati.Clear();
		haPremuto = false;
		if (debug)
			Debug.Log("ToccoVirtuale: Release");
	}

	[Token(Token = "0x60004F7")]
	[Address(RVA = "0x24F3F0C", Offset = "0x24F3F0C", VA = "0x24F3F0C")]
	public void Cancel()
	{
		// Like Release, but the touches get onCancel instead of release, tap or swipe.
		foreach (Tocco tocco in listaTocchiCreati)
			tocco.Cancella();
		listaTocchiCreati.Clear();
		haPremuto = false;
	}

	[Token(Token = "0x60004F8")]
	[Address(RVA = "0x24F40E8", Offset = "0x24F40E8", VA = "0x24F40E8")]
	public void Tap()
	{
		// Ignored while a Tap or DoubleTap sequence is running.
		if (!isTapping)
			StartCoroutine(TapCoroutine());
	}

	[Token(Token = "0x60004F9")]
	[Address(RVA = "0x24F4198", Offset = "0x24F4198", VA = "0x24F4198")]
	public void DoubleTap()
	{
		if (!isTapping)
			StartCoroutine(DoubleTapCoroutine());
	}

	[Token(Token = "0x60004FA")]
	[Address(RVA = "0x24F4124", Offset = "0x24F4124", VA = "0x24F4124")]
	private IEnumerator TapCoroutine()
	{
		isTapping = true;
		Press();
		// Waits one frame between press and release.
		yield return null;
		Release();
		isTapping = false;
	}

	[Token(Token = "0x60004FB")]
	[Address(RVA = "0x24F41D4", Offset = "0x24F41D4", VA = "0x24F41D4")]
	private IEnumerator DoubleTapCoroutine()
	{
		isTapping = true;
		Press();
		yield return null;
		Release();
		// The second press lands at the same position, so its touch can find the tap record left
		// by the first and report a double tap.
		yield return null;
		Press();
		yield return null;
		Release();
		isTapping = false;
	}

	[Token(Token = "0x60004FC")]
	[Address(RVA = "0x24F4298", Offset = "0x24F4298", VA = "0x24F4298")]
	private void OnDrawGizmos()
	{
	}

	/// <summary>
	/// The inspector_ fields only carry inspector attributes; the code shown never reads them.
	/// </summary>
	[SerializeField]
	[HeaderStackable("Opzioni", 11, true)]
	[Token(Token = "0x40004F4")]
	[FieldOffset(Offset = "0x18")]
	private bool inspector_header_12;

	/// <summary>
	/// When true, Press uses only listaTouchable.lista and no scene search is done.
	/// </summary>
	[Tooltip("Se FALSE cerca tutti i touchable esistenti ogni volta che preme e gli passa il tocco virtuale.\nUtile per oggetti che si spawnano a runtime ma un po\' pesante per le performance")]
	[Token(Token = "0x40004F5")]
	[FieldOffset(Offset = "0x19")]
	public bool specificaTouchable;

	[EnableIf("specificaTouchable", false)]
	[Token(Token = "0x40004F6")]
	[FieldOffset(Offset = "0x20")]
	public ToccoVirtuale.ListaTouchables listaTouchable;

	[HeaderStackable("<color=\"yellow\">Attento alle performance!</color>", 11, true)]
	[SerializeField]
	[EnableIf("!specificaTouchable", false)]
	[Token(Token = "0x40004F7")]
	[FieldOffset(Offset = "0x28")]
	private bool inspector_header_17;

	/// <summary>
	/// Matters only when specificaTouchable is false.
	/// </summary>
	[EnableIf("!specificaTouchable", false)]
	[Tooltip("Se TRUE ogni volta che chiami Press sul tocco virtule lo script cerca tutti i touchable.\nSe FALSE ricordati di chiamarlo manualmente quando aggiungi un touchable alla scena!!!")]
	[Token(Token = "0x40004F8")]
	[FieldOffset(Offset = "0x29")]
	public bool cercaTouchablesAdOgniTocco;

	[HeaderStackable("Debug", 11, true)]
	[Space]
	[SerializeField]
	[Token(Token = "0x40004F9")]
	[FieldOffset(Offset = "0x2A")]
	private bool inspector_header_14;

	[Token(Token = "0x40004FA")]
	[FieldOffset(Offset = "0x2B")]
	public bool debug;

	/// <summary>
	/// Key whose down and up events call Press and Release.
	/// </summary>
	[Token(Token = "0x40004FB")]
	[FieldOffset(Offset = "0x2C")]
	public KeyCode tastoAssociato;

	[Token(Token = "0x40004FC")]
	[FieldOffset(Offset = "0x30")]
	public float velocitaSpostamento;

	[Tooltip("Quando usi WASD, al posto di muoversi sul piano XY usa il piano XZ")]
	[Token(Token = "0x40004FD")]
	[FieldOffset(Offset = "0x34")]
	public bool usaPianoOrizzontale;

	[SerializeField]
	[ButtonInspector("Press", null, 0f, 1f, 1.25f, false, false, false)]
	[Token(Token = "0x40004FE")]
	[FieldOffset(Offset = "0x35")]
	private bool inspector_bottone_34;

	[SerializeField]
	[ButtonInspector("Release", null, 0f, 1f, 1.25f, false, false, false)]
	[Token(Token = "0x40004FF")]
	[FieldOffset(Offset = "0x36")]
	private bool inspector_bottone_35;

	[ButtonInspector("Cancel", null, 0f, 1f, 1.25f, false, false, false)]
	[SerializeField]
	[Token(Token = "0x4000500")]
	[FieldOffset(Offset = "0x37")]
	private bool inspector_bottone_36;

	[SerializeField]
	[ButtonInspector("Tap", null, 0f, 1f, 1.25f, false, false, false)]
	[Token(Token = "0x4000501")]
	[FieldOffset(Offset = "0x38")]
	private bool inspector_bottone_37;

	[ButtonInspector("DoubleTap", null, 0f, 1f, 1.25f, false, false, false)]
	[Token(Token = "0x4000502")]
	[FieldOffset(Offset = "0x39")]
	[SerializeField]
	private bool inspector_bottone_84;

	[SerializeField]
	[SpaceStackable(0)]
	[Token(Token = "0x4000503")]
	[FieldOffset(Offset = "0x3A")]
	private bool inspector_spaceAttribute_33;

	/// <summary>
	/// True from Press until Release or Cancel.
	/// </summary>
	[Token(Token = "0x4000505")]
	[FieldOffset(Offset = "0x44")]
	private bool haPremuto;

	[FieldOffset(Offset = "0x48")]
	[Token(Token = "0x4000506")]
	[SerializeField]
	public List<Tocco> listaTocchiCreati;

	[Token(Token = "0x4000507")]
	[FieldOffset(Offset = "0x50")]
	private bool isTapping;

	/// <summary>
	/// Starts empty, so a press made before any search creates nothing.
	/// </summary>
	private Touchable[] touchables = new Touchable[0];

	[Serializable]
	[Token(Token = "0x20000E8")]
	public class ListaTouchables
	{
		[Token(Token = "0x60004FE")]
		[Address(RVA = "0x24F43D8", Offset = "0x24F43D8", VA = "0x24F43D8")]
		public void AggiungiTouchable()
		{
			// Grows the list by one empty slot, or makes a one-slot list from null; Press skips
			// the empty slot until it is filled.
			Array.Resize(ref lista, lista == null ? 1 : lista.Length + 1);
		}

		[Reordable]
		[Token(Token = "0x4000508")]
		[FieldOffset(Offset = "0x10")]
		public Touchable[] lista;

		[SerializeField]
		[ButtonInspector("AggiungiTouchable", null, 0f, 1f, 1.25f, false, false, false)]
		[Token(Token = "0x4000509")]
		[FieldOffset(Offset = "0x18")]
		private bool inspector_bottone_30;
	}
}
