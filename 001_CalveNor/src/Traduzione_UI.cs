/*
 * Shows translated text on the object's Scritta by picking one Traduzione for a language, either
 * from a shared StringaTradotta asset or from the local list. Start gathers the Scritta first,
 * then translates. Traduci picks the language (the inspector one when debug is on, otherwise the
 * system language) and passes the match to SetText, which upper-cases the text and resizes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Traduzione_UI : MonoBehaviour
{
	private void Start()
	{
		PrendiReferences();
		Traduci();
	}

	private void PrendiReferences()
	{
		scritta = new Scritta();
		scritta.gameObject = gameObject;
		scritta.componenti = new Scritta.Componenti();
		scritta.AggiornaComponenti();
	}

	private void SetText(SystemLanguage language, string text, int resize)
	{
		// Traduci can run from the context menu or the debug toggle before Start, so the
		// references are gathered here when needed.
		if (scritta == null)
			PrendiReferences();
		scritta.text = toUpperCase ? text.ToUpper() : text;
		// A size of 0 keeps the text's own size.
		if (resize > 0)
			scritta.SetSize(resize);
	}

	[ContextMenu("Traduci")]
	public void Traduci()
	{
		SystemLanguage linguaScelta = debug ? lingua : Application.systemLanguage;
		// With a global string, the asset's own debug flag and language take precedence over
		// linguaScelta. A missing asset gives null, so the text is left unchanged.
		Traduzione traduzione = usaStringaGlobale
			? (assetTraduzione != null ? StringaTradotta.Trova(assetTraduzione.listaTraduzioni, assetTraduzione.debug ? assetTraduzione.lingua : linguaScelta) : null)
			: StringaTradotta.Trova(listaTraduzioni != null ? listaTraduzioni.listaElementi : null, linguaScelta);
		if (traduzione != null)
			SetText(traduzione.lingua, traduzione.testo, traduzione.resize);
	}

	private void CaricalistaTraduzioniDaAsset()
	{
		if (assetTraduzione == null)
			return;
		listaTraduzioni = new Traduzione_UI.ListaTraduzioni();
		// Clone copies only the array, so the local list can be reordered or resized without
		// touching the asset, but both still share the same Traduzione entries.
		listaTraduzioni.listaElementi = (Traduzione[])assetTraduzione.listaTraduzioni.Clone();
	}

	private void Reset()
	{
		PopolaLista();
	}

	private void PopolaLista()
	{
		// One entry, in English, with the text the object shows now.
		PrendiReferences();
		Traduzione traduzione = new Traduzione();
		traduzione.lingua = SystemLanguage.English;
		traduzione.testo = scritta.text;
		listaTraduzioni = new Traduzione_UI.ListaTraduzioni();
		listaTraduzioni.listaElementi = new Traduzione[] { traduzione };
	}

	private void CambiaValoreDebug()
	{
		Traduci();
	}

	[Header("Text transformations")]
	public bool toUpperCase;

	[OnValueChanged("CambiaValoreDebug")]
	[Header("Allows you to choose the language")]
	public bool debug;

	[Tooltip("Used only if DEBUG is active")]
	[EnableIf("debug", true)]
	public SystemLanguage lingua;
	[ButtonInspector("Translate", null, 0f, 1f, 1.5f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_44;
	[ToggleSinistra]
	[Header("Use a global string defined by a scriptable object (StringaTradotta)")]
	public bool usaStringaGlobale;

	[EnableIf("usaStringaGlobale", false)]
	[NoLabel]
	public StringaTradotta assetTraduzione;
	[SerializeField]
	[EnableIf("!usaStringaGlobale", false)]
	[Space]
	[HeaderStackable("Add translations here", 11, true)]
	private bool inspector_header_52;

	[EnableIf("!usaStringaGlobale", false)]
	public Traduzione_UI.ListaTraduzioni listaTraduzioni;

	private Scritta scritta;

	/// <summary>
	/// The global string the text shows; setting one makes the text use it.
	/// </summary>
	public StringaTradotta StringaTradotta
	{
		get { return assetTraduzione; }
		set
		{
			assetTraduzione = value;
			// Setting null also switches the text back to the local list.
			usaStringaGlobale = value != null;
			Traduci();
		}
	}

	[Serializable]
	public class ListaTraduzioni
	{
		[Reordable]
		public Traduzione[] listaElementi;
	}
}
