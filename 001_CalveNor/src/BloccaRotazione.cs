/*
 * Captures the world rotation at Start and puts it back in every LateUpdate, so rotations applied
 * earlier in the frame are undone. Reset fills myTransform with this object's transform.
 */
using UnityEngine;

public class BloccaRotazione : MonoBehaviour
{
	private void Start()
	{
		this.rotazioneIniziale = this.myTransform.rotation;
	}

	private void LateUpdate()
	{
		bool flag = this.myTransform.rotation != this.rotazioneIniziale;
		if (flag)
		{
			this.myTransform.rotation = this.rotazioneIniziale;
		}
	}

	private void Reset()
	{
		this.myTransform = base.GetComponent<Transform>();
	}

	public Transform myTransform;

	private Quaternion rotazioneIniziale;
}
