using System;
using UnityEngine;

public partial class ElementoGrafico
{
	/// <summary>
	/// Whether a sprite animation on the element loops; transitions stop it.
	/// </summary>
	[NonSerialized] public bool loopSprites;

	/// <summary>
	/// Whether the colour may be set back to its start, and how many UI animations ran on it.
	/// </summary>
	[NonSerialized] public bool coloreResetConsentito;
	[NonSerialized] public int animazioniUI;

	/// <summary>
	/// Whether the element's material has that colour property.
	/// </summary>
	public bool HaProprietaColore(string nomeProprietaColore)
	{
		return IsRenderer() && componenti.renderer.material.HasProperty(nomeProprietaColore);
	}

	public void ConsentiColoreReset(bool consenti)
	{
		coloreResetConsentito = consenti;
	}

	public void IncrementaAnimazioniUI(int numero)
	{
		animazioniUI += numero;
	}

	public void SetOpacita(float opacita)
	{
		SetAlpha(opacita, false);
	}
}
