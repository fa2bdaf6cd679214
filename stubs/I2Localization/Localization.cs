// Stand-in for I2 Localization (I2.Loc): the project ships no terms, so a term's text is the term itself, in a left-to-right language.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string term)
		{
			return term;
		}
	}

	public static class LocalizationManager
	{
		public static bool IsRightToLeft()
		{
			return false;
		}
	}
}
