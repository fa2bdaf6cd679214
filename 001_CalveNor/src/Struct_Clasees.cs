/*
 * Provides serializable helpers for Unity objects: an axis-aligned box, a text wrapper, a colour
 * and alpha wrapper, and animation timing values. Box keeps its bounds in six min/max floats.
 * Aggiorna rebuilds those floats from two Transforms, or rebuilds the private vertices from the
 * floats. GetDimensioni, GetCentro and Disegna call Aggiorna first, while the inside tests, Clampa
 * and Random read the stored floats as they are. Scritta and ElementoGrafico cache the components
 * found on their gameObject through AggiornaComponenti. Their getters read the first cached
 * component in a fixed order, and their setters write to every cached one.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//*************************    CLASSI    ****************************

#pragma warning disable

[Serializable]
public class Box
{
	//CLASSI INTERNE
	public enum TipoBox { Transform, Vertici, Coordinate }

	//VARIABILI GLOBALI
	[Tooltip("TRANSFORM: usa due Transform come vertici\nVERTICI: usa due Vector3 come vertici\nCOORDINATE: usa i valori minimi e massimi")]
	public TipoBox tipoBox = TipoBox.Transform;

	/// <summary>
	/// Transform mode and Vertici mode both read these two Transforms; the methods named in the
	/// EnableIf strings decide which group of fields applies.
	/// </summary>
	[Space][Header("Transform")][EnableIf("TipoTransform", true)] public Transform verticeTransformUno;
	[EnableIf("TipoTransform", true)] public Transform verticeTransformDue;

	[Header("Coordinate")]
	[EnableIf("TipoCoordinate", true)] public float xMinima;
	[EnableIf("TipoCoordinate", true)] public float xMassima;
	[EnableIf("TipoCoordinate", true)] public float yMinima;
	[EnableIf("TipoCoordinate", true)] public float yMassima;
	[EnableIf("TipoCoordinate", true)] public float zMinima;
	[EnableIf("TipoCoordinate", true)] public float zMassima;

	/// <summary>
	/// The attribute string names Aggiorna, the method this inspector entry is tied to.
	/// </summary>
	[SerializeField][ButtonInspector("Aggiorna")] bool inspector_bottone_2450;

	//FUNZIONI
	bool TipoTransform() {  return tipoBox == TipoBox.Transform; }
	/// <summary>
	/// These checks are referenced by name from the EnableIf attributes above.
	/// </summary>
	bool TipoVertici() {    return tipoBox == TipoBox.Vertici; }
	bool TipoCoordinate() { return tipoBox == TipoBox.Coordinate; }

	//PROPRIETA | FUNZIONI AD ESPRESSIONE
	public float width { get { return Mathf.Abs(xMinima - xMassima); } }//"Mathf.Abs" annulla i valori negativi così che il risultato sia sempre un numero positivo
	/// <summary>
	/// Abs makes each extent positive whichever bound is larger, so xMinima 6 and xMassima 2 still
	/// give a width of 4.
	/// </summary>
	public float height { get { return Mathf.Abs(yMinima - yMassima); } }
	public float depth { get { return Mathf.Abs(zMinima - zMassima); } }
	public float valoreMinimoX => xMinima;
	public float valoreMassimoX => xMassima;
	public float valoreMinimoY => yMinima;
	public float valoreMassimoY => yMassima;
	public float valoreMinimoZ => zMinima;
	public float valoreMassimoZ => zMassima;
	/// <summary>
	/// These return the same values as width and height.
	/// </summary>
	public float valoreMaxMinX => width;
	public float valoreMaxMinY => height;
	/// <summary>
	/// The branch is chosen by comparing the x bounds only, and that choice applies to all three
	/// axes. With xMinima 2 and xMassima 6 the x centre is 2 + 4/2 = 4; with them swapped it is 2 +
	/// 2 = 4.
	/// </summary>
	public Vector3 centro { get { return (xMinima < xMassima) ? new Vector3(xMinima + width / 2, yMinima + height / 2, zMinima + depth / 2) : new Vector3(xMassima + width / 2, yMassima + height / 2, zMassima + depth / 2); } }

	//VARIABILI GLOBALI PRIVATE INTERNE
	Vector3 verticeBasso;	//origine
	/// <summary>
	/// These are refreshed only by Aggiorna and are read only by Disegna. Until a refresh succeeds
	/// they keep their default zero vectors.
	/// </summary>
	Vector3 verticeAlto;	//fine

	//FUNZIONI

	//PUBLIC
	public Vector3 GetDimensioni()
	{
		// Refreshing first makes Transform mode report where the two Transforms are now.
		Aggiorna();

		return new Vector3(width, height, depth);
	}

	public Vector3 GetCentro()
	{
		// Same expression as the centro property, evaluated after a refresh.
		Aggiorna();

		return (xMinima < xMassima) ? new Vector3(xMinima + width / 2, yMinima + height / 2, zMinima + depth / 2) : new Vector3(xMassima + width / 2, yMassima + height / 2, zMassima + depth / 2);
	}

	/// <summary>
	/// If the mode's inputs are missing, a warning is logged and every stored value stays as it
	/// was.
	/// </summary>
	public void Aggiorna()
	{
		switch(tipoBox)
		{
			case TipoBox.Transform:
				if(verticeTransformUno != null && verticeTransformDue != null)
				{
					CalcolaVettoriVertici();
				}
				else
				{
					Debug.LogWarning("Aggiornamento Box non eseguito per parametri non inseriti.");
				}
				break;

			case TipoBox.Vertici:
				// Vertici mode has no Vector3 fields of its own, so it needs the same two
				// Transforms as Transform mode.
				if(verticeTransformUno != null && verticeTransformDue != null)
				{
					CalcolaVettoriVertici();
				}
				else
				{
					Debug.LogWarning("Aggiornamento Box non eseguito per parametri non inseriti.");
				}
				break;

			case TipoBox.Coordinate:
				// In Coordinate mode a box that is flat on any axis is not copied into the
				// vertices, so Disegna keeps drawing the previous ones.
				if(width != 0 && height != 0 && depth != 0)
				{
					CalcolaCoordinate();
				}
				else
				{
					Debug.LogWarning("Aggiornamento Box non eseguito per parametri non inseriti.");
				}
				break;
		}
	}

	//PRIVATE
	private void CalcolaVettoriVertici()
	{
		// Positions are world space and are read once per refresh.
		Vector3 posUno = verticeTransformUno.position;
		Vector3 posDue = verticeTransformDue.position;

		// Each axis is sorted on its own, so the Transforms can sit at any two opposite corners.
		// For example, x values 5 and 1 give a minimum of 1 and a maximum of 5.
		if(posUno.x <= posDue.x)
		{
			verticeBasso.x = posUno.x;
			verticeAlto.x = posDue.x;
		}
		else
		{
			verticeBasso.x = posDue.x;
			verticeAlto.x = posUno.x;
		}

		if (posUno.y <= posDue.y)
		{
			verticeBasso.y = posUno.y;
			verticeAlto.y = posDue.y;
		}
		else
		{
			verticeBasso.y = posDue.y;
			verticeAlto.y = posUno.y;
		}

		if (posUno.z <= posDue.z)
		{
			verticeBasso.z = posUno.z;
			verticeAlto.z = posDue.z;
		}
		else
		{
			verticeBasso.z = posDue.z;
			verticeAlto.z = posUno.z;
		}

		// Writing back keeps the min fields at or below the max fields. The tests, Clampa and
		// Random rely on that order.
		xMinima = verticeBasso.x;
		xMassima = verticeAlto.x;
		yMinima = verticeBasso.y;
		yMassima = verticeAlto.y;
		zMinima = verticeBasso.z;
		zMassima = verticeAlto.z;
	}

	/// <summary>
	/// Every call copies the coordinates into the vertices, so later edits to the fields are kept.
	/// </summary>
	private void CalcolaCoordinate()
	{
		//aggiorna i vertici con i parametri delle coordinate della classe Box
		//x | coordinate sull'asse X
		verticeBasso.x = xMinima;
		// The values are copied unsorted, so reversed bounds give a negative size in Disegna.
		verticeAlto.x = xMassima;

		//y | coordinate sull'asse Y
		verticeBasso.y = yMinima;
		verticeAlto.y = yMassima;

		//z | coordinate sull'asse Z
		verticeBasso.z = zMinima;
		verticeAlto.z = zMassima;
	}

	/// <summary>
	/// Bounds are inclusive on every axis, so a point on a face counts as inside.
	/// </summary>
	public bool IsPositionInside(Vector3 position)
	{
		return position.x >= xMinima && position.x <= xMassima
			&& position.y >= yMinima && position.y <= yMassima
			&& position.z >= zMinima && position.z <= zMassima;
	}

	/// <summary>
	/// The exact negation of IsPositionInside, so a point on a face is not outside.
	/// </summary>
	public bool IsPositionOutside(Vector3 position)
	{
		return position.x < xMinima || position.x > xMassima
			|| position.y < yMinima || position.y > yMassima
			|| position.z < zMinima || position.z > zMassima;
	}

	/// <summary>
	/// Each axis is clamped on its own, so a point beyond a corner moves to that corner.
	/// </summary>
	public Vector3 Clampa(Vector3 posizione)
	{
		//restituisce posizione dopo aver clampato le coordinate attuali all'interno dei margini del Box
		return new Vector3(
						Mathf.Clamp(posizione.x, xMinima, xMassima),
						Mathf.Clamp(posizione.y, yMinima, yMassima),
						Mathf.Clamp(posizione.z, zMinima, zMassima)
						);
	}

	/// <summary>
	/// The float overload of Range is inclusive at both ends. A zero-width axis always returns its
	/// single value.
	/// </summary>
	public Vector3 Random()
	{
		return new Vector3(
							UnityEngine.Random.Range(xMinima, xMassima),
							UnityEngine.Random.Range(yMinima, yMassima),
							UnityEngine.Random.Range(zMinima, zMassima)
							);
	}

	/// <summary>
	/// Meant to be called from a gizmo-drawing callback, because it sets the Gizmos colour and
	/// draws through Gizmos.
	/// </summary>
	public void Disegna(Color? colore = null)
	{
		Aggiorna();

		// The centre and size come from the private vertices, not the fields, so a skipped refresh
		// draws the last successful state.
		Vector3 center = (verticeAlto + verticeBasso) / 2;
		Vector3 size = verticeAlto - verticeBasso;

		//test gizmos
		Gizmos.color = colore ?? Color.blue;
		Gizmos.DrawWireCube(center, size);
	}
}

[System.Serializable]
public class Scritta
{
	//FIELDS | CAMPI
	public GameObject gameObject;

	/// <summary>
	/// The attribute string names AggiornaComponenti; the numeric arguments are passed to the
	/// custom attribute.
	/// </summary>
	[SerializeField][ButtonInspector("AggiornaComponenti", null, 0f, 1f, 1.25f, true)] bool inspector_bottone;
	public Componenti componenti;

	//PROPRIETY - METHODS ON THE FLY | PROPRIETA - METODI AL VOLO
	public string text
	{
		// Reading text does not refresh the components, while writing it does.
		get { return GetText(); }
		set { SetText(value); }
	}

	public bool IsInizializzata
	{
		// The wrapper counts as ready when its GameObject is set and at least one text component
		// was cached.
		get { return HasGameObject() && (componenti.AlmenoUnComponenteOttenuto()); }
	}

	//METHODS | METODI
	//PRIVATE
	bool HasGameObject() { return gameObject != null; }

	//PUBLIC - GET
	public string GetText()
	{
		// Returns null until AggiornaComponenti has cached at least one component.
		if(!IsInizializzata)
			return null;

		// The first match wins: TextMesh, then TMP_Text, then UI Text.
		if(componenti.textMesh != null)
			return componenti.textMesh.text;

		if(componenti.TMP != null)
			return componenti.TMP.text;

		if(componenti.text != null)
			return componenti.text.text;

		return null;
	}

	//PUBLIC - SET
	public void SetText(string testo)
	{
		// Components are looked up again on every write, so components added since the last lookup
		// are picked up.
		AggiornaComponenti();

		if(!IsInizializzata)
			return;

		// Every cached text component receives the text, not just the first one.
		if(componenti.textMesh != null)
			componenti.textMesh.text = testo;

		if(componenti.TMP != null)
			componenti.TMP.text = testo;

		if(componenti.text != null)
			componenti.text.text = testo;
	}

	/// <summary>
	/// Only a legacy TextMesh gets the size. TMP or UI Text alone is left unchanged.
	/// </summary>
	public void SetSize(int fontSize)
	{
		AggiornaComponenti();

		if(!IsInizializzata)
			return;

		if(componenti.textMesh != null)
			componenti.textMesh.fontSize = fontSize;
	}

	/// <summary>
	/// Found components replace the cached ones and missing ones become null. A null gameObject
	/// keeps the old cache.
	/// </summary>
	public void AggiornaComponenti()
	{
		if(gameObject == null)
			return;

		//inizializza i valori
		componenti.textMesh = gameObject.GetComponent<TextMesh>();
		// TMP_Text is the shared base type, so both world-space and UI TextMeshPro components
		// match.
		componenti.TMP = gameObject.GetComponent<TMPro.TMP_Text>();
		componenti.text = gameObject.GetComponent<UnityEngine.UI.Text>();
	}

	//COMPONENTI INTERNE
	[Serializable]
	public class Componenti
	{
		//FIELDS | CAMPI
		[ReadOnly] public TextMesh textMesh;
		[ReadOnly] public TMPro.TMP_Text TMP;
		[ReadOnly] public UnityEngine.UI.Text text;

		//METHODS | METODI
		public bool AlmenoUnComponenteOttenuto()
		{
			return textMesh != null || TMP != null || text != null;
		}
	}
}

[Serializable]
public partial class ElementoGrafico
{
	//FIELDS | CAMPI
	public GameObject gameObject;
	/// <summary>
	/// Links an inspector entry to AggiornaComponenti, the step that must run before the getters
	/// and setters find anything.
	/// </summary>
	[SerializeField][ButtonInspector("AggiornaComponenti", null, 0f, 1f, 1.25f, true)] bool inspector_bottone;
	public Componenti componenti;

	/// <summary>
	/// The count stays -1 until CalcolaMaterialiApplicati runs and counts at least one component.
	/// </summary>
	private int _numeroMaterialiApplicati = -1;
	private bool sopprimiLog;

	//METHODS | METODI
	//PUBLIC
	public bool HasGameObject()
	{
		return gameObject != null;
	}

	public bool IsRenderer()
	{
		return HasGameObject() && componenti.renderer != null;
	}

	//PROPRIETY | PROPRIETA
	public int numeroMaterialiApplicati
	{
		get { return _numeroMaterialiApplicati; }
	}

	//METHODS | METODI
	//PUBLIC
	public Color colore	//COLORE DEFAULT
	{
		// These shortcuts use the _BaseColor property and write into the renderer's current
		// material without copying it first.
		get { return GetColore("_BaseColor"); }
		set { SetColore(value, false, "_BaseColor"); }
	}

	public float alfa//TRASPARENZA MATERIALE DEFAULT
	{
		get { return GetAlpha("_BaseColor"); }
		set { SetAlpha(value, false, "_BaseColor"); }
	}

	public bool IsInizializzata
	{
		// A Renderer is required in every case, so a UI element with only a Graphic or CanvasGroup
		// never counts as initialised.
		get { return IsRenderer() && (componenti.AlmenoUnComponenteOttenuto() || numeroMaterialiApplicati > 0); }
	}

	//METHODS | METODI
	//PRIVATE
	void CalcolaMaterialiApplicati()
	{
		//non viene calcolato se non necessario
		if(componenti.spriteRenderer == null &&
		   componenti.renderer == null &&
		   componenti.canvasGroup == null &&
		   componenti.graphic == null
			)
			return;

		// Reading Renderer.material in Unity returns a per-renderer instance of the material.
		_numeroMaterialiApplicati = 0;

		// GetComponent<Renderer> also matches a SpriteRenderer, so on a sprite object this check
		// and the next one can see the same component.
		if(componenti.renderer != null)
			if(componenti.renderer.material != null)
				_numeroMaterialiApplicati++;

		if(componenti.spriteRenderer != null)
			if(componenti.spriteRenderer.material != null)
				_numeroMaterialiApplicati++;

		// A TextMesh is counted only through the MeshRenderer on its own object.
		if(componenti.textMesh != null)
			if(componenti.textMesh.GetComponent<MeshRenderer>())
				if(componenti.textMesh.GetComponent<MeshRenderer>().material != null)
					_numeroMaterialiApplicati++;
	}

	//PUBLIC - GET
	public Color GetColore(string nomeProprietaColore = "_Color")
	{
		// The RGB comes from the Image, but the alpha comes from the alfa property. With a
		// CanvasGroup present, that alpha is the group's alpha.
		if(componenti.canvasGroup != null && componenti.canvasGroup.GetComponent<Image>() != null)
			return new Color(
							  componenti.canvasGroup.GetComponent<Image>().color.r,
							  componenti.canvasGroup.GetComponent<Image>().color.g,
							  componenti.canvasGroup.GetComponent<Image>().color.b,
							  alfa
							);

		// Alpha again comes through alfa, which prefers a CanvasGroup's alpha over the Graphic's
		// own.
		if(componenti.graphic != null)
			return new Color(
							  componenti.graphic.color.r,
							  componenti.graphic.color.g,
							  componenti.graphic.color.b,
							  alfa
							);

		if(componenti.spriteRenderer != null)
			return componenti.spriteRenderer.color;

		if(componenti.textMesh != null)
			return componenti.textMesh.color;

		// Only the first material is checked, and only if it has the named property.
		if(componenti.renderer != null)
			if(componenti.renderer.material.HasColor(nomeProprietaColore))
				return componenti.renderer.material.GetColor(nomeProprietaColore);

		// With nothing to read, the result is black carrying the alfa value.
		return new Color(0, 0, 0, alfa);
	}

	/// <summary>
	/// Returns one entry per material. Materials without the property keep the default all-zero
	/// colour. Returns null when there is no Renderer.
	/// </summary>
	public Color[] GetColori(string nomeProprietaColore = "_Color")
	{
		if(componenti.renderer != null)
		{
			Color[] colori = new Color[componenti.renderer.materials.Length];

			for(int i = 0; i < colori.Length; i++)
				if(componenti.renderer.materials[i].HasColor(nomeProprietaColore))
					colori[i] = componenti.renderer.materials[i].GetColor(nomeProprietaColore);

			return colori;
		}

		return null;
	}

	/// <summary>
	/// Unlike GetColore, this writes to every cached component, not only the first.
	/// </summary>
	public void SetColore(Color colore, bool istanziaNuovoMaterial = true, string nomeProprietaColore = "_Color")
	{
		if(componenti.canvasGroup != null)
		{
			// The CanvasGroup branch colours TextMeshProUGUI children only. The group itself has
			// no colour.
			for(int i = 0; i < componenti.canvasGroup.GetComponentsInChildren<TextMeshProUGUI>().Length; i++)
				componenti.canvasGroup.GetComponentsInChildren<TextMeshProUGUI>()[i].color = colore;
		}

		if(componenti.graphic != null)
		{
			componenti.graphic.color = colore;
		}

		if(componenti.spriteRenderer != null)
		{
			componenti.spriteRenderer.color = colore;
		}

		if(componenti.textMesh != null)
		{
			componenti.textMesh.color = colore;
		}

		if(componenti.renderer != null)
		{
			if(istanziaNuovoMaterial)
			{
				// The copy is made from the first material and becomes the renderer's main
				// material, so other objects sharing the original stay unchanged.
				Material materialeIstanziato = new Material(componenti.renderer.materials[0]);

				componenti.renderer.material = materialeIstanziato;
			}

			componenti.renderer.material.SetColor(nomeProprietaColore, colore);
		}
	}

	/// <summary>
	/// Checks the components in a different order from GetColore: CanvasGroup, Graphic,
	/// SpriteRenderer, TextMesh, Renderer.
	/// </summary>
	public float GetAlpha(string nomeProprietaColore = "_Color")
	{
		if(componenti.canvasGroup != null)
			return componenti.canvasGroup.alpha;

		if(componenti.graphic != null)
			return componenti.graphic.color.a;

		if(componenti.spriteRenderer != null)
			return componenti.spriteRenderer.color.a;

		if(componenti.textMesh != null)
			return componenti.textMesh.color.a;

		// A missing property gives 1.
		if(componenti.renderer != null)
			if(componenti.renderer.material.HasProperty(nomeProprietaColore))
				return componenti.renderer.material.GetColor(nomeProprietaColore).a;
			else
				return 1;

		// An object with no cached component reads as fully opaque.
		return 1;
	}

	/// <summary>
	/// Entries for materials without the property stay 0. Returns null when there is no Renderer.
	/// </summary>
	public float[] GetAlphas(string nomeProprietaColore = "_Color")
	{
		if(componenti.renderer != null)
		{
			float[] colori = new float[componenti.renderer.materials.Length];

			for(int i = 0; i < colori.Length; i++)
				if(componenti.renderer.materials[i].HasColor(nomeProprietaColore))
					colori[i] = componenti.renderer.materials[i].GetColor(nomeProprietaColore).a;

			return colori;
		}

		return null;
	}

	/// <summary>
	/// The alfa parameter hides the alfa property inside this method.
	/// </summary>
	public void SetAlpha(float alfa, bool istanziaNuovoMaterial = true, string nomeProprietaColore = "_Color")
	{
		if(componenti.canvasGroup != null)
		{
			for(int i = 0; i < componenti.canvasGroup.GetComponentsInChildren<TextMeshProUGUI>().Length; i++)
				componenti.canvasGroup.GetComponentsInChildren<TextMeshProUGUI>()[i].color = new Color(1, 1, 1, alfa);

			// A CanvasGroup's alpha also multiplies the alpha of its UI children.
			componenti.canvasGroup.alpha = alfa;
		}

		if(componenti.graphic != null)
		{
			// Color is a struct, so it is copied, changed and assigned back for the change to take
			// effect.
			Color coloreGraphic = componenti.graphic.color;
			coloreGraphic.a = alfa;

			componenti.graphic.color = coloreGraphic;
		}

		if(componenti.spriteRenderer != null)
		{
			Color coloreSprite = componenti.spriteRenderer.color;
			coloreSprite.a = alfa;

			componenti.spriteRenderer.color = coloreSprite;
		}

		if(componenti.textMesh != null)
		{
			Color coloreText = componenti.textMesh.color;
			coloreText.a = alfa;

			componenti.textMesh.color = coloreText;
		}

		if(componenti.renderer != null)
		{
			if(istanziaNuovoMaterial)
			{
				// Unlike SetColore, the copy here is made from Renderer.material.
				Material materialeIstanziato = new Material(componenti.renderer.material);

				componenti.renderer.material = materialeIstanziato;
			}

			// Only the alpha changes; the RGB already in the named property is written back
			// unchanged.
			Color colore = componenti.renderer.material.GetColor(nomeProprietaColore);
			colore.a = alfa;

			componenti.renderer.material.SetColor(nomeProprietaColore, colore);
		}
	}

	public void AggiornaComponenti()
	{
		// Without a GameObject, the cache and the material count keep their previous values.
		if(gameObject == null)
		{
			return;
		}

		//inizializza i valori
		componenti.canvasGroup = gameObject.GetComponent<UnityEngine.CanvasGroup>();
		// Graphic is the base of UI Image and Text, so either one is picked up here.
		componenti.graphic = gameObject.GetComponent<UnityEngine.UI.Graphic>();
		componenti.spriteRenderer = gameObject.GetComponent<UnityEngine.SpriteRenderer>();
		componenti.textMesh = gameObject.GetComponent<UnityEngine.TextMesh>();
		// A SpriteRenderer or a TextMesh's MeshRenderer also matches Renderer, so this slot can
		// repeat another one.
		componenti.renderer = gameObject.GetComponent<UnityEngine.Renderer>();

		// The count is refreshed here, right after the cache, because IsInizializzata depends on
		// both.
		CalcolaMaterialiApplicati();
	}

	//CLASSI INTERNE
	//*seppure la classe è visibile (e dunque anche i campi) è bene che questa funzione venga chiamata solo da questo script
	//per non cercare i componenti più di una volta
	[Serializable]
	public class Componenti
	{
		//FIELDS | CAMPI
		//cambiare il valore di un colore BaseColor se l'UI Image elemento è un figlio del panel che ha il componete CanvasGroup richiede l'uso del nome di default _BaseColor,
		//per fissare le UI Image si può usare un componente canvasGroup.
		[ReadOnly] public UnityEngine.CanvasGroup canvasGroup;//SPESSISSIMO SUL PANEL PADRE DEL GAME OBJECT DA MODIFICARE
		/// <summary>
		/// These are filled only by AggiornaComponenti.
		/// </summary>
		[ReadOnly] public UnityEngine.UI.Graphic graphic;
		[ReadOnly] public UnityEngine.SpriteRenderer spriteRenderer;
		[ReadOnly] public UnityEngine.TextMesh textMesh;
		[ReadOnly] public UnityEngine.Renderer renderer;

		//METHODS | METODI
		public bool AlmenoUnComponenteOttenuto()
		{
			// True as soon as any one of the five slots is set.
			if(canvasGroup == null && graphic == null && spriteRenderer == null && textMesh == null && renderer == null)
				return false;
			else
				return true;
		}

		public void EliminaDoppioni()
		{
		}
	}
}

[Serializable]
public partial class ParametriAnimazione
{
	/// <summary>
	/// The delay comes before the durata, in seconds by the naming of DurataComplessiva.
	/// </summary>
	public float delay;
	/// <summary>
	/// Half a second unless set in the inspector.
	/// </summary>
	public float durata = 0.5f;
	/// <summary>
	/// The curve is not read in this class.
	/// </summary>
	public AnimationCurve curva;

	//FUNZIONI AD ESPRESSIONE
	public float DurataComplessiva() { return delay + durata; }
}
