using System;
using System.Collections;
using System.Collections.Generic;
using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	internal enum Level_State
	{
		NORMAL,
		POWER_MODE
	}

	internal enum InputMode
	{
		ENABLE,
		DISABLE,
		ONLY_NEXT_BUTTON
	}

	internal enum LevelStatus
	{
		PLAYING,
		COMPLETED
	}

	// The other half of LevelStackController: the step being taken, its timings, and the level's counts.
	internal partial class LevelStackController : SingletonBaseView<LevelStackController>
	{
		internal static event Action<Tile> OnTileSolved;

		internal static LevelStackController Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private ParticleSystem stackedParticle;

		// Steps of 0.08 s waited after a tile reaches the tray.
		[SerializeField]
		private int backSteps;

		// The share of a stacking's duration kept for its end.
		[SerializeField]
		private float stackTileRestOfDuration;

		[SerializeField]
		private float stackDuration;

		private readonly List<Tile> solvedTiles = new List<Tile>();

		private Tile stackedTile;

		private Level_State state;

		internal InputMode inputMode;

		internal LevelStatus levelStatus;

		internal int levelPackNumber;

		internal int levelNumber;

		internal int stacksUsed;

		internal int backsUsed;

		internal int reshufflesUsed;

		internal int undosUsed;

		internal int lockTilesCount;

		// The steps taken on the level being played.
		internal LevelStack level
		{
			get
			{
				return Level.Instance.stack;
			}
		}

		// A step taken again after Back: the level is played on.
		private void BackLevelStatus()
		{
			this.levelStatus = LevelStatus.PLAYING;
		}

		internal void ClearDataAndSetStatus(LevelStatus status)
		{
			this.solvedTiles.Clear();
			this.stackedTile = null;
			this.levelStatus = status;
		}

		// The tray's tile of the same icon, or the tile itself when there is none.
		private Tile GetTileToBeSolved(Tile stackedTile)
		{
			return Level.Instance.stack.tiles.Find((Tile t) => t.iconNumber == stackedTile.iconNumber) ?? stackedTile;
		}

		private void Solv(Tile tile)
		{
			tile.solved = true;
		}

		private void TriggerSolved(Tile tile)
		{
			OnTileSolved?.Invoke(tile);
		}

		private int GetTilesBelowCount(Tile tile)
		{
			return tile.GetTilesBelow().Count;
		}

		private void StartStackedAnimation()
		{
			this.StartCoroutine(this.StackTileCo(this.stackedTile, this.state == Level_State.NORMAL, this.stackDuration));
		}
	}
}
