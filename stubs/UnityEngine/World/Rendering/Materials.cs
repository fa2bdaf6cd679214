// Stand-in for UnityEngine.Material, Shader and Sprite: blank assets that hold their values, nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		/// <summary>
		/// Makes a new Shader for any name, so it never gives null, unlike Unity, which returns
		/// null when no shader has that name.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };

		public static int PropertyToID(string name)
		{
			if (!ids.TryGetValue(name, out int id))
				ids[name] = id = ids.Count + 1;
			return id;
		}

		internal static string NameOf(int id)
		{
			foreach (KeyValuePair<string, int> pair in ids)
				if (pair.Value == id)
					return pair.Key;
			return null;
		}
	}

	public partial class Material : Object
	{
		// Two lists rather than a dictionary, so Instantiate's field copy keeps them.
		List<string> keys = new List<string>();
		List<object> values = new List<object>();

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			keys = new List<string>(source.keys);
			values = new List<object>(source.values);
		}

		public Shader shader { get; set; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		T Get<T>(string name, T fallback) => keys.IndexOf(name) is int i && i >= 0 && values[i] is T t ? t : fallback;

		void Set(string name, object value)
		{
			int i = keys.IndexOf(name);
			if (i >= 0)
				values[i] = value;
			else
			{
				keys.Add(name);
				values.Add(value);
			}
		}

		public bool HasProperty(string name) => keys.Contains(name);
		public bool HasProperty(int nameID) => HasProperty(Shader.NameOf(nameID) ?? "");
		public bool HasColor(string name) => Get<object>(name, null) is Color;
		public void SetFloat(string name, float value) => Set(name, value);
		public void SetFloat(int nameID, float value) => SetFloat(Shader.NameOf(nameID), value);
		public float GetFloat(string name) => Get(name, 0f);
		public float GetFloat(int nameID) => GetFloat(Shader.NameOf(nameID) ?? "");
		public void SetInt(string name, int value) => Set(name, (float)value);
		public int GetInt(string name) => (int)Get(name, 0f);
		public void SetColor(string name, Color value) => Set(name, value);
		public void SetColor(int nameID, Color value) => SetColor(Shader.NameOf(nameID), value);
		public Color GetColor(string name) => Get(name, name == "_Color" ? Color.white : default(Color));
		public Color GetColor(int nameID) => GetColor(Shader.NameOf(nameID) ?? "");
		public void SetTexture(string name, Texture value) => Set(name, value);
		public Texture GetTexture(string name) => Get<Texture>(name, null);
	}

	public partial class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }

		public Bounds bounds
		{
			get
			{
				Vector2 size = rect.size / pixelsPerUnit;
				Vector2 center = (rect.size * 0.5f - pivot) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default)
		{
			return new Sprite
			{
				name = texture != null ? texture.name : "",
				texture = texture,
				rect = rect,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height),
				pixelsPerUnit = pixelsPerUnit,
				border = border
			};
		}
	}

	public enum SpriteMeshType
	{
		FullRect,
		Tight
	}

}
