/*
 * Deactivates its GameObject at Start unless the running platform equals attivaSe.
 */
using UnityEngine;

public class AttivaSePlatform : MonoBehaviour
{
	private void Start()
	{
		bool flag = Application.platform == this.attivaSe;
		if (!flag)
		{
			base.gameObject.SetActive(false);
		}
	}

	public RuntimePlatform attivaSe;
}
