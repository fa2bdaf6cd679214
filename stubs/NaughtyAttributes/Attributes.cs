// Stand-in for NaughtyAttributes: the inspector attributes the code puts on fields and methods (they only mark them).
using System;

namespace NaughtyAttributes
{
	/// <summary>
	/// The constructors in this stub drop their arguments, while NaughtyAttributes keeps the
	/// condition, group and callback names for its inspector drawers.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public abstract class NaughtyAttribute : Attribute
	{
	}

	public class ReadOnlyAttribute : NaughtyAttribute
	{
	}

	public class ShowNonSerializedFieldAttribute : NaughtyAttribute
	{
	}

	public class LayerAttribute : NaughtyAttribute
	{
	}

	public class EnableIfAttribute : NaughtyAttribute
	{
		public EnableIfAttribute(string condition, bool enabled = true)
		{
		}
	}

	public class ShowIfAttribute : NaughtyAttribute
	{
		public ShowIfAttribute(string condition)
		{
		}
	}

	public class HideIfAttribute : NaughtyAttribute
	{
		public HideIfAttribute(string condition)
		{
		}
	}

	public class FoldoutAttribute : NaughtyAttribute
	{
		public FoldoutAttribute(string name)
		{
		}
	}

	public class BoxGroupAttribute : NaughtyAttribute
	{
		public BoxGroupAttribute(string name)
		{
		}
	}

	public class OnValueChangedAttribute : NaughtyAttribute
	{
		public OnValueChangedAttribute(string callbackName)
		{
		}
	}

	public class ButtonAttribute : NaughtyAttribute
	{
		public ButtonAttribute(string text = null)
		{
		}
	}
}
