using System;
using System.Linq;
using UnityEngine;

public static class Tools
{
	public static bool LayerMaskContainsGameObject(GameObject gameObject, LayerMask layerMask)
	{
		return (layerMask.value & (1 << gameObject.layer)) != 0;
	}

	/// <summary>
	/// Drops the empty entries of the array.
	/// </summary>
	public static void CollapseAll<T>(ref T[] array)
	{
		array = array.Where(elemento => elemento != null).ToArray();
	}

	/// <summary>
	/// valore raised to the power esponente.
	/// </summary>
	public static float Exp(float valore, int esponente)
	{
		return Mathf.Pow(valore, esponente);
	}
}
