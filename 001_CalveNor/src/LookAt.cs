/*
 * Turns the object so its local up axis points along a computed vector: toward a target, toward
 * the main camera, or taken from one of the target's axes. Start caches the transform and aims
 * once, then optionally disables the component. Afterwards LateUpdate re-aims every frame in play
 * mode, and in the editor only when eseguiInEditMode is set.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

[ExecuteInEditMode]
public class LookAt : MonoBehaviour
{
	private void Start()
	{
		this.PrendiReferences();
		this.Look();
		if (this.soloOnStart)
		{
			// Disabling the component stops LateUpdate, so the object keeps the orientation from
			// this single call.
			base.enabled = false;
		}
	}

	private void LateUpdate()
	{
		if (this.eseguiInEditMode || Application.isPlaying)
		{
			this.Look();
		}
	}

	/// <summary>
	/// Builds a vector for the selected mode, zeroes any locked components, assigns it to
	/// transform.up, and restores the earlier rotation if the vector ended up zero. Example: with x
	/// locked and a target in direction (0.6, 0.8, 0), up becomes (0, 0.8, 0), which points
	/// straight up in world space.
	/// </summary>
	public void Look()
	{
		// Nothing happens without a target, unless guardaCamera is set.
		if (this.target == null && !this.guardaCamera)
		{
			return;
		}
		Vector3 desiredRotationEuler;
		if (this.guardaCamera)
		{
			// Points the up axis along the direction to the main camera.
			Camera camera = Camera.main;
			// Without a main camera the vector is zero, so the rotation is left as it was.
			desiredRotationEuler = (camera != null) ? (camera.transform.position - this.myTrans.position).normalized : Vector3.zero;
		}
		else if (this.allineaAsseTarget)
		{
			if (this.asseLocalUp == Asse.Up)
			{
				desiredRotationEuler = this.myTrans.rotation.eulerAngles;
				if (this.invertiAsse)
				{
					desiredRotationEuler = -this.target.up;
				}
				else
				{
					desiredRotationEuler = this.target.up;
				}
			}
			else if (this.asseLocalUp == Asse.Right)
			{
				desiredRotationEuler = this.myTrans.rotation.eulerAngles;
				if (this.invertiAsse)
				{
					desiredRotationEuler.x = -this.target.right.x;
					desiredRotationEuler.y = -this.target.right.y;
					desiredRotationEuler.z = -this.target.right.z;
				}
				else
				{
					desiredRotationEuler.x = this.target.right.x;
					desiredRotationEuler.y = this.target.right.y;
					desiredRotationEuler.z = this.target.right.z;
				}
			}
			else if (this.asseLocalUp == Asse.Forward)
			{
				desiredRotationEuler = this.myTrans.rotation.eulerAngles;
				if (this.invertiAsse)
				{
					desiredRotationEuler.x = -this.target.forward.x;
					desiredRotationEuler.y = -this.target.forward.y;
					desiredRotationEuler.z = -this.target.forward.z;
				}
				else
				{
					desiredRotationEuler.x = this.target.forward.x;
					desiredRotationEuler.y = this.target.forward.y;
					desiredRotationEuler.z = this.target.forward.z;
				}
			}
			else
			{
				desiredRotationEuler = this.myTrans.eulerAngles;
				if (this.invertiAsse)
				{
					desiredRotationEuler = -this.target.eulerAngles;
				}
				else
				{
					desiredRotationEuler = this.target.eulerAngles;
				}
			}
		}
		else
		{
			// Direction from this object to the target. Normalizing keeps each component within
			// [-1, 1].
			Vector3 vector = this.target.position - this.myTrans.position;
			desiredRotationEuler.x = vector.normalized.x;
			desiredRotationEuler.y = vector.normalized.y;
			desiredRotationEuler.z = vector.normalized.z;
		}
		if (this.x)
		{
			desiredRotationEuler.x = 0f;
		}
		if (this.y)
		{
			desiredRotationEuler.y = 0f;
		}
		if (this.z)
		{
			desiredRotationEuler.z = 0f;
		}
		// Saved first so that when the vector is zero, for instance with every axis locked or no
		// main camera, the rotation set through up is undone and the object keeps its earlier
		// orientation.
		Quaternion quaternion = this.myTrans.rotation;
		this.myTrans.up = desiredRotationEuler;
		if (desiredRotationEuler == Vector3.zero)
		{
			this.myTrans.rotation = quaternion;
		}
	}

	private void Reset()
	{
		this.target = null;
		this.guardaCamera = false;
		this.allineaAsseTarget = false;
		this.soloOnStart = false;
		this.invertiAsse = false;
		this.eseguiInEditMode = false;
		this.x = false;
		this.y = false;
		this.z = false;
	}

	private void PrendiReferences()
	{
		this.myTrans = base.transform;
	}

	public bool guardaCamera;

	[EnableIf("!guardaCamera", false)]
	[Tooltip("L'oggetto a cui puntare")]
	public Transform target;

	[HeaderStackable("Opzioni", 11, true)]
	[Space]
	[SerializeField]
	private bool inspector_header_19;

	[Tooltip("Se TRUE non guarda l'oggetto ma lo allinea alla rotazione del target")]
	public bool allineaAsseTarget;

	[Tooltip("L'asse da allineare")]
	public Asse asseLocalUp;

	[Tooltip("Selezionare per NON eseguire l'allineamento durante l'Update")]
	public bool soloOnStart;

	[Tooltip("Inverte la direzione dell'asse")]
	public bool invertiAsse;

	[Header("Assi bloccate")]
	public bool x;

	public bool y;

	public bool z;

	[Header("Edit mode")]
	public bool eseguiInEditMode;

	private Transform myTrans;
}
