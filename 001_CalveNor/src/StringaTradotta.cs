using UnityEngine;

[CreateAssetMenu(fileName = "StringaTradotta", menuName = "ObvaLix/StringaTradotta", order = 1)]
public class StringaTradotta : ScriptableObject
{
	/// <summary>
	/// When debug is on, lingua picks the language instead of the system one.
	/// </summary>
	[Header("Permette di scegliere la lingua")]
	public bool debug;
	[Tooltip("Usato solo se DEBUG è attivo")]
	[EnableIf("debug", true)]
	public SystemLanguage lingua;
	
    [Header("Lista traduzioni")]
	[Reordable]
    public Traduzione[] listaTraduzioni;

	/// <summary>
	/// The text in the player's language (the chosen one with debug), else in English, else the
	/// first there is.
	/// </summary>
	public string GetValutaAppropriata()
	{
		Traduzione traduzione = Trova(listaTraduzioni, debug ? lingua : Application.systemLanguage);
		return traduzione != null ? traduzione.testo : "";
	}

	public override string ToString()
	{
		return GetValutaAppropriata();
	}

	/// <summary>
	/// A text that reads the same in every language.
	/// </summary>
	public static implicit operator StringaTradotta(string testo)
	{
		StringaTradotta stringa = CreateInstance<StringaTradotta>();
		stringa.listaTraduzioni = new[] { new Traduzione { lingua = SystemLanguage.English, testo = testo } };
		return stringa;
	}

	public static Traduzione Trova(Traduzione[] traduzioni, SystemLanguage lingua)
	{
		if (traduzioni == null || traduzioni.Length == 0)
			return null;
		foreach (Traduzione traduzione in traduzioni)
		{
			if (traduzione.lingua == lingua)
				return traduzione;
		}
		foreach (Traduzione traduzione in traduzioni)
		{
			if (traduzione.lingua == SystemLanguage.English)
				return traduzione;
		}
		return traduzioni[0];
	}
}
