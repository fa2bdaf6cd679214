using UnityEngine;

public static class TipoCurvaAnimazioneExtensionMethod
{
	/// <summary>
	/// Loads the preset curve of this type into curva.
	/// </summary>
	public static void Init(this TipoCurvaAnimazione tipoCurva, AnimationCurve curva)
	{
		curva.keys = CurvaAnimazione.TipoCurva(tipoCurva).keys;
	}
}
