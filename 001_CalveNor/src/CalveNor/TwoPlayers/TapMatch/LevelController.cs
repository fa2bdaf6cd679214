using CalveNor.SyviRex;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;

namespace CalveNor.TwoPlayers.TapMatch
{
	internal enum GameType
	{
		STANDARD,
		TUTORIAL
	}

	/// <summary>
	/// The level controller as the power controllers and tutorials name it: the level being played, its kind, and
	/// input held while an effect plays.
	/// </summary>
	internal abstract class LevelController : LevelControllerExt
	{
		internal static LevelController Instance
		{
			get
			{
				return LevelExecution.Instance;
			}
		}

		internal GameType gameType;

		internal abstract Level Level { get; }

		internal void BlockInput(bool block)
		{
			this.inputBlocked = block;
		}
	}

	// The stage the level is played on.
	internal class Stage
	{
		internal static readonly Stage Instance = new Stage();

		internal LevelController currentLevelController
		{
			get
			{
				return LevelController.Instance;
			}
		}
	}
}
