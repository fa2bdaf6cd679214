/*
 * Computes the half-width and half-height of the camera's view at distanzaDaNearClipPlane and
 * builds matching frustum planes in pianiTelecamera. Aggiorna does the computation. It runs at
 * Start, and from LateUpdate while attivo is set and a camera is assigned. Scala reuses it to
 * stretch this object over that view area. In portrait, rapportoQuadrato makes the width equal to
 * the height instead of height times aspect.
 */
using System;
using UnityEngine;

public class AspectRatioScala : MonoBehaviour
{
	private void Start()
	{
		this.Aggiorna();
	}

	public void Scala()
	{
		// The object covers the camera's view at distanzaDaNearClipPlane: twice the half-sizes.
		this.aspectRatio = this.telecamera.aspect;
		this.Aggiorna();
		base.transform.localScale = new Vector3(2f * this.larghezza, 2f * this.altezza, base.transform.localScale.z);
	}

	private void LateUpdate()
	{
		if (this.attivo && !(this.telecamera == null))
		{
			// Each differing value below triggers Aggiorna, so it can run several times in one
			// frame. A near-plane difference first resets the distance to the camera's local z
			// minus nearClipPlane.
			if (this.nearPlane != this.telecamera.nearClipPlane)
			{
				this.distanzaDaNearClipPlane = this.telecamera.transform.localPosition.z - this.telecamera.nearClipPlane;
				this.Aggiorna();
			}
			if (this.oldFov != this.telecamera.fieldOfView)
			{
				this.Aggiorna();
			}
			if (this.oldDistanzaDaNearClipPlane != this.distanzaDaNearClipPlane)
			{
				this.Aggiorna();
			}
			if (this.oldAspectRatio != this.telecamera.aspect)
			{
				this.Aggiorna();
			}
		}
	}

	private void Aggiorna()
	{
		float cameraX = this.telecamera.transform.localPosition.x;
		float cameraY = this.telecamera.transform.localPosition.y;
		this.aspectRatio = this.telecamera.aspect;
		// Example with fieldOfView 60 and distance 10: tan(30°) × 10 ≈ 5.77 is the half-height in
		// both branches. At aspect 0.5 the half-width is normally 2.89, but here it is 5.77
		// because the ratio is clamped to 1.
		if (this.aspectRatio < 1f && this.rapportoQuadrato)
		{
			this.aspectRatio = Mathf.Max(1f, this.aspectRatio);
			this.altezza = (float)Math.Tan(this.telecamera.fieldOfView * Mathf.Deg2Rad / 2f) * this.distanzaDaNearClipPlane;
			this.larghezza = this.altezza * this.aspectRatio;
			this.pianiTelecamera = GeometryUtility.CalculateFrustumPlanes(this.telecamera);
			// Index 5 is the far plane in Unity's frustum order (left, right, bottom, top, near,
			// far). Its distance is set from the chosen distance minus nearClipPlane.
			this.pianiTelecamera[5].distance = this.distanzaDaNearClipPlane -this.telecamera.nearClipPlane;
		}
		else
		{
			this.larghezza = (float)Math.Tan(this.telecamera.fieldOfView * Mathf.Deg2Rad / 2f) * this.distanzaDaNearClipPlane * this.aspectRatio;
			this.altezza = this.larghezza / this.aspectRatio;
			this.pianiTelecamera = GeometryUtility.CalculateFrustumPlanes(this.telecamera);
			this.pianiTelecamera[5].distance = this.distanzaDaNearClipPlane- this.telecamera.nearClipPlane;
		}
		// Each side plane gets a distance that places it at the camera's x or y offset plus or
		// minus the half-size. The sign depends on which side of the plane a test point at that
		// edge lies.
		if (this.pianiTelecamera[0].GetSide(new Vector3(-this.larghezza, 0f, this.telecamera.transform.localPosition.z + this.distanzaDaNearClipPlane)))
		{
			this.pianiTelecamera[0].distance = -cameraX - this.larghezza;
		}
		else
		{
			this.pianiTelecamera[0].distance = -(cameraX - this.larghezza);
		}
		if (this.pianiTelecamera[1].GetSide(new Vector3(this.larghezza, 0f, this.telecamera.transform.localPosition.z + this.distanzaDaNearClipPlane)))
		{
			this.pianiTelecamera[1].distance = cameraX + this.larghezza;
		}
		else
		{
			this.pianiTelecamera[1].distance = cameraX - this.larghezza;
		}
		if (this.pianiTelecamera[2].GetSide(new Vector3(0f, -this.altezza, this.telecamera.transform.localPosition.z + this.distanzaDaNearClipPlane)))
		{
			this.pianiTelecamera[2].distance = -cameraY - this.altezza;
		}
		else
		{
			this.pianiTelecamera[2].distance = -(cameraY - this.altezza);
		}
		if (this.pianiTelecamera[3].GetSide(new Vector3(0f, this.altezza, this.telecamera.transform.localPosition.z + this.distanzaDaNearClipPlane)))
		{
			this.pianiTelecamera[3].distance = cameraY + this.altezza;
		}
		else
		{
			this.pianiTelecamera[3].distance = cameraY - this.altezza;
		}
	}

	private void Reset()
	{
		// Default distance used when the component is added or reset in the editor.
		this.distanzaDaNearClipPlane = 1f;
	}

	[Header("Disattiva per fare modifiche")]
	public bool attivo;

	[Header("Adatta alla larghezza della telecamera ma non in altezza")]
	public bool rapportoQuadrato;

	public float distanzaDaNearClipPlane;

	public Camera telecamera;

	private float scalaIniziale;

	private float oldAspectRatio;

	private float aspectRatio;

	private float fov;

	private float oldFov;

	private float oldDistanzaDaNearClipPlane;

	private float nearPlane;

	private float altezza;

	private float larghezza;

	private Plane[] pianiTelecamera;
}
