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

		internal readonly LevelTransition transition = new LevelTransition();

		// Tiles still on their way somewhere.
		internal virtual bool isAnimating
		{
			get
			{
				return false;
			}
		}

		internal abstract Level Level { get; }

		internal void BlockInput(bool block)
		{
			this.inputBlocked = block;
		}

		// Ends the level won, unless it has ended already.
		internal void FinishLevel()
		{
			if (!this.ended)
			{
				this.Victory();
			}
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

		internal int CurrentLevel
		{
			get
			{
				return LevelController.Instance.level;
			}
		}

		// rated: the rate-app request was shown first.
		internal void FinishLevel(bool rated)
		{
			LevelController.Instance.FinishLevel();
		}

		internal int Chapter
		{
			get
			{
				return LevelController.Instance.Level.chapter.Number;
			}
		}
	}
}

namespace CalveNor.TwoPlayers.TapMatch
{
	// Analytics events: logged, nothing is sent.
	internal class Analytics
	{
		internal static readonly Analytics Instance = new Analytics();

		internal void LogStackTile(int level, int chapter, string mode)
		{
			UnityEngine.Debug.Log("Analytics stack tile: level " + level + ", chapter " + chapter + ", " + mode);
		}

		internal void LogUseStackTileByPower(int level, int chapter)
		{
			UnityEngine.Debug.Log("Analytics stack tile by power: level " + level + ", chapter " + chapter);
		}
	}

	internal class RetentionManager
	{
		internal static readonly RetentionManager Instance = new RetentionManager();

		// This app has no challenge mode.
		internal bool InChallengeMode()
		{
			return false;
		}
	}

	/// <summary>
	/// A loading shown while a step plays: the level takes no input until it is disposed.
	/// </summary>
	internal class LightLoadingController : System.IDisposable
	{
		internal static LightLoadingController CreateFake()
		{
			LevelController.Instance.BlockInput(true);
			return new LightLoadingController();
		}

		public void Dispose()
		{
			LevelController.Instance.BlockInput(false);
		}
	}
}
