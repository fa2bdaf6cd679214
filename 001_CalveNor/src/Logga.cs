using UnityEngine;

/// <summary>
/// Whether the framework's prints (Logga) are shown.
/// </summary>
public static partial class Shortcuts
{
	public static bool settaPrintAttivo;
}

public static class Logga
{
	public static void Warning(string messaggio, int livello = 0)
	{
		Debug.LogWarning(messaggio);
	}
}

public static class LoggaExtensionMethod
{
	/// <summary>
	/// Prints the text when prints are on, and returns it.
	/// </summary>
	public static string Logga(this string testo)
	{
		if (Shortcuts.settaPrintAttivo)
			Debug.Log(testo);
		return testo;
	}
}

namespace info.cyneTo
{
	public static class Jalsarex
	{
		public static void Stampa(string messaggio)
		{
			Debug.Log(messaggio);
		}
	}
}

namespace engine
{
	/// <summary>
	/// The game's settings: the loudest a sound effect may play.
	/// </summary>
	public class Game
	{
		public static Game _engine = new Game();
		public Configurazione config = new Configurazione();

		public class Configurazione
		{
			public float volumeLimitConsenitoPerSfx = 1f;
		}
	}
}
