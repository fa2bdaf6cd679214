/*
 * Plays the reshuffle effect while the current level controller's input is blocked. In a tutorial
 * it waits for each child of the effect container to be delayed in turn, plus one effect's
 * duration. Otherwise it emits a particle count in proportion to all tiles and waits a fixed time.
 * Then it plays the reshuffle particle and waits for its duration before unblocking input.
 */
using System.Collections;
using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Controllers.Sounds;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	internal partial class ReshufflePowerController : SingletonBaseView<ReshufflePowerController>
	{
		internal void PerformReshuffle()
		{
			LorvomexUtil.CatchErrorWrapper(this.StartReshuffle);
		}

		private IEnumerator ReshuffleCo()
		{
			if (SoundController.Instance != null)
			{
				SoundController.Instance.SpawnShotOneBasicSoundEffect(this.reshuffleAudioClip, this.reshuffleVolume);
			}
			LevelController levelController = Stage.Instance.currentLevelController;
			if (levelController != null)
			{
				levelController.BlockInput(true);
			}
			if (Stage.Instance.currentLevelController.gameType == GameType.TUTORIAL)
			{
				int childCount = this.reshuffleEffectContainer.childCount;
				yield return LorvomexUtil.WaitForSeconds(childCount * this.tileEffectDelay + this.tileEffectDuration);
			}
			else
			{
				// The count is truncated: a factor of 0.5 with 41 tiles emits 20 particles.
				this.effectEmitter.Emit((int)(this.tileEffectListFactor * Level.Instance.allTiles.Count));
				yield return LorvomexUtil.WaitForSeconds(this.effectWaitDuration);
			}
			this.reshuffleParticle.Play();
			yield return LorvomexUtil.WaitForSeconds(this.reshuffleParticle.main.duration);
			LevelController levelController2 = Stage.Instance.currentLevelController;
			if (levelController2 != null)
			{
				levelController2.BlockInput(false);
			}
			yield break;
		}
	}
}
