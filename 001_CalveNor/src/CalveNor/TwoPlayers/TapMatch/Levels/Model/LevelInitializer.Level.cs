namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	// The other half of LevelInitializer (LevelInitializer.cs, not yet in the build): the level's icon placement.
	abstract partial class LevelInitializer
	{
	}
}
