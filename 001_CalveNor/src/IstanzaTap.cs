using System;
using UnityEngine;

[Serializable]
public class IstanzaTap
{
	public IstanzaTap(Touchable scriptManager, Vector3 posizione)
	{
		this.scriptManager = scriptManager;
		this.posizione = posizione;
	}

	/// <summary>
	/// Not a MonoBehaviour, so Unity never calls this Update on its own.
	/// </summary>
	public void Update()
	{
		// A tap waits for its second one only for the double-tap time.
		tempoVita += scriptManager.deltaTime;
		if (tempoVita > scriptManager.doubleTapTimeThreshold)
			scriptManager.DistruggiIstanzaTap(this);
	}

	private Touchable scriptManager;

	private float tempoVita;

	/// <summary>
	/// Screen position of the tap.
	/// </summary>
	public Vector3 posizione;
}
