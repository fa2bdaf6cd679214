/*
 * Renders a camera into a texture and passes it through a material into a CustomRenderTexture,
 * then measures colour coverage of that output. Inizializza runs from Start when onStart is set,
 * from the sized overload, or from Resetta. It sizes the textures, points the camera at
 * renderTextureCamera, binds that texture to the material, builds renderTextureOutput on the same
 * material, raises eventoInizializzato and only then sets inizializzato. Update does nothing until
 * that flag is set. Each Percentuale method reads a fresh Texture2D copy of the output from
 * CopiaRenderTextureInTextureControllo and destroys it afterwards.
 */
using UnityEngine;

public partial class CameraDrawTexture : MonoBehaviour {
	[Header("References")]
	public Material materialeSuCuiDisegnare;
	public Camera telecameraCheDisegna;
	
	[Header("Impostazioni Render Texture Input (Camera)")]
	public bool onStart = true;
	[Tooltip("Se FALSE usa la renderTexture applicata alla camera e non ne crea una nuova")]
	public bool creaAtRuntime = true;
	[Tooltip("Se TRUE la dimensione massima non supera quella della risoluzione del dispositivo. ROMPE il power-of-2")]
	public bool limitaDimensioneMassimaPerDevice = false;
	[EnableIf("!autoResize", true)]
	public int width = 1024;
	[EnableIf("!autoResize", true)]
	public int height = 1024;
	[EnableIf("creaAtRuntime", false)]
	public RenderTextureFormat formatoRenderTexture = RenderTextureFormat.ARGB32;
	[EnableIf("creaAtRuntime", false)]
	public FilterMode modalitaFiltro = FilterMode.Trilinear;
	[EnableIf("creaAtRuntime", false)]
	public bool doubleBufferedOutput = false;

	public UnityEngine.Experimental.Rendering.GraphicsFormat formatoColore = UnityEngine.Experimental.Rendering.GraphicsFormat.R8G8B8A8_SRGB;
	
	[Tooltip("Filter mode per la texture output")]
	public FilterMode modalitaFiltroOutput = FilterMode.Trilinear;
	[Tooltip("La risoluzione della texture usate per controllare la percentuale di un colore")]
	public Vector2Int risoluzioneControlliPercentuale = new Vector2Int(128, 128);

	[Header("Auto resize")]
	[Tooltip("Se TRUE il quad tela viene ridimensionato all'aspect ratio dello schermo. Utile per disegni Full Screen")]
	public bool autoResize = false;
	[EnableIf("autoResize", false)]
	public Transform quadTela;
	[Tooltip("La dimensione massima del lato")]
	[EnableIf("autoResize", false)]
	public int dimensioneMassima = 1024;

	[Header("Controllo")]
	[ReadOnly]
	public RenderTexture renderTextureCamera;

	[ReadOnly]
	public CustomRenderTexture renderTextureOutput;

	[ReadOnly]
	public Texture2D textureControlloColore;

	[ReadOnly]
	public bool inizializzato;

	[ButtonInspector("Resetta", null, 0f, 1f, 1.25f, false, false, false)]
	[SerializeField]
	private bool inspector_bottone_20;

	public EventoRenderTexture eventoInizializzato;

	void Start()
    {
		if(onStart)
			Inizializza();
    }

	/// <summary>
	/// Overwrites the inspector size before initializing; the per-device limit below can still
	/// halve these values.
	/// </summary>
	public void Inizializza(int width, int height)
    {
		this.width = width;
		this.height = height;

		//Inizia!
		Inizializza();
	}

	public void Inizializza()
    {
		// Halves both sides together so the aspect ratio is kept until each side fits the screen.
		// For example, 4096x2048 on a 1920x1080 screen becomes 2048x1024, then 1024x512; odd sizes
		// lose a pixel to integer division.
		if(limitaDimensioneMassimaPerDevice)
        {
			int w = width;
			int h = height;

			while(w > Screen.currentResolution.width)
            {
				w /= 2;
				h /= 2;
			}

			while(h > Screen.currentResolution.height)
            {
				w /= 2;
				h /= 2;
			}

			width = w;
			height = h;
        }

		// With no camera or no material, nothing is created and inizializzato is left untouched.
		if(this.telecameraCheDisegna == null)
		{
			Debug.LogWarning("Serve una Camera per disegnare! [CameraTextureRenderingStartUp]");
		}
		else if(materialeSuCuiDisegnare == null)
		{
			Debug.LogWarning("Serve un materiale su cui disegnare chiamato _MainTex! [CameraTextureRenderingStartUp]");
		}
		else
		{
			//Crea rendertexture dedicata a render della camera
			if(creaAtRuntime)
			{
				// A depth of 0 gives the camera texture no depth buffer.
				const int depth = 0;

				renderTextureCamera = new RenderTexture (width, height, depth, formatoRenderTexture);
				renderTextureCamera.name = "Texture Camera " + telecameraCheDisegna.name;
				renderTextureCamera.filterMode = modalitaFiltro;
				telecameraCheDisegna.targetTexture = renderTextureCamera;

				if(doubleBufferedOutput)
					renderTextureCamera.wrapMode = TextureWrapMode.Clamp;
			}
			else
			{
				// The camera's existing target is used as is, so width, height, format and filter
				// settings here are not applied to it.
				renderTextureCamera = telecameraCheDisegna.targetTexture;
			}

			// The output texture has no depth-stencil format and uses width and height, not the
			// camera texture's own size.
			renderTextureOutput = new CustomRenderTexture(width, height, formatoColore, UnityEngine.Experimental.Rendering.GraphicsFormat.None);
			renderTextureOutput.name = "Texture " + telecameraCheDisegna.name;
			renderTextureOutput.initializationMode = CustomRenderTextureUpdateMode.OnLoad;
			// Realtime mode makes Unity update the output through materialeSuCuiDisegnare every
			// frame.
			renderTextureOutput.updateMode = CustomRenderTextureUpdateMode.Realtime;
			renderTextureOutput.material = materialeSuCuiDisegnare;
			renderTextureOutput.filterMode = modalitaFiltroOutput;
			renderTextureOutput.doubleBuffered = doubleBufferedOutput;

			if(autoResize && quadTela != null)
			{
				ResizeQuadTexture();
            }

			//Imposta output
			materialeSuCuiDisegnare.SetTexture("_MainTex", renderTextureCamera);
			materialeSuCuiDisegnare.SetTexture("_Input", renderTextureCamera);
			
			// The HasProperty checks let materials without _Width or _Height skip those values
			// instead of receiving them.
			if(materialeSuCuiDisegnare.HasProperty("_Width"))
				materialeSuCuiDisegnare.SetFloat("_Width", width);
			
			if(materialeSuCuiDisegnare.HasProperty("_Height"))
				materialeSuCuiDisegnare.SetFloat("_Height", height);

			// Mip count 0 and the linear flag give this texture no mip chain and no sRGB
			// conversion.
			textureControlloColore = new Texture2D(risoluzioneControlliPercentuale.x, risoluzioneControlliPercentuale.y, TextureFormat.ARGB32, 0, true);

			// Subscribers run before inizializzato becomes true.
			if(eventoInizializzato != null)
				eventoInizializzato();

			//Inizializzato!
			inizializzato = true;
		}
	}

    /// <summary>
    /// The height is half of dimensioneMassima by integer division, and the width follows the
    /// aspect ratio. For example, 1920x1080 with dimensioneMassima 1024 gives a scale of about
    /// 910.2 x 512.
    /// </summary>
    public void ResizeQuadTexture()
	{
		float aspectRatio = (float)width / (float)height;
		float altezza = dimensioneMassima / 2;
        float larghezza = altezza * aspectRatio;

		quadTela.localScale = new Vector3(larghezza, altezza, 1);
    }

    void Update ()
	{
		if(inizializzato)
		{
			// Each frame the output is made active, cleared to black, and then filled from the
			// camera texture.
			RenderTexture.active = renderTextureOutput;
			GL.Clear(true, true, Color.black);

			Graphics.Blit(renderTextureCamera, renderTextureOutput);
		}
	}

	/// <summary>
	/// With tolleranza 0.1 and pure red, a pixel of (0.95, 0.05, 0) counts as a match; an empty
	/// pixel array returns 0.
	/// </summary>
	public float PercentualeColore(Color colore, float tolleranza = .1f, bool ancheAlfa = false)
	{
		// The share of pixels within tolleranza of colore on each channel (and alpha, if asked).
		Texture2D copia = CopiaRenderTextureInTextureControllo();
		Color[] pixel = copia.GetPixels();
		Destroy(copia);
		if (pixel.Length == 0)
			return 0;
		int uguali = 0;
		foreach (Color p in pixel)
		{
			if (Mathf.Abs(p.r - colore.r) <= tolleranza && Mathf.Abs(p.g - colore.g) <= tolleranza && Mathf.Abs(p.b - colore.b) <= tolleranza
				&& (!ancheAlfa || Mathf.Abs(p.a - colore.a) <= tolleranza))
				uguali++;
		}
		return (float)uguali / pixel.Length;
	}

	/// <summary>
	/// An empty image returns opaque black rather than dividing by zero.
	/// </summary>
	public Color PercentualeCanaleRGBA()
	{
		// The mean of each channel over the image.
		Texture2D copia = CopiaRenderTextureInTextureControllo();
		Color[] pixel = copia.GetPixels();
		Destroy(copia);
		Color somma = Color.clear;
		foreach (Color p in pixel)
			somma += p;
		return pixel.Length > 0 ? somma / pixel.Length : Color.black;
	}

    /// <summary>
    /// Only the red channel is averaged. For example, every pixel with r=51 gives 0.2, which
    /// returns 0.8; with no pixels the average is 0/0, so the result is NaN.
    /// </summary>
    public float PercentualeNero()
    {
		//Se richiamata senza colore torna un controllo di quanto nero di usa.
		Texture2D myText = CopiaRenderTextureInTextureControllo();
		Color32[] colors = myText.GetPixels32();
		float percentuale = AverageColor(colors) / 255;
		Destroy(myText);

		return (1 - percentuale);
    }

	/// <summary>
	/// Allocates a Texture2D on every call that the caller owns; the working textures are released
	/// here.
	/// </summary>
	public Texture2D CopiaRenderTextureInTextureControllo()
    {
		Texture2D myText = new Texture2D(renderTextureOutput.width, renderTextureOutput.height, TextureFormat.ARGB32, 0, true);

		Texture2D targetTexture = new Texture2D(myText.width, myText.height);

		RenderTexture renderTexture = new RenderTexture(myText.width, myText.height, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);

		RenderTexture.active = renderTexture;

		GL.Clear(true, true, Color.black);
		RenderTexture old = RenderTexture.GetTemporary(myText.width, myText.height, 0, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.Linear);

		Graphics.Blit(renderTextureOutput, renderTexture);
		Graphics.Blit(renderTexture, old);

		targetTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
		targetTexture.Apply();

		// The working render textures are freed before returning, but the returned Texture2D must
		// be destroyed by the caller, as the methods above do.
		RenderTexture.active = null;
		RenderTexture.ReleaseTemporary(old);
		renderTexture.Release();
		Destroy(renderTexture);

		//Ridimensioniamo per non far spaccare tutto...
		TextureScaleUtils.Bilinear(targetTexture, myText.width, myText.height);

		// myText has the output's size, so the rescaled pixels fill it one to one.
		myText.SetPixels(targetTexture.GetPixels());
		Destroy(targetTexture);

		return myText;
    }

	/// <summary>
	/// Sums only the red byte of each pixel, so the result is in the range 0..255.
	/// </summary>
	private float AverageColor(Color32[] pixels)
	{
		float average = 0;

		for(int i = 0; i < pixels.Length; i++)
		{
			average += (float)pixels[i].r;
		}

		return average / pixels.Length ;
    }

	public void Resetta()
    {
		Inizializza();
    }

    /// <summary>
    /// Only the references are dropped here.
    /// </summary>
    void OnDestroy()
    {
		renderTextureCamera = null;
		renderTextureOutput = null;
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, so the inspector flag
	/// starts cleared.
	/// </summary>
	void Reset()
    {
		inizializzato = false;
    }
}
