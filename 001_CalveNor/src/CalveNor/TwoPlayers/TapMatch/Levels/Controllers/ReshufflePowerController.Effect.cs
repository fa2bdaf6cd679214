using CalveNor.Puzzler.Utilities;
using CalveNor.Shared.Views;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	// The other half of ReshufflePowerController: the effect's sound, particles and timings.
	internal partial class ReshufflePowerController : SingletonBaseView<ReshufflePowerController>
	{
		[SerializeField]
		private AudioClip reshuffleAudioClip;

		[SerializeField]
		private float reshuffleVolume;

		// In a tutorial level the effect is its children's, one after another.
		[SerializeField]
		private Transform reshuffleEffectContainer;

		[SerializeField]
		private float tileEffectDelay;

		[SerializeField]
		private float tileEffectDuration;

		[SerializeField]
		private ParticleSystem effectEmitter;

		// Particles per tile.
		[SerializeField]
		private float tileEffectListFactor;

		[SerializeField]
		private float effectWaitDuration;

		[SerializeField]
		private ParticleSystem reshuffleParticle;

		private void StartReshuffle()
		{
			this.StartCoroutine(this.ReshuffleCo());
		}
	}
}
