/*
 * Undoes the most recent stack move. PerformBack starts PerformBackAnimateCo through
 * StartBackAnimation, inside CatchErrorWrapper. The coroutine works from a LevelStack.Entry. It
 * first restores the level model: it puts back the solved and nested tiles, unlocks the locked
 * tiles and returns the stacked tile to its saved layer. It then recomputes positions and
 * accessibility. Only after that does it play the solved, flash and redone effects. Last, it waits
 * for the redone particle's lifetime.
 */
using System.Collections;
using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Controllers.Sounds;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	internal partial class BackPowerController : SingletonBaseView<BackPowerController>
	{
		internal void PerformBack()
		{
			LorvomexUtil.CatchErrorWrapper(this.StartBackAnimation);
		}

		private IEnumerator PerformBackAnimateCo(LevelStack.Entry entry)
		{
			if (SoundController.Instance != null)
			{
				SoundController.Instance.SpawnShotOneBasicSoundEffect(this.backAudioClip, this.backVolume);
			}
			Tile stackTile = entry.stackedTile;
			Tile_Variety tileVariety = stackTile as Tile_Variety;
			ParticleSystem stackedParticle = entry.stackedParticle;
			// Both wait times come from the start-lifetime multiplier of each particle system. A
			// missing particle gives 0.
			float stackedTime = ((stackedParticle != null) ? stackedParticle.main.startLifetimeMultiplier : 0f);
			ParticleSystem stackRedoneParticle = entry.stackRedoneParticle;
			float floatingTextTime = ((stackRedoneParticle != null) ? stackRedoneParticle.main.startLifetimeMultiplier : 0f);
			foreach (LevelStack.Entry.TileState solvedState in entry.solvedStates)
			{
				// PutBack sets removed to false, and that setter throws when the value does not
				// change. Each recorded tile must therefore still be removed at this point.
				solvedState.tile.PutBack(solvedState.layerIndex);
			}
			foreach (LevelStack.Entry.TileState lockState in entry.lockStates)
			{
				(lockState.tile as Tile_Locked).isLocked = false;
			}
			foreach (LevelStack.Entry.TileState nestedState in entry.nestedStates)
			{
				nestedState.tile.PutBack(nestedState.layerIndex);
			}
			if (tileVariety != null)
			{
				tileVariety.iconNumber = stackTile.iconNumber;
			}
			// A variety tile whose icon equals its variety's restKind has its type-change flag
			// cleared. The same tile is fully reset near the end of the coroutine.
			if (tileVariety != null && tileVariety.iconNumber == tileVariety.variety.restKind)
			{
				tileVariety.isTypeChange = false;
			}
			if (stackedParticle != null)
			{
				stackedParticle.Stop();
			}
			if (stackRedoneParticle != null)
			{
				stackRedoneParticle.Stop();
			}
			stackTile.stacking = false;
			// The tile is put back before positions and accessibility are updated, so the coverage
			// check sees the tile in its restored layer.
			stackTile.PutBack(entry.stackLayerIndex);
			stackTile.level.UpdateTilePositions();
			stackTile.level.UpdateAllTilesIsAccessible();
			this.TriggerStackRemoved(stackTile);
			// The guard keeps the index from reaching -1. For example, entry.layerIndex 3 resets
			// accessibility for layer 2, while layerIndex 0 resets nothing.
			if (entry.layerIndex > 0)
			{
				stackTile.level.ResetAccessibleState(entry.layerIndex - 1);
			}
			yield return null;
			// Blocked icon numbers are recomputed one frame after the model changes.
			Level.Instance.ComputeBlockedIconNumbers();
			bool solvedAnimationPlayed = false;
			foreach (LevelStack.Entry.TileState solvedState in entry.solvedStates)
			{
				Tile_Variety solvedVariety = solvedState.tile as Tile_Variety;
				this.PlaySolvedAnimation(solvedVariety, true);
				solvedAnimationPlayed = true;
				// Consecutive solved animations overlap by half a second. With a lifetime of 1.2,
				// each one waits 0.7 before the next starts.
				yield return LorvomexUtil.WaitForSeconds(stackedTime - 0.5f);
			}
			yield return LorvomexUtil.WaitForSeconds(stackedTime);
			foreach (LevelStack.Entry.TileState nestedState in entry.nestedStates)
			{
				Tile tile = nestedState.tile;
				if (tile is Tile_Color)
				{
					Tile_Color colorTile = (Tile_Color)tile;
					this.PlaySolvedAnimation(colorTile, true);
				}
				else if (tile is Tile_Polygon)
				{
					Tile_Polygon polygonTile = (Tile_Polygon)tile;
					this.PlaySolvedAnimation(polygonTile, true);
				}
				else if (tile is Tile_Variety)
				{
					Tile_Variety varietyTile = (Tile_Variety)tile;
					this.PlaySolvedAnimation(varietyTile, true);
				}
			}
			foreach (LevelStack.Entry.TileState nestedState in entry.nestedStates)
			{
				Tile nestedTile = nestedState.tile;
				if (nestedTile is Tile_Color)
				{
					Tile_Color colorTile = (Tile_Color)nestedTile;
					this.PlaySolvedAnimation(colorTile, true);
				}
				else if (nestedTile is Tile_Polygon)
				{
					Tile_Polygon polygonTile = (Tile_Polygon)nestedTile;
					this.PlaySolvedAnimation(polygonTile, true);
				}
				else if (nestedTile is Tile_Variety)
				{
					Tile_Variety varietyTile = (Tile_Variety)nestedTile;
					this.PlaySolvedAnimation(varietyTile, true);
				}
			}
			// The flash only plays after at least one solved animation. It blends the sprite from
			// white to the icon's mapped color over 0.2 seconds, then back over another 0.2. Icons
			// without a map entry use white, so nothing visible changes.
			if (solvedAnimationPlayed && stackTile is Tile_Variety)
			{
				Tile_Variety flashTile = stackTile as Tile_Variety;
				Color color = this.flashColorMap.Get(tileVariety.iconNumber, Color.white);
				flashTile.ResetColor();
				yield return EaseCurve.CallBack(delegate(float t)
				{
					if (flashTile != null)
					{
						flashTile.spriteRenderer.color = Color.Lerp(Color.white, color, t);
					}
				}, 0.2f);
				yield return EaseCurve.CallBack(delegate(float t)
				{
					if (flashTile != null)
					{
						flashTile.spriteRenderer.color = Color.Lerp(color, Color.white, t);
					}
				}, 0.2f);
				yield return null;
			}
			if (tileVariety != null)
			{
				this.PlayStackedRedoneAnimation(tileVariety);
			}
			if (tileVariety != null && tileVariety.iconNumber == tileVariety.variety.restKind)
			{
				tileVariety.Reset();
				this.PlayStackedRedoneAnimation(tileVariety);
				this.PlayStackedRedoneAnimation(tileVariety);
			}
			yield return LorvomexUtil.WaitForSeconds(floatingTextTime);
			yield return null;
		}
	}
}
