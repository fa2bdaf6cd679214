/*
 * Completes the level with the complete power. PerformComplete sets isCompleteBlockGameMode,
 * solves block tiles and orders the remaining variety tiles. Lock tiles may add their neighbours
 * to that list, and then each listed tile is solved or force-removed while logging and mission
 * notifications run. Continue closes the level transition and starts ContinueCo. ContinueCo waits
 * for animations and floating texts and may generate new tiles. It marks the level completed and
 * refreshes skill inventories. Finally it finishes the stage either through a rate-app branch or
 * through the default victory path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Puzzler.Achievement;
using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Controllers.Sounds;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	internal partial class CompletePowerController : SingletonBaseView<CompletePowerController>
	{
		internal void PerformComplete()
		{
			Level.Instance.isCompleteBlockGameMode = true;
			foreach (Tile tile in Level.Instance.tiles)
			{
				if (tile is Tile_Block)
				{
					this.TriggerSolve(tile, true);
				}
			}
			// Sorting by the negated index puts icons listed later in levelCompleteIconNumbers
			// first. Icons absent from the list get index -1, so their key is 1 and they come
			// last. For example, with the list [4, 7], icons 7, 4 and 9 are processed in the order
			// 7, 4, 9.
			List<Tile_Variety> varietyTiles = Level.Instance.tiles.Where((Tile t) => t is Tile_Variety && !t.removed).Cast<Tile_Variety>().OrderBy((Tile_Variety t) => -this.levelCompleteIconNumbers.IndexOf(t.iconNumber))
				.ToList<Tile_Variety>();
			foreach (Tile_Lock lockTile in Level.Instance.tiles.Where((Tile t) => t is Tile_Lock).Cast<Tile_Lock>())
			{
				// Lock tiles only touch the list once the tutorial is done, or when no variety
				// tile is left. The list is passed by ref, so each lock tile may replace it.
				if (Memory.Instance.IsTutorialDone() || varietyTiles.Count == 0)
				{
					lockTile.listSurroundingTilesByLockTileId(ref varietyTiles);
				}
			}
			for (int i = 0; i < varietyTiles.Count; i++)
			{
				Tile_Variety tile = varietyTiles[i];
				if (tile == null)
				{
					// The first null entry ends the loop, and the tiles after it are not
					// processed.
					break;
				}
				if (tile is Tile_Block)
				{
					this.TriggerSolve(tile, true);
					// Only the first tile in the order plays the tiles-solved sound.
					if (i == 0)
					{
						this.PlayTilesSolvedSound(tile);
					}
				}
				else if (tile is Tile_Variety)
				{
					this.PlayTaptapParticle(tile);
					Memory.Instance.LogUpdateLevel(LevelStackController.Instance.levelPackNumber, LevelStackController.Instance.levelNumber,
						LevelStackController.Instance.stacksUsed, LevelStackController.Instance.backsUsed, null,
						LevelStackController.Instance.reshufflesUsed, null, LevelStackController.Instance.undosUsed);
					Queen.Instance.missionManager.Notify(MissionConditionType.SOLVE, tile.iconNumber, default(Color));
					Queen.Instance.missionManager.Notify(MissionConditionType.SOLVE_BY_POWER, tile.iconNumber, default(Color));
					LorvomexUtil.CatchErrorWrapper(delegate
					{
						// Tiles held by a lock tile are force-removed instead of being solved
						// through TriggerSolve.
						if (!(tile.parent is Tile_Lock))
						{
							this.TriggerSolve(tile, true);
						}
						else
						{
							tile.ForceRemove();
						}
					});
					if (SoundController.Instance != null)
					{
						SoundController.Instance.SpawnShotOneBasicSoundEffect(this.cpAudioClip, this.cpVolume);
					}
				}
				else if (tile is Tile_Lock)
				{
					this.OpenLock(tile as Tile_Lock);
				}
			}
			Level.Instance.ComputeBlockedIconNumbers();
			this.Continue();
		}

		internal void Continue()
		{
			LevelController.Instance.transition.Finish();
			LorvomexUtil.CatchErrorWrapper(this.StartContinue);
		}

		internal IEnumerator ContinueCo()
		{
			Queen.Instance.missionManager.SubmitParameters(MissionConditionType.SOLVE, MissionConditionType.SOLVE_BY_POWER);
			// The coroutine only waits for the level controller's animation once at least
			// minTilesToContinue tiles are removed.
			if (Level.Instance.tiles.Count((Tile t) => t.removed) >= this.minTilesToContinue)
			{
				while (Stage.Instance.currentLevelController.isAnimating)
				{
					yield return null;
				}
			}
			if (Memory.Instance.IsTutorialDone())
			{
				bool backOrReshuffleOwned = Singleton<SpecialSkillManager>.Instance.IsOwnedOrActived(SpecialSkillKey.BACK) || Singleton<SpecialSkillManager>.Instance.IsOwnedOrActived(SpecialSkillKey.RESHUFFLE);
				// The loop counts down to 0 inclusive, so it generates lockTilesCount + 1 tiles; a
				// count of 2 gives 3 tiles. Owning or having BACK or RESHUFFLE active switches the
				// source to a generated tutorial level.
				for (int lockTilesCount = LevelStackController.Instance.lockTilesCount; lockTilesCount >= 0; lockTilesCount--)
				{
					if (backOrReshuffleOwned)
					{
						Level.Instance.GenerateTile(Memory.Instance.GenerateTutorialLevel(true));
					}
					else
					{
						Level.Instance.GenerateTile(LevelStackController.Instance.level.level);
					}
				}
			}
			LevelStackController.Instance.ClearDataAndSetStatus(LevelStatus.COMPLETED);
			Level.Instance.isCompleteBlockGameMode = false;
			// Waits until every floating text under the controller's transform has gone.
			while (global::CalveNor.TwoPlayers.Puzzler.Controllers.Levels.FloatingTextController.Instance.transform.childCount > 0)
			{
				yield return null;
			}
			Memory.Instance.CompleteLevel();
			yield return StackPowerController.Instance.RefreshBySkillInventories();
			// The rate-app branch runs when completedLevelsCount is a multiple of 5: 10 qualifies
			// and 12 does not.
			bool fifthLevel = Memory.Instance.completedLevelsCount % 5 == 0;
			bool rateAppAvailable = Singleton<AdsManager>.Instance.IsRateAppAvailable();
			if (fifthLevel && rateAppAvailable)
			{
				// The loading overlay is disposed when this block exits, including through the
				// yield break below.
				using (LorvomexLightLoadingController.Create())
				{
					while (global::CalveNor.TwoPlayers.Puzzler.Controllers.Levels.FloatingTextController.Instance.transform.childCount > 0)
					{
						yield return null;
					}
					yield return MoreGoogleAdsBannerController.WaitForInstance(null);
					// Here the victory sound family comes from the first tile's sound tag; First
					// throws if allTiles is empty. Only the ratedExperienced case switches input
					// to the next button and passes true to FinishLevel. The yield break skips the
					// default ending.
					if (this.ratedExperienced || MoreGoogleAdsBannerController.Instance.CanShow())
					{
						string family = Sounds.Class(Level.Instance.allTiles.First<Tile>().SoundTag());
						if (SoundController.Instance != null)
						{
							SoundController.Instance.PlayVictorySoundEffect(PlayerMaleSoundEffectClipInfo.Family.Get(family).AnyToList());
						}
						if (this.ratedExperienced)
						{
							LevelStackController.Instance.inputMode = InputMode.ONLY_NEXT_BUTTON;
							Stage.Instance.FinishLevel(true);
						}
						else
						{
							Stage.Instance.FinishLevel(false);
						}
						yield break;
					}
				}
			}
			string soundFamily = Sounds.Class(Level.Instance.allTiles.First<Tile>().SoundTag());
			if (SoundController.Instance != null)
			{
				SoundController.Instance.PlayVictorySoundEffect(PlayerMaleSoundEffectClipInfo.Family.Get(soundFamily).AnyToList());
			}
			LevelStackController.Instance.inputMode = InputMode.ONLY_NEXT_BUTTON;
			Stage.Instance.FinishLevel(false);
			yield break;
		}
	}
}
