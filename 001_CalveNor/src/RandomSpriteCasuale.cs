/*
 * Sets a SpriteRenderer's sprite from a list, either on start or on each enable. The sprite comes
 * from a chosen index or at random, and on request the component steps through the list in order
 * or picks again at random.
 */
using UnityEngine;

public class RandomSpriteCasuale : MonoBehaviour
{
	private int GetLunghezzaListaSprite()
	{
		return this.listaSprite.Length;
	}

	private void Start()
	{
		if (onStart)
			Cambia(specificaInizio ? indiceIniziale : Random.Range(0, listaSprite.Length));
	}

	private void OnEnable()
	{
		if (onEnable)
			Cambia(specificaInizio && cambiEffettuati == 0 ? indiceIniziale : Random.Range(0, listaSprite.Length));
	}

	public void CambiaSprite()
	{
		// In a cycle the next sprite, otherwise one at random.
		Cambia(ciclo ? (indiceAttuale + 1) % listaSprite.Length : Random.Range(0, listaSprite.Length));
	}

	private void Cambia(int indice)
	{
		if (spriteRenderer == null || listaSprite == null || listaSprite.Length == 0)
			return;
		indiceAttuale = indice;
		spriteRenderer.sprite = listaSprite[indice];
		cambiEffettuati++;
	}

	private void Reset()
	{
		spriteRenderer = GetComponent<SpriteRenderer>();
		onStart = true;
	}

	[Header("Impostazioni")]
	[EnableIf("!onEnable", true)]
	public bool onStart;

	[EnableIf("!onStart", true)]
	public bool onEnable;

	[Space]
	[TooltipStackable("Se TRUE ti permette di specificare lo spriteIniziale")]
	public bool specificaInizio;

	[EnableIf("specificaInizio", false)]
	[RangeStackable(0, "GetLunghezzaListaSprite")]
	public int indiceIniziale;

	[Space]
	[Tooltip("Se TRUE cicla continuamente gli sprite nella lista, non li estrae casualmente")]
	public bool ciclo;

	[Header("References")]
	public SpriteRenderer spriteRenderer;

	[Reordable]
	public Sprite[] listaSprite;

	private int cambiEffettuati;

	private int indiceAttuale;
}
