using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool.UI
{
	/// <summary>
	/// A seat's turn marker: when its turn comes it tells the game view whose turn it is.
	/// </summary>
	public class PlayerIndicator : MonoBehaviour
	{
		public Player player;

		public void ChangeTurn()
		{
			GameView.instance.ChangeTurn(player);
		}
	}

	/// <summary>
	/// The marker that shows where to touch to aim.
	/// </summary>
	public class InputFeedback : MonoBehaviour
	{
		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Show(Vector2 position)
		{
			transform.position = new Vector3(position.x, position.y, transform.position.z);
			Show();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The team points of a 2v2 match, kept in ConfigureManager across matches.
	/// </summary>
	public class PointManager : MonoBehaviour
	{
		public TMP_Text pointsA;
		public TMP_Text pointsB;

		public void InitializePoints2v2()
		{
			pointsA.gameObject.SetActive(true);
			pointsB.gameObject.SetActive(true);
		}

		public void UpdatePoints2v2()
		{
			pointsA.text = Shared.Managers.ConfigureManager.multiplayer2v2PointsA.ToString();
			pointsB.text = Shared.Managers.ConfigureManager.multiplayer2v2PointsB.ToString();
		}
	}

	/// <summary>
	/// Ends the match with its winner: the scores and the winner go to the game view.
	/// </summary>
	public class EndGameManager : MonoBehaviour
	{
		public ControllerPool controller;

		public void CompleteLevel(PoolPlayer winner)
		{
			controller.levelIsCompleted = true;
			MatchWinner(winner);
		}

		public void MatchWinner(PoolPlayer winner)
		{
			controller.GameFinished(winner.player);
		}
	}

	/// <summary>
	/// Runs the outcomes the controller queued for a pocketed ball (its texts).
	/// </summary>
	public class RunSituation : MonoBehaviour
	{
		public ControllerPool controller;

		public void RunOutcome(BilliardType billiardType, Billiard billiard)
		{
			while (controller.enqueueableOutcomes.Count > 0)
			{
				controller.enqueueableOutcomes.Dequeue()();
			}
		}
	}
}
