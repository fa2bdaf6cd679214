using UnityEngine;

public class RandomSpriteCasuale : MonoBehaviour
{
	private int GetLunghezzaListaSprite()
	{
		// Feeds the inspector range of indiceIniziale; throws if listaSprite is null.
		return this.listaSprite.Length;
	}

	private void OnStart()
	{
	}

	private void OnEnable()
	{
	}

	public void CambiaSprite()
	{
	}

	private void Cambia(int indice)
	{
	}

	private void Reset()
	{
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
