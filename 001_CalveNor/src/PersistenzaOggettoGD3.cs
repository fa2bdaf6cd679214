using UnityEngine;

/// <summary>
/// Marks an object that persists across scenes: a singleton on it gives way to a newcomer.
/// </summary>
public class PersistenzaOggettoGD3 : MonoBehaviour
{
}
