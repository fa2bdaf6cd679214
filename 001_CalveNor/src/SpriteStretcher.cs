using UnityEngine;

/// <summary>
/// Runs in edit mode too, so Update with onUpdate stretches the sprite live in the Scene view.
/// </summary>
[ExecuteInEditMode]
public class SpriteStretcher : MonoBehaviour
{
	// PUBLIC

	[Header("Attiva solo in start? Utile per performance!")]
	public bool onStart;
	[Header("Attiva anche in update? Attento alle performance!")] 
	public bool onUpdate;
	[Header("Cambia per aggiustamenti")]
	public float modificatoreScala;
	public float offset; // Ho piazzato l'oggetto troppo in alto? Aggiusta con offset!

	[Header("Vincoli di ancoraggio")]
	[Space]
	public Transform vincoloA; // Se piazzato, l'oggetto non potrà raggiungere vincoloA
	public Transform vincoloB; // Se piazzato, l'oggetto non potrà raggiungere vincoloB

	//  PRIVATE
	[SerializeField]
	[Space]
	[ReadOnly]
	private SpriteRenderer spriteRenderer;

	void Start()
	{
		// Allungo sprite in start
		if (onStart)
			Allunga();
	}

	public void Update()
	{
		if (onUpdate)
			Allunga();
	}

	public void Allunga()
	{
		float distanza = 0;

		// With only vincoloB set, no branch matches and distanza stays 0, so the Y scale collapses
		// to 0.
		if (vincoloA != null && vincoloB == null)
		{
			// Allungo rispetto un unico vincolo con offset
			distanza = Vector3.Distance(vincoloA.position, this.transform.position) * modificatoreScala + offset;
		}
		else if (vincoloA != null && vincoloB != null)
		{
			// Allungo rispetto due vincoli con offset
			distanza = Vector3.Distance(vincoloA.position, vincoloB.position) * modificatoreScala + offset;
		}
		else if (vincoloA == null && vincoloB == null)
		{
			// Allungo in base alla mia posizione dal fondo
			distanza = (Camera.main.transform.position.y - this.transform.position.y) * modificatoreScala + offset;
		}

		// Scale is the target length in world units over the sprite's height in units (texture
		// height / pixelsPerUnit), doubled; e.g. distance 2, height 256 px at 128 ppu gives
		// 2/256*128*2 = 2.
		float scala = ((distanza / spriteRenderer.sprite.texture.height) * spriteRenderer.sprite.pixelsPerUnit) * 2;
		transform.localScale = new Vector3(transform.localScale.x, scala, transform.localScale.z);
	}

	void Reset()
	{
		// Reset runs when the component is added or reset in the Inspector; Allunga needs
		// spriteRenderer and its sprite to be non-null.
		spriteRenderer = this.GetComponent<SpriteRenderer>();
		if (spriteRenderer == null)
			spriteRenderer = this.GetComponentInChildren<SpriteRenderer>();

		if (spriteRenderer == null)
		{
			Debug.LogWarning("Serve uno Sprite Renderer sul gameObject! Ne aggiungo uno...");
			this.CopiaComponenti(typeof(SpriteRenderer));
			spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
		}

	}
}
