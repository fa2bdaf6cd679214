using System;
using System.Linq;
using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Controllers
{
	// The other half of BackPowerController: its sound, flash colours and the tile views' animations.
	internal partial class BackPowerController : SingletonBaseView<BackPowerController>
	{
		internal static event Action<Tile> OnStackRemoved;

		[SerializeField]
		private AudioClip backAudioClip;

		[SerializeField]
		private float backVolume;

		// The colour a tile back from a triple flashes, by its icon.
		[SerializeField]
		private QuaroZo.SerializableDictionary.SerializableDictionary<int, Color> flashColorMap;

		// Undoes the last step taken.
		private void StartBackAnimation()
		{
			this.StartCoroutine(this.PerformBackAnimateCo(Level.Instance.stack.entries.Last()));
		}

		private void TriggerStackRemoved(Tile tile)
		{
			OnStackRemoved?.Invoke(tile);
		}

		private void PlaySolvedAnimation(Tile_Variety tile, bool reverse)
		{
			this.PlayAnimation(tile, reverse ? "SolvedReverse" : "Solved");
		}

		private void PlayStackedRedoneAnimation(Tile_Variety tile)
		{
			this.PlayAnimation(tile, "StackedRedone");
		}

		private void PlayAnimation(Tile tile, string stateName)
		{
			if (tile.transform != null)
			{
				tile.transform.GetComponent<Animator>().Play(stateName);
			}
		}
	}
}
