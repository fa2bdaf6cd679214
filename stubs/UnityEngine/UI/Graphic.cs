// Stand-in for UnityEngine.UI graphics: Graphic, MaskableGraphic, Image, RawImage, Text; they hold what they would draw.
using System.Collections;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
	public abstract partial class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public RectTransform rectTransform => transform as RectTransform;
		public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>();
		public Canvas canvas => GetComponentInParent<Canvas>();

		// Draw order inside the root canvas: later in the hierarchy is drawn on top.
		internal int depth => System.Array.IndexOf(canvas.rootCanvas.GetComponentsInChildren<Graphic>(), this);

		public virtual void SetAllDirty()
		{
			SetVerticesDirty();
			SetMaterialDirty();
		}

		/// <summary>
		/// Both dirty calls do nothing in this stub, while Unity queues the graphic for a vertex or
		/// material rebuild on the next canvas update.
		/// </summary>
		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		/// <summary>
		/// Empty here, so no mesh is ever built; Unity's default fills vh with a quad over the rect
		/// in the graphic's color.
		/// </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
		}

		// False where a CanvasGroup above stops raycasts.
		internal bool TakesRaycasts()
		{
			return isActiveAndEnabled && raycastTarget && !GetComponentsInParent<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts);
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			Color from = canvasRenderer.GetColor();
			if (!useAlpha)
				targetColor.a = from.a;
			Fade(c => c.SetColor(targetColor), t => canvasRenderer.SetColor(Color.Lerp(from, targetColor, t)), duration, ignoreTimeScale);
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			float from = canvasRenderer.GetAlpha();
			Fade(c => c.SetAlpha(alpha), t => canvasRenderer.SetAlpha(Mathf.Lerp(from, alpha, t)), duration, ignoreTimeScale);
		}

		[System.NonSerialized] Coroutine fade;

		void Fade(System.Action<CanvasRenderer> end, System.Action<float> step, float duration, bool ignoreTimeScale)
		{
			if (fade != null)
				StopCoroutine(fade);
			fade = null;
			if (duration <= 0f || !isActiveAndEnabled)
				end(canvasRenderer);
			else
				fade = StartCoroutine(FadeRoutine(step, duration, ignoreTimeScale));
		}

		static IEnumerator FadeRoutine(System.Action<float> step, float duration, bool ignoreTimeScale)
		{
			for (float t = 0f; t < duration; )
			{
				yield return null;
				t += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				step(Mathf.Clamp01(t / duration));
			}
		}
	}

	public abstract partial class MaskableGraphic : Graphic
	{
	}

	public partial class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}

	public partial class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}
	}

	public partial class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public partial class VertexHelper
	{
	}
}
