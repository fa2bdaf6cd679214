/*
 * Measures the world distance between two end transforms, also in edit mode, scales it by
 * modificatore, and keeps a rounded text of the result that can also show both positions.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class Righello : MonoBehaviour
{
	private void Inizializza()
	{
		// The two ends, as children to move around.
		if (uno == null)
		{
			uno = new GameObject("Uno").transform;
			uno.SetParent(transform, false);
		}
		if (due == null)
		{
			due = new GameObject("Due").transform;
			due.SetParent(transform, false);
			// The second end starts one unit to the right of the first, so a new ruler has
			// non-zero length.
			due.localPosition = Vector3.right;
		}
		AggiornaScritta();
	}

	private void Update()
	{
		if (uno == null || due == null)
			return;
		misura = Vector3.Distance(uno.position, due.position) * modificatore;
		// The text is rebuilt only when the value changes. For example, ends 2 apart with
		// modificatore 100 and 1 digit give "200.0".
		if (misura != oldMisura)
			AggiornaScritta();
		oldMisura = misura;
	}

	private void AggiornaScritta()
	{
		testoMisura = Math.Round(misura, cifreDecimali).ToString("F" + cifreDecimali);
		if (mostraCoordinate && uno != null && due != null)
			testoMisura += " " + uno.position + " - " + due.position;
	}

	private void OnValidate()
	{
		// A zero multiplier would hold the measure at 0, so it is replaced by 1.
		if (modificatore == 0f)
			modificatore = 1f;
		cifreDecimali = Mathf.Clamp(cifreDecimali, 0, 6);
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
