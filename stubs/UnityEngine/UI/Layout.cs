// Stand-in for UnityEngine.UI layout and effects: layout groups, CanvasScaler and Outline hold their settings; nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract partial class LayoutGroup : UIBehaviour
	{
		public virtual void CalculateLayoutInputHorizontal()
		{
		}

		public virtual void CalculateLayoutInputVertical()
		{
		}

		public virtual void SetLayoutHorizontal()
		{
		}

		public virtual void SetLayoutVertical()
		{
		}
	}

	public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}

	public partial class GridLayoutGroup : LayoutGroup
	{
	}

	public static partial class LayoutRebuilder
	{
		/// <summary>
		/// Empty here, as are the LayoutGroup callbacks, so no rect is sized or moved, while Unity
		/// recomputes the layout under layoutRoot at once.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}

	[RequireComponent(typeof(Canvas))]
	public partial class CanvasScaler : UIBehaviour
	{
		public ScaleMode uiScaleMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode { get; set; }
		public float matchWidthOrHeight { get; set; }
		public float scaleFactor { get; set; } = 1f;

		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
			Expand,
			Shrink
		}
	}

	public abstract partial class BaseMeshEffect : UIBehaviour
	{
	}

	public partial class Shadow : BaseMeshEffect
	{
	}

	public partial class Outline : Shadow
	{
	}
}
