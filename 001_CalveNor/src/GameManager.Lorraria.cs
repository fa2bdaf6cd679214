using UnityEngine;

/// <summary>
/// The events LorrariaFramework.SendMessage passes on to the game manager.
/// </summary>
public enum EventiGM
{
	SetBloccaComandi,
	DecrescenteIntelligenzaPersone
}

public partial class GameManager : MonoBehaviour
{
	/// <summary>
	/// The game manager of the scene, made when there is none.
	/// </summary>
	public static GameManager Istanza
	{
		get
		{
			GameManager istanza = FindObjectOfType<GameManager>();
			return istanza != null ? istanza : new GameObject(nameof(GameManager)).AddComponent<GameManager>();
		}
	}

	/// <summary>
	/// Whether the game starting now is one restored from a save.
	/// </summary>
	public static bool IsNowLoaded { get; set; }

	public static bool IsNowOrLoaded => IsNowLoaded;

	/// <summary>
	/// The manager's controller of that type, added the first time.
	/// </summary>
	public T CreaController<T>() where T : Component
	{
		T controller = GetComponent<T>();
		return controller != null ? controller : gameObject.AddComponent<T>();
	}
}

/// <summary>
/// Whether the player's commands are blocked.
/// </summary>
public class CommandBlockerController : MonoBehaviour
{
	public bool comandiBloccati;

	public void SetBlockCommands(bool blocca)
	{
		comandiBloccati = blocca;
	}
}

/// <summary>
/// How many commands the event generator deals.
/// </summary>
public class GenerazioneEventiController : MonoBehaviour
{
	public int comandiDaDistribuire;

	public void DealCommands(int numeroComandi)
	{
		comandiDaDistribuire = numeroComandi;
	}
}
