// Stand-in for UnityEngine.RectTransform: anchors, pivot and size kept; positions map onto the transform's local position.
using System;

namespace UnityEngine
{
	public partial class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		internal override void CopyFrom(Transform other)
		{
			base.CopyFrom(other);
			if (other is RectTransform r)
			{
				anchorMin = r.anchorMin;
				anchorMax = r.anchorMax;
				pivot = r.pivot;
				sizeDelta = r.sizeDelta;
			}
		}

		/// <summary>
		/// Unlike Unity, where anchoredPosition is the pivot's offset from the anchor reference
		/// point, this stub reads and writes the x and y of localPosition directly.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { return localPosition; }
			set { localPosition = value; }
		}

		Vector2 ParentSize => parent is RectTransform p ? p.rect.size : Vector2.zero;

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize;
				Vector2 size = new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += Vector2.Scale(d, pivot);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize;
			Vector2 sd = sizeDelta;
			int i = (int)axis;
			sd[i] = size - ps[i] * (anchorMax[i] - anchorMin[i]);
			sizeDelta = sd;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = edge == Edge.Left || edge == Edge.Right ? 0 : 1;
			bool end = edge == Edge.Right || edge == Edge.Top;
			Vector2 amin = anchorMin, amax = anchorMax;
			amin[axis] = amax[axis] = end ? 1f : 0f;
			anchorMin = amin;
			anchorMax = amax;
			Vector2 sd = sizeDelta;
			sd[axis] = size;
			sizeDelta = sd;
			Vector2 ap = anchoredPosition;
			ap[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis];
			anchoredPosition = ap;
		}

		public void GetLocalCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin);
			corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax);
			corners[3] = new Vector3(r.xMax, r.yMin);
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			GetLocalCorners(corners);
			for (int i = 0; i < 4; i++)
				corners[i] = TransformPoint(corners[i]);
		}

		/// <summary>
		/// The body is empty here, whereas Unity recalculates rect transform data on this call; in
		/// this stub rect is computed afresh on each read.
		/// </summary>
		public void ForceUpdateRectTransforms()
		{
		}

		public enum Axis
		{
			Horizontal,
			Vertical
		}

		public enum Edge
		{
			Left,
			Right,
			Top,
			Bottom
		}
	}
}
