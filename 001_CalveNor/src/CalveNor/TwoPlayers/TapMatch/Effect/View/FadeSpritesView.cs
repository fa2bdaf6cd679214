using CalveNor.Shared.Views;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Effect.View
{
	/// <summary>
	/// Leaves a sprite of the given colour where a tile went out of sight, fading away.
	/// </summary>
	internal class FadeSpritesView : SingletonBaseView<FadeSpritesView>
	{
		internal static FadeSpritesView Instance
		{
			get
			{
				return instance;
			}
		}

		[SerializeField]
		private SpriteRenderer fadeSpritePrefab;

		[SerializeField]
		private float fadeDuration;

		internal void InstantiateFadeSprite(Vector3 position, Color color)
		{
			SpriteRenderer fadeSprite = Instantiate(this.fadeSpritePrefab, position, Quaternion.identity, this.transform);
			fadeSprite.color = color;
			Destroy(fadeSprite.gameObject, this.fadeDuration);
		}
	}
}
