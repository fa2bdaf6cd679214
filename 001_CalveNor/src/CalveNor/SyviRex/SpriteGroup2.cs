/*
 * Controls the tint and transparency of every SpriteRenderer below this object as one group, also
 * in edit mode. FetchChildren gathers the renderers, SaveInitialValues snapshots their colours in
 * the same order, and ResetInitialValues writes the snapshot back; Reset runs the first two when
 * the component is reset. SetAlpha and SetColore each overwrite one part of every renderer's
 * colour and record their value in alpha or color, which the other setter then reuses. FadeOut
 * tweens alpha down with DOTween, applying each step through SetAlpha.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace CalveNor.SyviRex
{
	[ExecuteInEditMode]
	public class SpriteGroup2 : MonoBehaviour
	{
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
		[ButtonInspector("FetchChildren", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_19;
		[ButtonInspector("SaveInitialValues", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_191;
		[ButtonInspector("ResetInitialValues", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_192;

		public SpriteRenderer[] items => spriteRendererList;

		public void FetchChildren() { spriteRendererList = GetComponentsInChildren<SpriteRenderer>(); }
		// Colours are matched to renderers by index, so FetchChildren comes first.
		public void SaveInitialValues()
		{
			initialColors = new Color[spriteRendererList.Length];
			for (int i = 0; i < spriteRendererList.Length; i++)
				initialColors[i] = spriteRendererList[i].color;
		}
		public void ResetInitialValues()
		{
			// Does nothing when no snapshot exists or the renderer count has changed since it was
			// taken, since colours pair with renderers by index.
			if (initialColors == null || initialColors.Length != spriteRendererList.Length) return;
			for (int i = 0; i < spriteRendererList.Length; i++)
				spriteRendererList[i].color = initialColors[i];
		}
		// Only alpha changes, so each sprite keeps its own tint.
		public void SetAlpha(float alfa)
		{
			foreach (SpriteRenderer spriteRenderer in spriteRendererList)
			{
				Color old = spriteRenderer.color;
				spriteRenderer.color = new Color(old.r, old.g, old.b, alfa);
			}
			alpha = alfa;
		}
		/// <summary>
		/// The tween starts from the stored alpha, not from the renderers' current colours;
		/// example: alpha 0.5 and duration 2 lowers every sprite from 0.5 to 0 over two seconds.
		/// </summary>
		public void FadeOut(float duration) { DOTween.To(ApplyFadeAlpha, alpha, 0f, duration); }
		// Every sprite gets the same tint, at the group's alpha.
		public void SetColore(Color colore)
		{
			foreach (SpriteRenderer spriteRenderer in spriteRendererList)
				spriteRenderer.color = new Color(colore.r, colore.g, colore.b, alpha);
			color = colore;
		}
		private void SetAlfaEditor() { SetAlpha(alpha); }
		private void SetColoreEditor() { SetColore(color); }
		private void Reset()
		{
			FetchChildren();
			SaveInitialValues();
		}
		private void ApplyFadeAlpha(float f) { SetAlpha(f); }
	}
}
