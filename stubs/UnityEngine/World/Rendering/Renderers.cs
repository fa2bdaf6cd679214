// Stand-in for UnityEngine's renderers (Sprite, Line, Trail, Mesh), TextMesh and SortingLayer: they hold what they would draw.
using System;
using System.Linq;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		Material[] shared = { new Material((Shader)null) { name = "Default" } };
		bool instanced;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// True whenever the renderer is enabled and active here, while in Unity it is true only
		/// when some camera sees the renderer.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public uint renderingLayerMask { get; set; } = 1;

		public string sortingLayerName
		{
			get { return SortingLayer.IDToName(sortingLayerID); }
			set { sortingLayerID = SortingLayer.NameToID(value); }
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; instanced = false; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = (Material[])value.Clone(); instanced = false; }
		}

		public Material material
		{
			get { return materials.FirstOrDefault(); }
			set { sharedMaterial = value; instanced = true; }
		}

		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					shared = shared.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null).ToArray();
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = (Material[])value.Clone(); instanced = true; }
		}

		/// <summary>
		/// A zero-size box at the transform's position, unlike Unity, whose bounds enclose what the
		/// renderer draws, such as a mesh.
		/// </summary>
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return new Bounds(transform.position, Vector3.zero);
				Bounds local = sprite.bounds;
				Bounds b = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(local.max));
				b.Encapsulate(transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0f)));
				b.Encapsulate(transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0f)));
				return b;
			}
		}
	}

	public partial class LineRenderer : Renderer
	{
		Vector3[] points = new Vector3[2];

		public int positionCount
		{
			get { return points.Length; }
			set { Array.Resize(ref points, value); }
		}

		public bool useWorldSpace { get; set; } = true;
		public bool loop { get; set; }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public float widthMultiplier { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();

		public void SetPosition(int index, Vector3 position) => points[index] = position;
		public Vector3 GetPosition(int index) => points[index];

		public void SetPositions(Vector3[] positions)
		{
			Array.Copy(positions, points, Math.Min(positions.Length, points.Length));
		}
	}

	public partial class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public bool emitting { get; set; } = true;
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public Gradient colorGradient { get; set; } = new Gradient();

		/// <summary>
		/// Does nothing, as this stub keeps no trail points, while Unity removes the trail's
		/// points.
		/// </summary>
		public void Clear()
		{
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
	}

	public partial struct SortingLayer
	{
		static readonly string[] names = { "Default", "Foreground" };

		public int id { get; private set; }
		public string name => IDToName(id);
		public int value => id;
		public static SortingLayer[] layers => names.Select((n, i) => new SortingLayer { id = i }).ToArray();

		public static int NameToID(string name) => Math.Max(0, Array.IndexOf(names, name));
		public static string IDToName(int id) => id >= 0 && id < names.Length ? names[id] : "";
		public static int GetLayerValueFromName(string name) => NameToID(name);
	}
}
