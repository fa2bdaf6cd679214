using System;
using UnityEngine;

[Serializable]
public class IstanzaTap
{
	/// <summary>
	/// Not a MonoBehaviour, so Unity never calls this Update on its own.
	/// </summary>
	public void Update()
	{
	}

	private Touchable scriptManager;

	private float tempoVita;
}
