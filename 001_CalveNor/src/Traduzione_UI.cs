using System;
using UnityEngine;
using UnityEngine.UI;

public class Traduzione_UI : MonoBehaviour
{
	private void Start()
	{
	}

	private void PrendiReferences()
	{
	}

	private void SetText(SystemLanguage language, string text, int resize)
	{
	}

	/// <summary>
	/// ContextMenu lets this run from the component's menu in the editor, even outside Play mode.
	/// </summary>
	[ContextMenu("Traduci")]
	public void Traduci()
	{
	}

	private void CaricalistaTraduzioniDaAsset()
	{
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor.
	/// </summary>
	private void Reset()
	{
	}

	private void PopolaLista()
	{
	}

	private void CambiaValoreDebug()
	{
	}

	[Header("Text transformations")]
	public bool toUpperCase;

	[OnValueChanged("CambiaValoreDebug")]
	[Header("Allows you to choose the language")]
	public bool debug;

	[Tooltip("Used only if DEBUG is active")]
	[EnableIf("debug", true)]
	public SystemLanguage lingua;
	/// <summary>
	/// This bool holds no data; it only anchors the Translate button in the inspector.
	/// </summary>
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

	[Serializable]
	public class ListaTraduzioni
	{
		[Reordable]
		public Traduzione[] listaElementi;
	}
}
