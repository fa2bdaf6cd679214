/*
 * Adds inspector-tuned drag settings to Draggable and lets it fetch its own Touchable component.
 */
using UnityEngine;

public partial class Draggable
{
	[Tooltip("Forza aggiunta alla potenza per raggiungere il tocco")]
	public float modificatoreForzaRaggiungiTocco;

	[Tooltip("Velocita massima dell'oggetto quando viene lasciato")]
	public float velocitaMassimaDropOggetto = 20f;

	public void ImpostaTouchable()
	{
		touchable = GetComponent<Touchable>();
	}
}
