/*
 * Makes this object follow target's world position, world rotation and local scale every
 * LateUpdate, with each enabled separately. Each one either snaps to the target or eases toward it
 * with Lerp, using speed times frame delta as t. Easing therefore closes a fixed share of the
 * remaining gap each frame instead of arriving in a set time.
 */
using UnityEngine;

public class CopiaAttributi : MonoBehaviour {
	[SerializeField]
	[HeaderStackable("1. Trascina il transform da copiare", 11, true)]
	private bool inspector_header_12;
	public Transform target;
	
	[Space, HeaderStackable("2. Seleziona cosa copiare", 11, true)]
	[SerializeField]
	private bool inspector_header_121;
	public bool posizione = false;
	public bool scala = false;
	public bool rotazione = false;

	[HeaderStackable("3. Se vuoi i lerp", 11, true)]
	[SerializeField]
	private bool inspector_header_21;
	public bool lerpaPosizione = false;
	public bool lerpaScala = false;
	public bool lerpaRotazione = false;

	[EnableIf("IsLerpAttivo", false)]
	[HeaderStackable("4. Imposta i valori del Lerp", 11, true)]
	[SerializeField]
	private bool inspector_header_26;
	[EnableIf("IsLerpAttivo", false)]
	[Tooltip("TRUE usa Time.UnscaledDeltaTime")]
	public bool timeIndipendent = false;
	[EnableIf("lerpaPosizione", false)]
	public float velocitaLerpPosizione = 1;
	[EnableIf("lerpaScala", false)]
	public float velocitaLerpScala = 1;
	[EnableIf("lerpaRotazione", false)]
	public float velocitaLerpRotazione = 1;

	private Transform myTransform;
	private float deltaTime;

	/// <summary>
	/// The EnableIf attributes use this to show the shared lerp settings whenever any lerp is
	/// enabled.
	/// </summary>
	private bool IsLerpAttivo()
    {
		return lerpaPosizione || lerpaRotazione || lerpaScala;
    }

	void Start()
    {
		myTransform = transform;
    }

	/// <summary>
	/// Running in LateUpdate picks up target moves made in this frame's Update calls.
	/// </summary>
	void LateUpdate()
	{
		if(target != null)
		{
			// Unscaled delta keeps the easing moving while Time.timeScale is 0.
			deltaTime = timeIndipendent ? Time.unscaledDeltaTime : Time.deltaTime;

			//Posizione
			if(posizione)
			{
				// Lerp clamps t to 1. For example, speed 5 and delta 0.02 close 10% of the gap,
				// while speed 60 at 0.02 snaps.
				if(lerpaPosizione)
				{
					myTransform.position = Vector3.Lerp(myTransform.position, target.position, velocitaLerpPosizione * deltaTime);
				}
				else
				{
					myTransform.position = target.position;
				}
			}

			//Rotazione
			if(rotazione)
			{
				if(lerpaRotazione)
				{
					myTransform.rotation = Quaternion.Lerp(myTransform.rotation, target.rotation, velocitaLerpRotazione * deltaTime);
				}
				else
				{
					myTransform.rotation = target.rotation;
				}
			}

			//Scala
			if(scala)
			{
				if(lerpaScala)
				{
					myTransform.localScale = Vector3.Lerp(myTransform.localScale, target.localScale, velocitaLerpScala * deltaTime);
				}
				else
				{
					myTransform.localScale = target.localScale;
				}
			}
		}
	}
}
