using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
	/// <summary>
	/// The table's rules that need no scene: whose turn follows, who leads, where to shoot.
	/// </summary>
	public static class BilliardGameController
	{
		/// <summary>
		/// A ball's width: the cue ball meets a target one width short of its centre.
		/// </summary>
		public const float billiardDiameter = 0.5f;

		/// <summary>
		/// The player who shoots next after a shot that scored nothing: the other colour's seat.
		/// </summary>
		public static int CalculateNextTurn(int score, int otherScore, PlayerState state, PlayerState otherState)
		{
			return (int)otherState;
		}

		/// <summary>
		/// The seat with the higher score; a tie goes to the player who shot.
		/// </summary>
		public static int CalculateWinner(int score, int otherScore, PlayerState state, PlayerState otherState)
		{
			return (int)(score >= otherScore ? state : otherState);
		}

		/// <summary>
		/// The cue ball's direction to send the target away from the aim point: towards the spot one ball short of the
		/// target on the far side from the aim. With the cue ball as target this is a pull back: the shot goes away from
		/// the finger.
		/// </summary>
		public static Vector2 CalculateInputDirection(Vector2 target, Vector2 aim, Vector2 white)
		{
			Vector2 contact = target - (aim - target).normalized * billiardDiameter;
			return (contact - white).normalized;
		}

		/// <summary>
		/// The state of waiting for a human's shot.
		/// </summary>
		public class InputEvent
		{
		}
	}

	/// <summary>
	/// Where a previewed shot sends the cue ball (the ghost ball) and the ball it meets.
	/// </summary>
	public struct TrajectoryInfo
	{
		public Vector3 PositionPrevisualizationBilliard;
		public Vector3 targetPosition;
	}

	/// <summary>
	/// The controller's state machine: the state the round is in.
	/// </summary>
	public class BilliardStateMachine
	{
		public object currentState;

		public void ChangeState(object state)
		{
			currentState = state;
		}
	}
}
