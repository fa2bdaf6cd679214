using System;
using UnityEngine;

public partial class ValutaApp
{
	private const string KEY_ALREADY_RATED = "AppGiaValutata_";
	private const string KEY_ACCENSIONI = "NumeroAccensioniApp_";
	private const string KEY_PRIMO_ACCESSO = "PrimoAccessoApp_";

	/// <summary>
	/// Counts this start and reads when asking is allowed: giorniNecessari after the first start.
	/// Once rated, the prompt is not shown again.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		accensioni = PlayerPrefs.GetInt(KEY_ACCENSIONI, 0) + 1;
		PlayerPrefs.SetInt(KEY_ACCENSIONI, accensioni);
		if (!long.TryParse(PlayerPrefs.GetString(KEY_PRIMO_ACCESSO, ""), out dataPrimoAccesso) || dataPrimoAccesso == 0)
		{
			dataPrimoAccesso = DateTime.Now.AddDays(giorniNecessari).ToFileTimeUtc();
			PlayerPrefs.SetString(KEY_PRIMO_ACCESSO, dataPrimoAccesso.ToString());
		}
		promptMostratoInQuestaSessione = PlayerPrefs.GetInt(KEY_ALREADY_RATED, 0) == 1;
		PlayerPrefs.Save();
	}

	private void f_quitApplication()
	{
		Application.Quit();
	}
}

public enum SistemaMessWindow
{
	systemMess
}

/// <summary>
/// The on-screen debug messages: here they go to the log.
/// </summary>
public static class DebugOverlayController
{
	public static void DebugMessage(SistemaMessWindow finestra, int livello, int durata, string messaggio, int priorita, bool soloInDebug)
	{
		Debug.Log("[" + finestra + "] " + messaggio);
	}
}

/// <summary>
/// A screen that ends the transition with its music.
/// </summary>
public class TransizioneDefinita : MonoBehaviour
{
	public void TerminaMusica()
	{
		foreach (AudioSource sorgente in GetComponentsInChildren<AudioSource>())
			sorgente.Stop();
	}
}

public static class SchermataExtensionMethod
{
	/// <summary>
	/// Shows the object's screen of that index (its child) and hides the others.
	/// </summary>
	public static void InvocaSchermata(this GameObject finestra, int indiceSchermata)
	{
		finestra.SetActive(true);
		for (int i = 0; i < finestra.transform.childCount; i++)
			finestra.transform.GetChild(i).gameObject.SetActive(i == indiceSchermata);
	}
}
