using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex
{
	/// <summary>
	/// This component also runs in the editor, so its callbacks change scene objects outside Play
	/// mode.
	/// </summary>
	[ExecuteInEditMode]
	public class SpriteGroup2 : MonoBehaviour
	{
		/// <summary>
		/// OnValueChanged names its handler as a string, so renaming SetAlfaEditor without updating
		/// this text stops the editor callback.
		/// </summary>
		[OnValueChanged("SetAlfaEditor")]
		[RangeStackable(0, 1)]
		[FormerlySerializedAs("alfa")]
		public float alpha;
		[OnValueChanged("SetColoreEditor")]
		[FormerlySerializedAs("colore")]
		public Color color;
		[ReadOnly]
		[FormerlySerializedAs("listaSpriteRenderer")]
		public SpriteRenderer[] spriteRendererList;
		[ReadOnly]
		[FormerlySerializedAs("coloriIniziali")]
		public Color[] initialColors;
		[ButtonInspector("PrendiChildren", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_19;
		[ButtonInspector("ImpostaValoriIniziali", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_191;
		[ButtonInspector("ReimpostaValoriIniziali", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_192;

		public void FetchChildren() { }
		public void SaveInitialValues() { }
		public void ResetInitialValues() { }
		public void SetAlpha(float alfa) { }
		public void FadeOut(float duration) { }
		public void SetColore(Color colore) { }
		private void SetAlfaEditor() { }
		private void SetColoreEditor() { }
		private void Reset() { }
		private void ApplyFadeAlpha(float f) { }
	}
}
