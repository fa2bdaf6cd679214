/*
 * Scales an assigned sprite so it fills the camera's vertical view, computed at the camera's z
 * minus its near clip distance. Regola does the work. Start always runs it once, and Update
 * repeats it each frame when onUpdate is set. If no camera is assigned, Regola falls back to
 * Camera.main.
 */
using UnityEngine;

public class AspectRatioFitter3D : MonoBehaviour
{
	/// <summary>
	/// Referenced by name in the EnableIf attributes below, so the red headers are enabled only
	/// while nothing is assigned.
	/// </summary>
	private bool IsSpriteRendererAssegnato()
	{
		return this.quadratoDaTenereNellaVista != null;
	}

	private bool IsTelecameraAssegnata()
	{
		return this.telecamera != null;
	}

	private void Start()
	{
		this.Regola();
	}

	private void Update()
	{
		if (this.onUpdate)
		{
			this.Regola();
		}
	}

	public void Regola()
	{
		if (this.telecamera == null)
		{
			this.telecamera = Camera.main;
		}
		if (this.quadratoDaTenereNellaVista != null)
		{
			bool landscapeOrSquare = this.telecamera.aspect >= 1f;
			Sprite sprite = this.quadratoDaTenereNellaVista.sprite;
			float heightToWidth = sprite.bounds.extents.y / sprite.bounds.extents.x;
			// View height per unit of distance. With fieldOfView 60 it is 2·tan(30°) ≈ 1.155, so
			// at z 10 and near 0.3 the scale is 9.7 × 1.155 ≈ 11.2.
			float heightPerDistance = 2f * Mathf.Tan(0.5f * (this.telecamera.fieldOfView * 3.1415927f / 180f));
			float z = this.telecamera.transform.position.z;
			// In portrait the result is multiplied by the aspect, so 0.5 halves it. A sprite
			// taller than wide is divided by its height/width ratio.
			this.quadratoDaTenereNellaVista.transform.localScale = (landscapeOrSquare ? Vector3.one : new Vector3(this.telecamera.aspect, this.telecamera.aspect, this.telecamera.aspect)) * (heightToWidth>1 ? (heightPerDistance * (z-this.telecamera.nearClipPlane)) / heightToWidth : (z - this.telecamera.nearClipPlane) * heightPerDistance);
		}
	}

	private void Reset()
	{
		this.telecamera = Camera.main;
	}

	[Header("Attiva solo in start? Utile per performance!")]
	public bool onStart;

	[Header("Attiva anche in update? Attento alle performance!")]
	public bool onUpdate;

	[SerializeField]
	[HeaderStackable("<color=\"red\">Assegna uno sprite che copra l'area che vuoi sempre mantenere nel frustum view</color>", 11, true)]
	[Space]
	[EnableIf("!IsSpriteRendererAssegnato", false)]
	private bool inspector_header_17;

	public SpriteRenderer quadratoDaTenereNellaVista;

	[EnableIf("!IsTelecameraAssegnata", false)]
	[HeaderStackable("<color=\"red\">Assegna una telecamera!</color>", 11, true)]
	[SerializeField]
	private bool inspector_header_11;

	public Camera telecamera;
}
