/*
 * Copies the main camera's Euler angles onto this object in LateUpdate, except on axes whose
 * blocca flag keeps the object's own value. Start disables the component, so copying runs only
 * once something enables it again.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class ModificaAsse : MonoBehaviour
{
	private void Start()
	{
		base.enabled = false;
	}

	private void LateUpdate()
	{
		if (Camera.main == null)
		{
			return;
		}
		Vector3 eulerAngles = base.transform.eulerAngles;
		eulerAngles.y = (this.bloccaY ? eulerAngles.y : Camera.main.transform.eulerAngles.y);
		eulerAngles.x = (this.bloccaX ? eulerAngles.x : Camera.main.transform.eulerAngles.x);
		eulerAngles.z = (this.bloccaZ ? eulerAngles.z : Camera.main.transform.eulerAngles.z);
		base.transform.eulerAngles = eulerAngles;
	}

	public bool bloccaX;

	public bool bloccaY;

	public bool bloccaZ;
}
