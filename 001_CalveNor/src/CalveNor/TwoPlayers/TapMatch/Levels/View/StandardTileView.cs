using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
	/// <summary>
	/// A tile with its icon; a tap on it asks the level to take the tile.
	/// </summary>
	internal class StandardTileView : TileView
	{
		[SerializeField]
		internal SpriteRenderer iconNumberRenderer;

		// A tile that can't be taken is shown dimmed.
		protected override void PerformUpdate()
		{
			this.iconNumberRenderer.color = this.tile.isAccessible || this.tile.removed ? Color.white : Color.gray;
		}

		private void OnMouseUpAsButton()
		{
			this.levelView.TileTapped(this);
		}
	}
}
