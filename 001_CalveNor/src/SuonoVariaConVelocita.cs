/*
 * Eases an AudioSource's volume, and optionally its pitch, toward a value set by how far the
 * object has moved from a trailing target transform. Awake puts the target on the object. Update
 * measures the gap, then snaps the target back unless the object was judged still.
 */
using UnityEngine;

public class SuonoVariaConVelocita : MonoBehaviour
{
	public bool attivo;

	[Range(0, 1)]
	[Tooltip("Il volume minimo che può raggiungere l'audioSource")]
	[Header("Impostazioni")]
	public float volumeMinimo;
	[Range(0, 1)]
	[Tooltip("Il volume massimo che può raggiungere l'audioSource")]
	public float volumeMassimo;
	[Tooltip("La velocità alla quale il voloume varia")]
	public float velocitaLerp;
	[Tooltip("La variazione di movimento tale che porta il volume a 1")]
	public float deltaPosizionePerVariazioneMassima;

	public bool pitch;
	[EnableIf("pitch", false)]
	[Tooltip("Il volume minimo che può raggiungere l'audioSource")]
	[RangeStackable(0, 3)]public float pitchMinimo;
	[Tooltip("Il volume massimo che può raggiungere l'audioSource")]
	[EnableIf("pitch", false)]
	[RangeStackable(0, 3)]
	public float pitchMassimo;

	[Header("References")]
	public AudioSource audioSource;
	public Transform target;

	private float deltaTime;
	private bool fermo;

	private void Awake()
	{
		target.transform.position = transform.position;
	}

	void Update()
	{
		deltaTime = Time.deltaTime;

		if (attivo && this != null)
		{
			// The goal is linear in distance, reaching volumeMassimo at
			// deltaPosizionePerVariazioneMassima with no clamp beyond it. With 0..1 and a delta of
			// 1, a 0.25 move aims for 0.25, approached by a Lerp factor of deltaTime·velocitaLerp.
			audioSource.volume = Mathf.Lerp(audioSource.volume, volumeMinimo + ((volumeMassimo - volumeMinimo) / deltaPosizionePerVariazioneMassima) * Vector3.Distance(target.transform.position, transform.position), Time.deltaTime * velocitaLerp);
			if (pitch)
			{
				audioSource.pitch = Mathf.Lerp(audioSource.pitch, pitchMinimo + ((pitchMassimo - pitchMinimo) / deltaPosizionePerVariazioneMassima) * Vector3.Distance(target.transform.position, transform.position), Time.deltaTime * velocitaLerp);
			}

			if (!audioSource.isPlaying && !fermo)
				audioSource.Play();

			// After a snap the gap is zero, so fermo turns true. The next frame keeps the target
			// still, so any movement turns fermo false again. The source is started here but never
			// stopped.
			if (!fermo)
				target.transform.position = transform.position;

			if (Vector3.Distance(target.transform.position, transform.position) < 0.001f)
				fermo = true;
			else
				fermo = false;
		}
	}

	void Reset()
	{
		// Auto assegnazione
		audioSource = this.GetComponent<AudioSource>();
		attivo = true;
		volumeMassimo = 1;
		volumeMinimo = 0;
		velocitaLerp = 10;
		deltaPosizionePerVariazioneMassima = 1;
	}

	void OnValidate()
	{
		if (pitchMinimo <= 0) pitchMinimo = 0;
		if (pitchMassimo <= 0) pitchMassimo = 0;

		if (velocitaLerp < 0) velocitaLerp = 0;
		if (deltaPosizionePerVariazioneMassima < 0) deltaPosizionePerVariazioneMassima = 0;
	}
}
