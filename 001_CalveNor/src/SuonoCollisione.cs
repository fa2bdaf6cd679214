/*
 * Plays an impact sound when this object collides in 3D or 2D physics, passing the relative
 * velocity magnitude and the other object to Impatto. Impatto applies the tag filter and the layer
 * mask when each is on, plus a speed threshold. It then asks AudioManager to play from the clips
 * with pitch in 1 ± randomPitch, the minimum volume and a volume cap from the engine config.
 */
using System.Collections.Generic;
using UnityEngine;

public class SuonoCollisione : MonoBehaviour
{
	[Header("Impostazioni")]
	[Tooltip("Se TRUE suona solo a contatto con determinate Tag")]
	public bool usaTag;
	[EnableIf("usaTag", false)]
	public TagConsentite tagConsentite = new TagConsentite();

	[Tooltip("Se TRUE suona solo a contatto con determinati Layers")]
	public bool usaLayer;
	[EnableIf("usaLayer", false)]
	public LayerMask layerConsentiti;

	[Space]
	[Tooltip("Velocita all'impatto per emettere il suono")]
	public float sogliaRumore = 50;

	[Range(0, 1)]
	public float volumeMinimoImpatto = 0.01f;
	[Range(0, 1)]
	public float volumeMassimoImpatto = 1;

	public float randomPitch = 0.05f;
	// Si plasma assieme a volumeMin ^ volumeCapped
	[Range(0, 2)]
	public float modificatoreVolume = 1;

	[Header("Suoni")]
	public AudioClip[] suoni;

	void OnCollisionEnter(Collision collision)
	{
		Impatto(collision.relativeVelocity.magnitude, collision.gameObject);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		Impatto(collision.relativeVelocity.magnitude, collision.gameObject);
	}

	public void Impatto(float velocita, GameObject oggetto)
	{
		bool tagValida = false;

		// With usaTag on but no tags listed, tagValida stays false and nothing plays.
		if (usaTag && tagConsentite.tag != null && tagConsentite.tag.Count > 0)
		{
			for (int i = 0; i < tagConsentite.tag.Count; i++)
			{
                if (tagConsentite.tag[i] != null && oggetto.CompareTag(tagConsentite.tag[i]))
					tagValida = true;
			}
		}

		if (!usaTag || tagValida)
		{
			// The layer mask is checked only when usaLayer is on. The speed must also reach
			// sogliaRumore, so 60 plays against the default 50 and 40 does not.
			if ((!usaLayer || (usaLayer && Tools.LayerMaskContainsGameObject(oggetto, layerConsentiti)))
			    && velocita >= sogliaRumore)
				AudioManager.PlayRandomPitchIfPossible(suoni, 0, volumeCapped: engine.Game._engine.config.volumeLimitConsenitoPerSfx, volumeMin: volumeMinimoImpatto, direction: modificatoreVolume, pitchMax: 1 + randomPitch, pitchMin: 1 - randomPitch);
		}

	}


	void OnValidate()
	{
		sogliaRumore = Mathf.Clamp(sogliaRumore, 0, 10000);
	}

	[System.Serializable]
	public class TagConsentite
	{
		[Reordable]
		public List<string> tag;
		[SerializeField]
		[ButtonInspector("Aggiungi", null, 0f, 1f, 1.25f, false, false, false)]
		private bool inspector_bottone_15;
	}
}
