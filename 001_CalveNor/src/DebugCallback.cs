/*
 * Logs the incoming string, with this GameObject as the log context.
 */
using UnityEngine;

public class DebugCallback : MonoBehaviour {
	public void ZZZ_DebugTest(string stringa)
	{
		Debug.Log("DebugCallback.ZZZ_DebugTest -- Stringa di arrivo: " + stringa, this.gameObject);
	}
}
