using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A value an animation changes only when impostato is set.
/// </summary>
[Serializable]
public class ValoreImpostabile<T>
{
	public bool impostato;
	public T valore;
}

/// <summary>
/// A shift inside the parent, per axis.
/// </summary>
[Serializable]
public class PosizioneImpostabile
{
	public ValoreImpostabile<float> x = new ValoreImpostabile<float>();
	public ValoreImpostabile<float> y = new ValoreImpostabile<float>();
}

/// <summary>
/// How an animated element was before its first effect, kept on the element: the effects of the
/// buttons' elements are taken from it, and an unset value returns to it.
/// </summary>
public class StatoInizialeElemento : MonoBehaviour
{
	public Vector3 scala;
	public Vector2 dimensione;
	public Vector3 posizione;
	public Vector3 rotazione;
	public Color colore;

	private DG.Tweening.Tween[] tweenCanali = new DG.Tweening.Tween[4];

	public static StatoInizialeElemento Di(GameObject elemento, Graphic graphic = null)
	{
		StatoInizialeElemento stato = elemento.GetComponent<StatoInizialeElemento>();
		if (stato != null)
			return stato;
		stato = elemento.AddComponent<StatoInizialeElemento>();
		Transform t = elemento.transform;
		stato.scala = t.localScale;
		stato.dimensione = t is RectTransform rt ? rt.sizeDelta : Vector2.zero;
		stato.posizione = t.localPosition;
		stato.rotazione = t.localEulerAngles;
		stato.colore = graphic != null ? graphic.color : Color.white;
		return stato;
	}

	public enum Canale { Scala, Movimento, Rotazione, Colore }

	/// <summary>
	/// Brings the element from its state now to the state at k = 1 along the curve, or at once.
	/// A new effect on the same channel replaces the running one.
	/// </summary>
	public void Anima(Canale canale, Action<float> applica, float durata, float ritardo, AnimationCurve curva, bool istantanea, Action callback)
	{
		tweenCanali[(int)canale]?.Kill();
		tweenCanali[(int)canale] = null;
		if (istantanea || durata <= 0 && ritardo <= 0)
		{
			applica(1f);
			callback?.Invoke();
			return;
		}

		DG.Tweening.Tween tween = DOVirtual.Float(0f, 1f, durata, k => applica(k)).SetDelay(ritardo).OnComplete(() => callback?.Invoke());
		if (curva != null && curva.length > 1)
			tween.SetEase(curva);
		tweenCanali[(int)canale] = tween;
	}
}
