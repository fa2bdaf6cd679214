/*
 * Plays a scale punch. Play tweens a 0–1 value with DOTween over tempo seconds, eased by
 * curvaAnimazione, and lerps a uniform scale from the starting x scale towards scalaDaRaggiungere.
 */
using DG.Tweening;
using UnityEngine;

public class Punch : MonoBehaviour
{
	private void Start()
	{
		scalaIniziale = transform.localScale.x;
		if (onStart)
			Play();
	}

	public void Play()
	{
		// From the initial scale to scalaDaRaggiungere and back, as the curve draws it.
		tweenPunch?.Kill();
		transform.localScale = Vector3.one * scalaIniziale;
		tweenPunch = DOVirtual.Float(0f, 1f, tempo, k => transform.localScale = Vector3.one * Mathf.LerpUnclamped(scalaIniziale, scalaDaRaggiungere, k)).SetEase(curvaAnimazione);
	}

	private void OnEnable()
	{
		// scalaIniziale is still 0 on the first enable, which runs before Start, so this plays
		// only on later enables.
		if (onEnable && scalaIniziale != 0f)
			Play();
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

	private Tween tweenPunch;
}
