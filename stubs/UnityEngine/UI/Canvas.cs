// Stand-in for UnityEngine's canvas types: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility (screen x,y = world x,y).
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public sealed partial class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;

		internal Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null)
						root = c;
				}
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	public sealed partial class CanvasGroup : Behaviour
	{
		float alphaValue = 1f;

		public float alpha
		{
			get { return alphaValue; }
			set { alphaValue = Mathf.Clamp01(value); }
		}

		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}

	public sealed partial class CanvasRenderer : Component
	{
		Color color = Color.white;

		public Color GetColor() => color;
		public void SetColor(Color c) => color = c;
		public float GetAlpha() => color.a;

		public void SetAlpha(float a)
		{
			color.a = a;
		}
	}

	public static partial class RectTransformUtility
	{
		/// <summary>
		/// Unlike Unity, cam is ignored and the screen point is read as a world point, as Unity
		/// does only when no camera is given.
		/// </summary>
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
		{
			return rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			// This stub always returns true, while Unity returns false when the screen ray misses
			// the rect's plane.
			return true;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return worldPoint;
		}
	}
}
