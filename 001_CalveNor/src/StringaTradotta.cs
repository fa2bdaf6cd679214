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
}
