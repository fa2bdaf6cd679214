using DG.Tweening;
using UnityEngine;

public class Punch : MonoBehaviour
{
	private void Start()
	{
	}

	public void Play()
	{
	}

	private void OnEnable()
	{
	}

	[Tooltip("Esegue il punch all'inizio")]
	public bool onStart;

	[Tooltip("Esegue il punch ogni volta che si attiva l'oggetto")]
	public bool onEnable;

	public float scalaDaRaggiungere;

	public float tempo;

	public AnimationCurve curvaAnimazione;

	[SerializeField]
	[ButtonInspector("Play", null, 0f, 1f, 1.25f, false, false, false)]
	private bool inspector_bottone_16;

	private float scalaIniziale;

	/// <summary>
	/// Reference to the running punch tween.
	/// </summary>
	private Tween tweenPunch;
}
