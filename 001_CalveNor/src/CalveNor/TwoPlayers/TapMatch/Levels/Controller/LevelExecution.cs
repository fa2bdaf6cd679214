using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.TapMatch.Levels.Controllers;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Levels.View;
using CalveNor.TwoPlayers.TapMatch.Levels.View.Powers;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controller
{
	/// <summary>
	/// The Tap Match level: it loads the player's level from its json, shows a view per tile, moves a tapped free tile
	/// to the tray, removes solved triples, runs the powers, and ends the level when the board is cleared (won; the
	/// next level follows) or the tray is full (lost).
	/// </summary>
	internal class LevelExecution : LevelViewBase, LevelViewHandler
	{
		internal const string LEVEL_KEY = "tapMatch_level";

		private static LevelExecution instance;

		// Found on first use: the power views ask in their Awake, which may run before this one's.
		internal static LevelExecution Instance
		{
			get
			{
				return instance ?? (instance = FindObjectOfType<LevelExecution>());
			}
		}

		// Where the tile set view puts its tile view of each icon (inactive): the tiles are copies of them.
		[SerializeField]
		private Transform templates;

		// The tray's places, left to right.
		[SerializeField]
		private Transform[] slots;

		private readonly Dictionary<Tile, TileView> tileViews = new Dictionary<Tile, TileView>();

		private Level currentLevel;

		internal override Level Level
		{
			get
			{
				return this.currentLevel;
			}
		}

		private TileSetView tileSetView;

		/// <summary>
		/// The tiles taken so far, the last taken first.
		/// </summary>
		internal SortedDictionary<int, Tile> selectedTiles
		{
			get
			{
				SortedDictionary<int, Tile> tiles = new SortedDictionary<int, Tile>(Comparer<int>.Create((int a, int b) => b.CompareTo(a)));
				for (int i = 0; this.currentLevel != null && i < this.currentLevel.stack.entries.Count; i++)
				{
					tiles.Add(i, this.currentLevel.stack.entries[i].stackedTile);
				}
				return tiles;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			LevelExecution.instance = this;
		}

		public override void Start()
		{
			base.Start();
			Level.OnFinished += this.OnLevelFinished;
			this.LoadLevel();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			Level.OnFinished -= this.OnLevelFinished;
			if (LevelExecution.instance == this)
			{
				LevelExecution.instance = null;
			}
		}

		private void LoadLevel()
		{
			this.level = PlayerPrefs.GetInt(LEVEL_KEY, 1);
			this.currentLevel = Level.FindByNumber(LevelBase.Type.STANDARD, this.level);
			this.tileSetView = TileSetsView.instance.GetTileSetView(this.currentLevel.path);
			this.ShowTiles();
		}

		protected override void Restart()
		{
			base.Restart();
			foreach (TileView tileView in this.tileViews.Values)
			{
				tileView.Destroy();
			}
			this.tileViews.Clear();
			this.LoadLevel();
		}

		/// <summary>
		/// Puts each tile's view where the tile is: on the board, or in the tray in the order the tiles came. Views of
		/// solved tiles go; tiles back on the board get a view again.
		/// </summary>
		private void ShowTiles()
		{
			foreach (Tile tile in this.currentLevel.allTiles)
			{
				this.tileViews.TryGetValue(tile, out TileView tileView);
				if (tile.destroyed)
				{
					if (tileView != null)
					{
						this.tileViews.Remove(tile);
						tileView.Destroy();
					}
					continue;
				}
				if (tileView == null)
				{
					tileView = Instantiate(this.tileSetView.InstantiateTileView(tile.iconNumber, this.templates), this.board);
					tileView.name = tile.name + " [" + tile.iconNumber + "]";
					tileView.Initialize(this, tile);
					tile.transform = tileView.transform;
					tileView.gameObject.SetActive(true);
					this.tileViews[tile] = tileView;
				}
				int slot = this.currentLevel.stack.tiles.IndexOf(tile);
				if (slot >= 0)
				{
					tileView.MoveToSlotPosition(this.slots[slot].position);
				}
				else
				{
					tileView.UpdatePosition();
					tileView.SetAccessibleState(tile.isAccessible);
				}
			}
		}

		internal override void TileTapped(TileView tileView)
		{
			if (!this.canTap || this.inputBlocked || !this.currentLevel.Stack(tileView.tile))
			{
				return;
			}
			bool solved = tileView.tile.destroyed;
			this.ShowTiles();
			if (solved)
			{
				this.TilesSolved();
			}
		}

		/// <summary>
		/// The Back power: only the last tile taken can go back.
		/// </summary>
		internal void RemoveFromSelectedTilesList(Tile tile)
		{
			if (this.ended || this.currentLevel.stack.entries.Last().stackedTile != tile)
			{
				return;
			}
			this.currentLevel.Back();
			this.ShowTiles();
		}

		internal bool ReshuffleTiles()
		{
			if (this.ended || this.currentLevel.remainingTiles.Count < 2)
			{
				return false;
			}
			foreach (Tile tile in this.currentLevel.remainingTiles)
			{
				this.tileViews[tile].Destroy();
				this.tileViews.Remove(tile);
			}
			this.currentLevel.Reshuffle();
			this.ShowTiles();
			ReshufflePowerController.instance.PerformReshuffle();
			return true;
		}

		internal bool CompleteTiles()
		{
			if (this.ended)
			{
				return false;
			}
			this.currentLevel.Complete();
			this.ShowTiles();
			return true;
		}

		public void HapticFeedback()
		{
			Handheld.Vibrate();
		}

		public void OnLevelFinished(Level level)
		{
			if (level != this.currentLevel)
			{
				return;
			}
			if (level.finishReason == Level.FinishReason.Success)
			{
				PlayerPrefs.SetInt(LEVEL_KEY, this.level + 1);
				this.Victory();
			}
			else
			{
				this.Loser();
			}
		}

		public void TilesSolved()
		{
			this.HapticFeedback();
		}

		/// <summary>
		/// A power used for the player (as a tutorial does) runs as a press of its button, once the board has settled.
		/// </summary>
		public IEnumerator UsePowerCo(PowerView powerView)
		{
			yield return new WaitWhile(() => this.tileIsBeingDestroyed || this.destroyingPowerImpactedTiles);
			powerView.button.onClick.Invoke();
		}
	}
}
