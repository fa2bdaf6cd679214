/*
 * Declares PropertyAttribute subclasses that tag inspector fields; none of them stores its
 * constructor arguments, so each one carries only its type and where it is placed. Several
 * Italian-named ones derive from an English-named one and pass every argument straight to its
 * base.
 */
using System;
using UnityEngine;

// The author's inspector attributes: they only mark fields and methods for the editor's drawers.

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
public class EnableIfAttribute : PropertyAttribute
{
	/// <summary>
	/// The only one with its own AttributeUsage: it may sit on fields or properties, and several
	/// times on the same member.
	/// </summary>
	public EnableIfAttribute(string condizione, bool nascondi = false)
	{
	}
}

public class ButtonInspectorAttribute : PropertyAttribute
{
	/// <summary>
	/// Every argument after metodo has a default, so a use may give just the method name.
	/// </summary>
	public ButtonInspectorAttribute(string metodo, string testo = null, float indentazione = 0f, float larghezza = 1f, float altezza = 1.25f, bool a = false, bool b = false, bool c = false, bool showInEditor = false)
	{
	}
}

public class HeaderStackableAttribute : PropertyAttribute
{
	public HeaderStackableAttribute(string testo, int fontSize = 12, bool topPadding = false, int headerSize = 12)
	{
	}
}

public class SpaceStackableAttribute : PropertyAttribute
{
	public SpaceStackableAttribute(int altezza = 8)
	{
	}
}

public class RangeStackableAttribute : PropertyAttribute
{
	public RangeStackableAttribute(float min, float max)
	{
	}

	/// <summary>
	/// This overload takes a string where the first takes the max, so a use picks one by the type
	/// of its second argument.
	/// </summary>
	public RangeStackableAttribute(float min, string metodoMassimo)
	{
	}
}

public class TooltipStackableAttribute : PropertyAttribute
{
	public TooltipStackableAttribute(string tooltip)
	{
	}
}

/// <summary>
/// Derives from LineHorizontal rather than PropertyAttribute, taking whatever that class declares.
/// </summary>
public class LineHorizontalStackable : LineHorizontal
{
}

public class UnfoldAttribute : PropertyAttribute
{
}

public class NoLabelAttribute : PropertyAttribute
{
}

public class IndentAttribute : PropertyAttribute
{
}

public class ReordableAttribute : PropertyAttribute
{
}

public class EnableInPlayModeAttribute : PropertyAttribute
{
	public EnableInPlayModeAttribute(bool soloInPlayMode = false)
	{
	}
}

public class ReadOnlyAttribute : PropertyAttribute
{
}

public class OnValueChangedAttribute : PropertyAttribute
{
	public OnValueChangedAttribute(string metodo)
	{
	}
}

public class LabelAttribute : PropertyAttribute
{
	public LabelAttribute(string testo)
	{
	}
}

public class ColoredAttribute : PropertyAttribute
{
	public ColoredAttribute(float a, float b, float c, float d, float e, float f, float g, float h, float i)
	{
	}
}

/// <summary>
/// Same nine float arguments as ColoredAttribute, handed on in the same order, so a lookup for
/// ColoredAttribute also finds this one.
/// </summary>
public class ColoratoAttribute : ColoredAttribute
{
	public ColoratoAttribute(float a, float b, float c, float d, float e, float f, float g, float h, float i) : base(a, b, c, d, e, f, g, h, i)
	{
	}
}

public class ToggleLeftAttribute : PropertyAttribute
{
	public ToggleLeftAttribute(string testo = null)
	{
	}
}

/// <summary>
/// Passes its optional text on to ToggleLeftAttribute unchanged.
/// </summary>
public class ToggleSinistraAttribute : ToggleLeftAttribute
{
	public ToggleSinistraAttribute(string testo = null) : base(testo)
	{
	}
}

public class ToggleButtonAttribute : PropertyAttribute
{
	public ToggleButtonAttribute(string testo, float indentazione = 0f, float larghezza = 1f, float altezza = 1.25f)
	{
	}
}

/// <summary>
/// Forwards all four arguments, defaults included, to ToggleButtonAttribute.
/// </summary>
public class ToggleBottoneAttribute : ToggleButtonAttribute
{
	public ToggleBottoneAttribute(string testo, float indentazione = 0f, float larghezza = 1f, float altezza = 1.25f) : base(testo, indentazione, larghezza, altezza)
	{
	}
}
