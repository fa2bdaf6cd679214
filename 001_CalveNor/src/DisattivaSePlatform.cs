/*
 * At Start, deactivates its GameObject when running on disattivaSe.
 */
using UnityEngine;

public class DisattivaSePlatform : MonoBehaviour
{
	public RuntimePlatform disattivaSe;

    void Start()
    {
        gameObject.SetActive(Application.platform != disattivaSe);
    }
}
