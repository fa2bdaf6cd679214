using System.Collections.Generic;
using CalveNor.Shared.Controllers.Sounds;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	// The other half of CompletePowerController: how tiles are solved by the power, with their sound and particle.
	internal partial class CompletePowerController : SingletonBaseView<CompletePowerController>
	{
		// Icons solved last come first here.
		[SerializeField]
		private List<int> levelCompleteIconNumbers = new List<int>();

		// Removed tiles from which the power waits for the board's animations before going on.
		[SerializeField]
		private int minTilesToContinue;

		// The player has rated the app already.
		[SerializeField]
		private bool ratedExperienced;

		[SerializeField]
		private AudioClip cpAudioClip;

		[SerializeField]
		private float cpVolume;

		[SerializeField]
		private ParticleSystem taptapParticle;

		private void TriggerSolve(Tile tile, bool byPower)
		{
			if (!tile.removed)
			{
				tile.removed = true;
			}
			tile.solved = true;
		}

		private void PlayTilesSolvedSound(Tile_Variety tile)
		{
			if (SoundController.Instance != null)
			{
				SoundController.Instance.SpawnShotOneBasicSoundEffect(this.cpAudioClip, this.cpVolume);
			}
		}

		private void PlayTaptapParticle(Tile_Variety tile)
		{
			if (tile.transform != null)
			{
				this.taptapParticle.transform.position = tile.transform.position;
				this.taptapParticle.Play();
			}
		}

		// The lock lets go of its tiles and is solved.
		private void OpenLock(Tile_Lock lockTile)
		{
			foreach (Tile tile in lockTile.level.allTiles)
			{
				if (tile is Tile_Variety held && held.parent == lockTile)
				{
					held.parent = null;
				}
			}
			this.TriggerSolve(lockTile, true);
		}

		private void StartContinue()
		{
			this.StartCoroutine(this.ContinueCo());
		}
	}
}
