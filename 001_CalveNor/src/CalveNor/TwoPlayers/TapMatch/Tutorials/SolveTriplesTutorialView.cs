/*
 * After the base play and a 1.5 s pause, takes the first three active, usable tiles in matrix
 * order and shows step 1 until a tap. It then shrinks every other non-hole tile to quarter scale
 * and points step 2 at the tutorial tile with the smallest X.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal class SolveTriplesTutorialView : EnterLevelTutorialView
	{
		private protected override IEnumerator OnPlayCo()
		{
			yield return base.OnPlayCo();
			
			yield return new WaitForSeconds(1.5f);

			var level = LevelController.Instance.Level;
			// Ordered by X, so index 0 is the leftmost of the chosen tiles.
			var tiles = GetTutorialTiles(level)
				.OrderBy(t => t.Position.m_X)
				.ToList();
			
			SetPointerAnimation(2, POINTER_DRAG_DOWN);

			yield return FadeInStepCo(1);
			yield return TapToContinueCo();

			var tilesPositionsList = new List<Vector3>();
			
			foreach (var tile in tiles)
			{
				// Screen positions are captured before the other tiles are shrunk.
				var worldToScreenPoint = PlayersInterfaceController.Instance
					.WorldToScreenPoint(tile.transform.position);
				
				tilesPositionsList.Add(worldToScreenPoint);
			}
			
			var otherTilesScale = 0.25f;
			foreach (var otherTile in level.TilesMatrix.OfType<Tile>())
			{
				// Only tiles larger than 0.25 are shrunk, so tiles that are already small keep
				// their size; z is set to 1.
				if (!tiles.Contains(otherTile) &&
					!otherTile.IsHole() &&
					otherTile.transform.localScale.x > otherTilesScale)
				{
					otherTile.transform.localScale =
						new Vector3(otherTilesScale, otherTilesScale, 1);
				}
			}
			
			// This throws if no tile qualified, because the list is then empty.
			PointTo(2, tilesPositionsList[0]);

			yield return FadeInStepCo(2);
		}

		private System.Collections.Generic.IEnumerable<Tile>
			GetTutorialTiles(Level level)
		{
			return level.TilesMatrix.OfType<Tile>()
				.Where(t => t.IsActive && t.IsTileUsable())
				.Take(3);
		}
	}
}
