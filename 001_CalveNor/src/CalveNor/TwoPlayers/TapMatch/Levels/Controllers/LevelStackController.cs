/*
 * Handles the stack move. PerformStacked checks that the chosen tile is unsolved and accessible,
 * then picks a partner among the other accessible tiles. When the icons match, it marks tiles
 * solved and records them in solvedTiles. It logs analytics, stores the stacked tile, sets the
 * power or normal state and disables input before starting the animation. StackTileCo steps the
 * tile through the layers under a fake loading screen. It then pushes a record of the move, stacks
 * the tile in the level, rebuilds accessibility and checks for level completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Controllers.Sounds;
using CalveNor.Shared.Managers.Particles;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	internal partial class LevelStackController : SingletonBaseView<LevelStackController>
	{
		internal static event Action<Tile> OnTileStacked;

		internal void PerformStacked(Tile stackedTile, bool triggeredByPower, float duration = 0f)
		{
			// Resets completeBlockSteps to -1 on every stack move, before the checks that can
			// throw.
			Level.Instance.completeBlockSteps = -1;
			if (stackedTile.solved)
			{
				throw new InvalidOperationException("Stacked tile should not be solved: " + stackedTile);
			}
			if (!Level.Instance.accessibleTileSet.Contains(stackedTile))
			{
				throw new InvalidOperationException("Stacked tile should be accessible: " + stackedTile);
			}
			Level.Instance.ResetAccessibleState();
			this.BackLevelStatus();
			// The partner is chosen from accessible tiles other than the stacked one that are not
			// removed. Fully covered tiles are the first candidates.
			Tile tile = Level.Instance.accessibleTiles
				.Where((Tile t) => t != stackedTile && !t.removed && t.isFullyCovered)
				.OrElse(Level.Instance.accessibleTiles.Where((Tile t) => t != stackedTile && !t.removed));
			// The flag is true when there is no partner, the icons differ, or either tile is not a
			// Tile_Variety.
			bool flag = tile == null || stackedTile.iconNumber != tile.iconNumber || !(tile is Tile_Variety) || !(stackedTile is Tile_Variety);
			List<Tile> list = new List<Tile>();
			// With matching icons, two variety tiles mark both the tile from GetTileToBeSolved and
			// the partner as solved, and only the partner is recorded. Any other matching pair
			// records only the stacked tile. Differing icons record nothing.
			if (tile != null && stackedTile.iconNumber == tile.iconNumber)
			{
				if (!flag)
				{
					Tile tileToBeSolved = this.GetTileToBeSolved(stackedTile);
					tileToBeSolved.solved = true;
					if (tile != null)
					{
						tile.solved = true;
					}
					ParticleController.Instance.SetShowParamValue("1");
					if (tile != null)
					{
						list.Add(tile);
					}
				}
				else
				{
					list.Add(stackedTile);
				}
			}
			this.solvedTiles.AddRange(list);
			if (SoundController.Instance != null && !triggeredByPower)
			{
				SoundController.Instance.SpawnShotOneBasicSoundEffect(this.solveTileAudioClip, this.solveTileVolume);
			}
			if (!triggeredByPower)
			{
				Analytics.Instance.LogStackTile(Stage.Instance.CurrentLevel, Stage.Instance.Chapter, RetentionManager.Instance.InChallengeMode() ? "Violent" : "Intermingle");
			}
			else
			{
				Analytics.Instance.LogUseStackTileByPower(Stage.Instance.CurrentLevel, Stage.Instance.Chapter);
			}
			this.stackedTile = stackedTile;
			// Input stays disabled from here, while the stacked animation runs.
			this.state = ((!triggeredByPower) ? Level_State.NORMAL : Level_State.POWER_MODE);
			this.inputMode = InputMode.DISABLE;
			LorvomexUtil.CatchErrorWrapper(this.StartStackedAnimation);
		}

		private IEnumerator SolveTileCo(Tile tile)
		{
			LorvomexUtil.CatchErrorWrapper(delegate
			{
				// Solv runs inside the error wrapper, and TriggerSolved fires one frame later.
				this.Solv(tile);
			});
			yield return null;
			this.TriggerSolved(tile);
			yield break;
		}

		private IEnumerator StackTileCo(Tile stackedTile, bool playTilesSolvedAnimation, float duration)
		{
			float stepDelay = 0.08f;
			// Timing example: with stackTileRestOfDuration 0.4 and a duration of 2, stepSpan is
			// 0.6 and minWait is 1.1. The layer loop then runs while step is below 7.5, so at most
			// 8 steps, further capped by the layer count.
			float stepSpan = 1f - this.stackTileRestOfDuration;
			float minWait = duration * this.stackTileRestOfDuration + 0.3f;
			using (LightLoadingController.CreateFake())
			{
				if (playTilesSolvedAnimation && this.tilesSolvedAnimationPrefab && this.GetTilesBelowCount(stackedTile) > 0)
				{
					yield return LorvomexUtil.WaitForSeconds(this.tilesSolvedAnimationPrefab.GetComponent<ParticleSystem>().main.duration);
				}
				int step = 0;
				while (step < stepSpan / stepDelay && step < Level.Instance.layers.Count)
				{
					// Moves the tile from the last layer toward the front, one layer every 0.08
					// seconds.
					stackedTile.layer = Level.Instance.layers[Level.Instance.layers.Count - 1 - step];
					yield return LorvomexUtil.WaitForSeconds(stepDelay);
					step++;
				}
				stackedTile.layer = Level.Instance.layers[1];
				this.stackedParticle.Play();
				float backWait = 0f;
				// The final wait is the larger of minWait and backSteps × 0.08, with 5 extra steps
				// when tiles lie below. For backSteps 3 that is 0.24 or 0.64, so in the example
				// above the wait is 1.1.
				if (this.GetTilesBelowCount(stackedTile) == 0)
				{
					backWait = this.backSteps * 0.08f;
				}
				else
				{
					backWait = (this.backSteps + 5) * 0.08f;
				}
				yield return LorvomexUtil.WaitForSeconds(Mathf.Max(minWait, backWait));
			}
			// The move is recorded only after the fake loading screen is disposed. Stacking and
			// accessibility are updated after it, and completion is checked last.
			this.level.Push(this.level.layerIndex + 1, stackedTile.layer.index, stackedTile, null, null, null, null, this.stackedParticle, null, null);
			Level.Instance.Stack(stackedTile);
			Level.Instance.ResetAccessibleState();
			Level.Instance.UpdateAccessibleState();
			Level.Instance.level.CheckLevelCompleted();
			yield break;
		}

		internal static readonly float DISTANCE_DURATION_FACTOR = 0.58f;

		[SerializeField]
		private GameObject tilesSolvedAnimationPrefab;

		[SerializeField]
		private AudioClip solveTileAudioClip;

		[SerializeField]
		private float solveTileVolume;
	}
}
