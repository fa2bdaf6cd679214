using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Runtime.CompilerServices;
using Il2CppDummyDll;
using NaughtyAttributes;

/// <summary>
/// A plain serializable class, not a component, so its Start and Update only run when its owner
/// calls them.
/// </summary>
[Token(Token = "0x20000EC")]
[Serializable]
public class Tocco
{
	[Token(Token = "0x600051D")]
	[Address(RVA = "0x24F5A5C", Offset = "0x24F5A5C", VA = "0x24F5A5C")]
	public Touchable GetTouchable()
	{
		return null;
	}

	/// <summary>
	/// The public property and IsOverUI() both exist. Code inside this class can only read this
	/// one; it cannot assign to it.
	/// </summary>
	[Token(Token = "0x1700004D")]
	public bool isOverUI
	{
		[Token(Token = "0x600051E")]
		[Address(RVA = "0x24F5A64", Offset = "0x24F5A64", VA = "0x24F5A64")]
		get
		{
			return default(bool);
		}
	}

	[Address(RVA = "0x24F5E68", Offset = "0x24F5E68", VA = "0x24F5E68")]
	[Token(Token = "0x6000520")]
	public float VelocitaMediaScreen()
	{
		return 0f;
	}

	[Token(Token = "0x6000521")]
	[Address(RVA = "0x24F5E78", Offset = "0x24F5E78", VA = "0x24F5E78")]
	public float VelocitaMediaWorld()
	{
		return 0f;
	}

	[Address(RVA = "0x24F5CB4", Offset = "0x24F5CB4", VA = "0x24F5CB4")]
	[Token(Token = "0x6000522")]
	private void Start()
	{
	}

	[Address(RVA = "0x24F63E8", Offset = "0x24F63E8", VA = "0x24F63E8")]
	[Token(Token = "0x6000523")]
	public void Update()
	{
	}

	/// <summary>
	/// With usaPosizioneWorld left at its default of false, the position is not treated as a world
	/// position. Pass true when passing a world-space point.
	/// </summary>
	[Address(RVA = "0x24F3B1C", Offset = "0x24F3B1C", VA = "0x24F3B1C")]
	[Token(Token = "0x6000524")]
	public void SetPosizioneVirtuale(Vector3 posizioneVirtuale, bool usaPosizioneWorld = false)
	{
	}

	[Token(Token = "0x6000525")]
	[Address(RVA = "0x24F5E88", Offset = "0x24F5E88", VA = "0x24F5E88")]
	private Vector3 GetPixelPosition()
	{
		return default(Vector3);
	}

	/// <summary>
	/// Both flags default to false. Callers must opt in to using the cached pixel position and to
	/// the game-object check.
	/// </summary>
	[Address(RVA = "0x24F5FA4", Offset = "0x24F5FA4", VA = "0x24F5FA4")]
	[Token(Token = "0x6000526")]
	private Vector3 GetWorldPosition(bool usaPosizionePixelInCache = false, bool controllaSeIsOnGameObject = false)
	{
		return default(Vector3);
	}

	/// <summary>
	/// SetIsOnGameObjectInCache and SetIsOnGameObject are separate setters. The field
	/// valoreIsOnGameObjectDaSettare holds a pending value alongside isOnGameObject.
	/// </summary>
	[Token(Token = "0x6000527")]
	[Address(RVA = "0x24F6AB8", Offset = "0x24F6AB8", VA = "0x24F6AB8")]
	private void SetIsOnGameObjectInCache(bool valore)
	{
	}

	[Token(Token = "0x6000528")]
	[Address(RVA = "0x24F6328", Offset = "0x24F6328", VA = "0x24F6328")]
	private void CheckIsOnGameObject()
	{
	}

	[Token(Token = "0x6000529")]
	[Address(RVA = "0x24F6AC4", Offset = "0x24F6AC4", VA = "0x24F6AC4")]
	private void SetIsOnGameObject(bool valore)
	{
	}

	/// <summary>
	/// With the default false, the cached pixel position is not requested. Pass true to use the
	/// cached position.
	/// </summary>
	[Address(RVA = "0x24F62C4", Offset = "0x24F62C4", VA = "0x24F62C4")]
	[Token(Token = "0x600052A")]
	public Vector3 GetScreenPosition(bool usaPosizionePixelInCache = false)
	{
		return default(Vector3);
	}

	[Address(RVA = "0x24F5A68", Offset = "0x24F5A68", VA = "0x24F5A68")]
	[Token(Token = "0x600052B")]
	public bool IsOverUI()
	{
		return default(bool);
	}

	[Token(Token = "0x600052C")]
	[Address(RVA = "0x24F6CA8", Offset = "0x24F6CA8", VA = "0x24F6CA8")]
	public void Cancella()
	{
	}

	[Token(Token = "0x600052D")]
	[Address(RVA = "0x24F6DA8", Offset = "0x24F6DA8", VA = "0x24F6DA8")]
	public void Distruggi()
	{
	}

	[Address(RVA = "0x24F74F4", Offset = "0x24F74F4", VA = "0x24F74F4")]
	[Token(Token = "0x600052E")]
	private bool CheckDoubleTap()
	{
		return default(bool);
	}

	/// <summary>
	/// Returns a reference type, so a caller that dereferences the result has to allow for null.
	/// </summary>
	[Address(RVA = "0x24F7048", Offset = "0x24F7048", VA = "0x24F7048")]
	[Token(Token = "0x600052F")]
	private IstanzaTap GetIstanzaTap()
	{
		return null;
	}

	[Address(RVA = "0x24F6330", Offset = "0x24F6330", VA = "0x24F6330")]
	[Token(Token = "0x6000530")]
	private void OnPress()
	{
	}

	[Token(Token = "0x6000531")]
	[Address(RVA = "0x24F6B28", Offset = "0x24F6B28", VA = "0x24F6B28")]
	private void OnEnter()
	{
	}

	[Address(RVA = "0x24F6760", Offset = "0x24F6760", VA = "0x24F6760")]
	[Token(Token = "0x6000532")]
	private void OnKeep()
	{
	}

	[Address(RVA = "0x24F6BF0", Offset = "0x24F6BF0", VA = "0x24F6BF0")]
	[Token(Token = "0x6000533")]
	private void OnExit()
	{
	}

	[Address(RVA = "0x24F6EE4", Offset = "0x24F6EE4", VA = "0x24F6EE4")]
	[Token(Token = "0x6000534")]
	private void OnRelease()
	{
	}

	[Token(Token = "0x6000535")]
	[Address(RVA = "0x24F68F8", Offset = "0x24F68F8", VA = "0x24F68F8")]
	private void OnBeginDrag()
	{
	}

	[Token(Token = "0x6000536")]
	[Address(RVA = "0x24F69D8", Offset = "0x24F69D8", VA = "0x24F69D8")]
	private void OnDrag()
	{
	}

	[Token(Token = "0x6000537")]
	[Address(RVA = "0x24F731C", Offset = "0x24F731C", VA = "0x24F731C")]
	private void OnTap()
	{
	}

	[Address(RVA = "0x24F71AC", Offset = "0x24F71AC", VA = "0x24F71AC")]
	[Token(Token = "0x6000538")]
	private void OnDoubleTap()
	{
	}

	[Token(Token = "0x6000539")]
	[Address(RVA = "0x24F6818", Offset = "0x24F6818", VA = "0x24F6818")]
	private void OnLongPress()
	{
	}

	[Token(Token = "0x600053A")]
	[Address(RVA = "0x24F7634", Offset = "0x24F7634", VA = "0x24F7634")]
	private void OnSwipe()
	{
	}

	[Token(Token = "0x600053B")]
	[Address(RVA = "0x24F6CC8", Offset = "0x24F6CC8", VA = "0x24F6CC8")]
	private void OnCancel()
	{
	}

	/// <summary>
	/// An int key for the touch. The type is shared by real touches, mouse input and virtual
	/// touches, as TipoTocco shows.
	/// </summary>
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

	/// <summary>
	/// RaycastHit is a struct, so this field holds a copy of the hit data rather than a reference
	/// to it.
	/// </summary>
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

	/// <summary>
	/// Public and writable, so any holder of this Tocco can set it.
	/// </summary>
	[Token(Token = "0x4000541")]
	[FieldOffset(Offset = "0x10C")]
	public bool isDistrutto;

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

	[Token(Token = "0x4000546")]
	[FieldOffset(Offset = "0x124")]
	public float distanzaPercorsaWorld;

	[Token(Token = "0x4000547")]
	[FieldOffset(Offset = "0x128")]
	public float distanzaPercorsaScreen;

	/// <summary>
	/// Spelled this way in the code. Serialized data and any code that refers to it depend on that
	/// exact name.
	/// </summary>
	[Token(Token = "0x400054A")]
	[FieldOffset(Offset = "0x144")]
	public bool inizializziato;

	[FieldOffset(Offset = "0x145")]
	[Token(Token = "0x400054B")]
	private bool valoreIsOnGameObjectDaSettare;

	/// <summary>
	/// A reusable array for 2D results. Its length limits how many hits fit into it.
	/// </summary>
	[Token(Token = "0x400054C")]
	[FieldOffset(Offset = "0x148")]
	private RaycastHit2D[] hits2D;

	/// <summary>
	/// Unity serializes enum fields by their integer value, so reordering these members would
	/// change the meaning of saved data.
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
