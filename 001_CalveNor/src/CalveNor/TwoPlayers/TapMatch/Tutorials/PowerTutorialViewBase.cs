/*
 * Runs a power tutorial once per instance. It picks a random tile from the first type group that
 * has at least three active, usable tiles, then enlarges and shifts that tile. Step 1 is labelled
 * with the tile's short type and a target count. After a tap, step 2 points at the power button
 * whose name matches that type, and pressing the button fades step 2 out. Subclasses can read
 * shortType and levelAllTilesCount once Activate has passed the tile selection.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Game.Model;

namespace CalveNor.TwoPlayers.TapMatch.Tutorials
{
	internal abstract class PowerTutorialViewBase : EnterLevelTutorialView
	{
		private bool started;

		private protected int levelAllTilesCount { get; private set; }

		private protected string shortType { get; private set; }

		internal override void Activate()
		{
			// started is set before any work, so later calls return even if no tile qualified.
			if (started)
			{
				return;
			}

			started = true;
			
			var level = LevelController.Instance.Level;
			Tile tile = default;
			// Picks a tile type with at least three active, usable tiles, or stops if there is none.
			while (tile == null)
			{
				var stack = level.TilesMatrix
					.OfType<Tile>()
					.Where(t => t.IsActive && t.IsTileUsable())
					.GroupBy(t => t.GetType())
					.Select(g => g.OrderBy(t => t.Position.m_X).ToList())
					.FirstOrDefault(g => g.Count > 2);
				if (stack == null)
				{
					return;
				}
				if (stack != null)
				{
					// Unity's int Range excludes its maximum, so the skip runs from 0 to Count-3
					// and at least three tiles stay after it. For example, Count 5 gives a skip of
					// 0, 1 or 2.
					var skipTileCount = UnityEngine.Random.Range(0, stack.Count - 2);
					tile = stack.Skip(skipTileCount).FirstOrDefault();
				}
			}
			// Triples the tile's current scale rather than setting an absolute size.
			tile.transform.localScale *= 3;

			// This is half the visible height, multiplied by the aspect ratio when the view is
			// wider than it is tall.
			var xMove = Camera.main.orthographicSize;
			if (Camera.main.aspect > 1)
			{
				xMove *= Camera.main.aspect;
			}
			// At X 0 the offset is (-xMove, 0). An odd X also moves the tile down by 1.
			var offset = new Vector3((-1 - (tile.Position.m_X / 2)) * xMove,
				(tile.Position.m_X % 2 != 0 ? -1 : 0));
			tile.transform.position += offset;

			shortType = TileFactory.GetShortType(tile);

			levelAllTilesCount = level.TilesFullCount;

			var stepNumber = 1;
			var tutorialStepView = ActivateStep(stepNumber);
			tutorialStepView.gameObject.transform
				.Find("Message5").GetComponent<TMPro.TMP_Text>().text =
				TextUtils.ParseText($"Match <b>3</b> {shortType} tiles of {1 + (levelAllTilesCount / 6)}");

			StartCoroutine(FadeInStepCo(stepNumber));

			// Both coroutines start together, so the tap wait runs alongside the step 1 fade-in.
			StartCoroutine(WaitForStackedTileCo());
		}

		IEnumerator WaitForStackedTileCo()
		{
			yield return TapToContinueCo();
			
			// The button is matched by a name containing both the short type and "Power". If none
			// matches, the result is null and the next line throws.
			var buttonPressedInterceptor = PlayersInterfaceController.Instance.PlayerPowers
				.GetComponentsInChildren<ButtonClickInterceptor>()
				.FirstOrDefault(interceptor =>
					interceptor.name.Contains(shortType) && interceptor.name.Contains("Power"));
			buttonPressedInterceptor.raycastTarget = true;
			buttonPressedInterceptor.OnClicked.AddListener(() =>
				PowerPressed(buttonPressedInterceptor));

			var stepNumber = 2;
			
			var halfScreenHeight = Camera.main.orthographicSize;
			// The pointer target sits one full screen height (twice orthographicSize) above the
			// button.
			PointTo(stepNumber, buttonPressedInterceptor.transform.position +
				new Vector3(0, halfScreenHeight * 2, 0));

			SetPointerAnimation(stepNumber, POINTER_DRAG_UP);

			yield return FadeInStepCo(stepNumber);

			// The power count and the player powers are set only after step 2 has finished fading
			// in.
			buttonPressedInterceptor.PowerCount = 1;
			
			PlayersInterfaceController.Instance.ActivatePlayerPowers(1);
		}

		void PowerPressed(ButtonClickInterceptor buttonPressedInterceptor)
		{
			StartCoroutine(PowerPressedCo(buttonPressedInterceptor));
		}

		IEnumerator PowerPressedCo(ButtonClickInterceptor buttonPressedInterceptor)
		{
			buttonPressedInterceptor.raycastTarget = false;
			
			var stepNumber = 2;
			
			yield return FadeOutStepCo(stepNumber);
		}
	}
}
