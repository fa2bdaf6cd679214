using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Extension methods the framework and the components call.
public static partial class LorrariaFramework
{
	/// <summary>
	/// The elements in brackets, e.g. "[1, 2, 3]".
	/// </summary>
	public static string Stringify<T>(this T[] array) => "[" + string.Join(", ", array) + "]";

	public static List<T> ConvertToList<T>(this T[] array) => new List<T>(array);

	public static T[] ConvertToArray<T>(this List<T> lista) => lista.ToArray();

	public static void AggiungiAllaLista<T>(this List<T> lista, List<T> elementi) => lista.AddRange(elementi);

	public static bool IsDouble(this string testo) => double.TryParse(testo, NumberStyles.Float, CultureInfo.InvariantCulture, out _);

	/// <summary>
	/// A real number: a decimal that is not infinite or NaN.
	/// </summary>
	public static bool IsNumeroReale(this string testo) => double.TryParse(testo, NumberStyles.Float, CultureInfo.InvariantCulture, out double numero) && double.IsFinite(numero);

	/// <summary>
	/// The spellings ConvertiInBooleana accepts: true/false, vero/falso, 1/0, in any case.
	/// </summary>
	public static bool IsBoolean(this string testo)
	{
		string minuscolo = testo.Trim().ToLowerInvariant();
		return minuscolo == "true" || minuscolo == "false" || minuscolo == "vero" || minuscolo == "falso" || minuscolo == "1" || minuscolo == "0";
	}

	public static bool ToBoolean(this string testo) => ConvertiInBooleana(testo.Trim());

	/// <summary>
	/// The colour of the first common colour property the material has, or null.
	/// </summary>
	public static Color? GetColorePerNomiComuniColoriMaterials(this Material materiale)
	{
		string nome = materiale.GetNomeColorePerNomiComuniColoriMaterials();
		return nome != null ? materiale.GetColor(nome) : (Color?)null;
	}

	public static string GetNomeColorePerNomiComuniColoriMaterials(this Material materiale)
	{
		return nomiComuniColoriMaterials.FirstOrDefault(materiale.HasProperty);
	}

	public static Vector2 ToNeg(this Vector2 vettore) => -vettore;

	/// <summary>
	/// Adds a component of that type to the object, unless it already has one.
	/// </summary>
	public static void CopiaComponenti(this MonoBehaviour script, Type tipoComponente)
	{
		if (script.GetComponent(tipoComponente) == null)
			script.gameObject.AddComponent(tipoComponente);
	}
}

public static class PhysicsExtension
{
	/// <summary>
	/// Stops the body where it is.
	/// </summary>
	public static void Blocca(Rigidbody rigidbody, bool rimuoviVelocita = true, bool rimuoviVelocitaAngolare = true)
	{
		if (rimuoviVelocita)
			rigidbody.velocity = Vector3.zero;
		if (rimuoviVelocitaAngolare)
			rigidbody.angularVelocity = Vector3.zero;
	}
}

public static class OggettoSerializzabile
{
	/// <summary>
	/// The fields Unity would serialize: public ones and those marked SerializeField.
	/// </summary>
	public static FieldInfo[] SerializzaClasse(Type tipo)
	{
		return tipo.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.Where(campo => (campo.IsPublic || campo.IsDefined(typeof(SerializeField), true)) && !campo.IsDefined(typeof(NonSerializedAttribute), true))
			.ToArray();
	}
}

public static class Maps
{
	/// <summary>
	/// Where valore lies from a (0) to b (1).
	/// </summary>
	public static float Rapporto(float valore, float a, float b) => (valore - a) / (b - a);

	/// <summary>
	/// Slope of the line through (x1, y1) and (x2, y2).
	/// </summary>
	public static float CoefficienteAngolare(float x1, float y1, float x2, float y2) => (y2 - y1) / (x2 - x1);

	/// <summary>
	/// The q for which m * (q + x) = y, on the line of slope m through (x, y).
	/// </summary>
	public static float CoefficenteAngolareLength(float x, float y, float m) => y / m - x;
}

public static class AnimationCurves
{
	/// <summary>
	/// A curve along the cubic Bezier of the four points (x is time, y value).
	/// </summary>
	public static AnimationCurve bezier(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
		const int passi = 16;
		Keyframe[] chiavi = new Keyframe[passi + 1];
		for (int i = 0; i <= passi; i++)
		{
			float t = i / (float)passi;
			float u = 1f - t;
			Vector2 punto = u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
			chiavi[i] = new Keyframe(punto.x, punto.y);
		}
		return new AnimationCurve(chiavi);
	}
}
