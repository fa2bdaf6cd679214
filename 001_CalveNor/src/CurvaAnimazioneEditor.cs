/*
 * An inspector helper for an AnimationCurve. Stampa logs each keyframe's time, value, tangents and
 * weights. AggiornaListaKeyframe mirrors the keys into read-only KeyframeDebug entries, and
 * CaricaCurva hands the curve to curvaAnimazione.Init.
 */
using UnityEngine;

public class CurvaAnimazioneEditor : MonoBehaviour {

	public AnimationCurve curva;

	public KeyframeDebug[] keyframesCurva;

	[ButtonInspector("Stampa", null, 0f, 1f, 1.25f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_11;
	
	[ButtonInspector("CaricaCurva", null, 0f, 1f, 1.25f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_50;

	public TipoCurvaAnimazione curvaAnimazione;

	/// <summary>
	/// A serializable copy of a Keyframe's fields, so the inspector can show them read-only.
	/// </summary>
	[System.Serializable]
	public class KeyframeDebug
	{
		[ReadOnly]
		public float time;

		[ReadOnly]
		public float value;

		[ReadOnly]
		public float inTangent;

		[ReadOnly]
		public float outTangent;

		[ReadOnly]
		public float inWeight;

		[ReadOnly]
		public float outWeight;

		[ReadOnly]
		public WeightedMode weightedMode;
	}

	private void Stampa()
	{
		// Each read of curva.keys builds a new array, so the loop copies the keys on every access.
		string stampa = "Stampa di " + curva.keys.Length + " keyframes della Curva Animazione " + name + System.Environment.NewLine;

		for(int i = 0; i < curva.keys.Length; i++)
		{
			stampa = stampa + "▽ Keyframe " + i + System.Environment.NewLine
				+ "time: " + curva.keys[i].time.ToString() + System.Environment.NewLine
				+ "value: " + curva.keys[i].value.ToString() + System.Environment.NewLine;
				
			// Equal in and out tangents are printed once as a single tangent.
			if(curva.keys[i].inTangent != curva.keys[i].outTangent)
			{
				stampa = stampa + "\tinTangent: " + curva.keys[i].inTangent.ToString() + System.Environment.NewLine
						+ "\toutTangent: " + curva.keys[i].outTangent.ToString() + System.Environment.NewLine;
			}
			else
			{
				stampa = stampa + "\ttangent: " + curva.keys[i].inTangent.ToString() + System.Environment.NewLine;
			}

			// When the weights are equal, the weighted mode is logged in place of the weight
			// values.
			if(curva.keys[i].inWeight != curva.keys[i].outWeight)
			{
				stampa = stampa + "\tinWeight: " + curva.keys[i].inWeight.ToString() + System.Environment.NewLine
						+ "\toutWeight: " + curva.keys[i].outWeight.ToString();
			}
			else
			{
				stampa = stampa + "\tweight: " + curva.keys[i].weightedMode.ToString();
			}

		}

		print(stampa);
	}

	private void AggiornaListaKeyframe()
    {
		// The array is rebuilt on each call, so its length always matches the current number of
		// keys.
		keyframesCurva = new KeyframeDebug[curva.keys.Length];

		for(int i = 0; i < keyframesCurva.Length; i++)
		{
			keyframesCurva[i] = new KeyframeDebug();
			keyframesCurva[i].time = curva.keys[i].time;
			keyframesCurva[i].value = curva.keys[i].value;
			keyframesCurva[i].inTangent = curva.keys[i].inTangent;
			keyframesCurva[i].outTangent = curva.keys[i].outTangent;
			keyframesCurva[i].inWeight = curva.keys[i].inWeight;
			keyframesCurva[i].outWeight = curva.keys[i].outWeight;
			keyframesCurva[i].weightedMode = curva.keys[i].weightedMode;
		}
    }

	private void OnValidate() 
	{
	}

	private void Reset()
	{
	}

	public void CaricaCurva()
    {
		curvaAnimazione.Init(curva);
    }
}
