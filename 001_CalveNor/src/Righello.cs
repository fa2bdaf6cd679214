using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs in the editor without play mode so the distance shows while editing.
/// </summary>
[ExecuteInEditMode]
public class Righello : MonoBehaviour
{
	private void Inizializza()
	{
	}

	private void Update()
	{
	}

	private void AggiornaScritta()
	{
	}

	private void OnValidate()
	{
	}

	[ReadOnly]
	public float misura;

	[Header("Opzioni")]
	public bool mostraCoordinate;

	public float raggioSfere;

	public Color coloreLinea;

	public Color coloreSfere;

	[Range(0f, 6f)]
	public int cifreDecimali;

	[Tooltip("Valore che moltiplica la distanza reale. Inutile in molte situazioni...")]
	public float modificatore;

	public Transform uno;

	public Transform due;

	private float oldMisura;

	private string testoMisura;

	[SerializeField]
	[ButtonInspector("Inizializza", null, 0f, 1f, 1.25f, false, false, false)]
	private bool inspector_bottone_17;
}
