using UnityEngine;

/// <summary>
/// Swaps a whole object for its broken version, whose pieces fly apart.
/// </summary>
public static class EffettoRompiMesh
{
	private const float forzaEsplosione = 5f;

	public static void Rompi(Transform oggettoRotto, GameObject oggettoIntegro, GameObject[] pezzi, Rigidbody[] pezziRigidbody, bool esplodi = false)
	{
		Sostituisci(oggettoRotto, oggettoIntegro);
		if (!esplodi)
			return;
		foreach (Rigidbody pezzo in pezziRigidbody)
		{
			if (pezzo != null)
				pezzo.AddForce((pezzo.transform.position - oggettoRotto.position).normalized * forzaEsplosione, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// The pieces carry on with the speed of the impact.
	/// </summary>
	public static void Rompi(Transform oggettoRotto, GameObject oggettoIntegro, GameObject[] pezzi, Rigidbody[] pezziRigidbody, Collision collisione)
	{
		Sostituisci(oggettoRotto, oggettoIntegro);
		foreach (Rigidbody pezzo in pezziRigidbody)
		{
			if (pezzo != null)
				pezzo.velocity = collisione.relativeVelocity;
		}
	}

	private static void Sostituisci(Transform oggettoRotto, GameObject oggettoIntegro)
	{
		oggettoRotto.SetPositionAndRotation(oggettoIntegro.transform.position, oggettoIntegro.transform.rotation);
		oggettoIntegro.SetActive(false);
		oggettoRotto.gameObject.SetActive(true);
	}
}
