// Stand-in for UnityEngine.UI.Slider's normalizedValue: the value as a fraction of its range.
namespace UnityEngine.UI
{
	public partial class Slider
	{
		public float normalizedValue
		{
			get { return Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}
}
