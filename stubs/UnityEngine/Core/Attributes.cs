// Stand-in for UnityEngine's serialization and inspector attributes (they only mark code).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeReference : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header)
		{
			this.header = header;
		}
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;

		public TooltipAttribute(string tooltip)
		{
			this.tooltip = tooltip;
		}
	}

	public sealed class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;

		public SpaceAttribute(float height = 8f)
		{
			this.height = height;
		}
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min, max;

		public RangeAttribute(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}

	public sealed class MinAttribute : PropertyAttribute
	{
		public readonly float min;

		public MinAttribute(float min)
		{
			this.min = min;
		}
	}

	public sealed class TextAreaAttribute : PropertyAttribute
	{
		/// <summary>
		/// Unity keeps minLines and maxLines on the attribute; this stub drops both.
		/// </summary>
		public TextAreaAttribute(int minLines = 3, int maxLines = 3)
		{
		}
	}

	public sealed class MultilineAttribute : PropertyAttribute
	{
		/// <summary>
		/// Unity keeps the line count; this stub drops it.
		/// </summary>
		public MultilineAttribute(int lines = 3)
		{
		}
	}

	public sealed class ColorUsageAttribute : PropertyAttribute
	{
		/// <summary>
		/// Unity keeps showAlpha and hdr; this stub drops them.
		/// </summary>
		public ColorUsageAttribute(bool showAlpha, bool hdr = false)
		{
		}
	}

	public sealed class ContextMenuItemAttribute : PropertyAttribute
	{
		public ContextMenuItemAttribute(string name, string function)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		/// <summary>
		/// Unity keeps the item name, validate flag and priority; this stub drops them.
		/// </summary>
		public ContextMenu(string itemName, bool isValidateFunction = false, int priority = 1000000)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName, int order = 0)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteAlways : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DefaultExecutionOrder : Attribute
	{
		public int order { get; }

		public DefaultExecutionOrder(int order)
		{
			this.order = order;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SelectionBaseAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute
	{
		public RuntimeInitializeOnLoadMethodAttribute()
		{
		}

		/// <summary>
		/// Unity keeps the load type as loadType; this stub drops it.
		/// </summary>
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
		{
		}
	}

	public enum RuntimeInitializeLoadType
	{
		AfterSceneLoad,
		BeforeSceneLoad,
		AfterAssembliesLoaded,
		BeforeSplashScreen,
		SubsystemRegistration
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		/// <summary>
		/// Unity keeps the old name; this stub drops it.
		/// </summary>
		public FormerlySerializedAsAttribute(string oldName)
		{
		}
	}
}

namespace UnityEngine.Scripting
{
	[AttributeUsage(AttributeTargets.All)]
	public class PreserveAttribute : Attribute
	{
	}
}

namespace UnityEngine.Bindings
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class NativeHeaderAttribute : Attribute
	{
		public string Header { get; set; }

		public NativeHeaderAttribute(string header)
		{
			Header = header;
		}
	}
}
