/*
 * Names the three kinds of level: standard, early tutorial, late tutorial.
 */
namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal class LevelBase
	{
		internal enum Type
		{
			STANDARD,
			TUTORIAL_EARLY,
			TUTORIAL_LATE
		}
	}
}
