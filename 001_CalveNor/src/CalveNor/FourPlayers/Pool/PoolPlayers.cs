using CalveNor.FourPlayers.Pool.UI;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.FourPlayers.Pool
{
	/// <summary>
	/// The colour a player pots: Red owns the red and yellow balls, Blue the blue and green ones.
	/// </summary>
	public enum PlayerState
	{
		Red,
		Blue
	}

	public enum PlayerBadge
	{
		None,
		PlayerLeft,
		PlayerRight
	}

	/// <summary>
	/// Which end of the table a player shoots from.
	/// </summary>
	public enum PlayerPositionType
	{
		Bottom,
		Top
	}

	/// <summary>
	/// A seat at the table: its colour, score and goal, with its score text, score bar, power bar and turn indicator.
	/// Every score change is shown in the text and reported to the game view.
	/// </summary>
	public class PoolPlayer : MonoBehaviour
	{
		public Player player;
		public PlayerState playerState;
		public bool isCurrentPlayer;
		public int scoreGoal;
		public TMP_Text scoreText;
		public Slider UI_Score;
		public Slider UI_PowerBar;
		public PlayerIndicator Indicator;

		private int _currentScore;

		public bool isCPU => this is CpuPlayer;

		public int currentScore
		{
			get { return _currentScore; }
			set
			{
				_currentScore = value;
				scoreText.text = $"Score: {_currentScore}/{scoreGoal}";
				GetComponentInParent<ControllerPool>().UpdatePlayerScore(player, (long)_currentScore, false);
			}
		}
	}

	/// <summary>
	/// A seat the computer plays; difficultyPercentage is the share of its aiming error.
	/// </summary>
	public class CpuPlayer : PoolPlayer
	{
		public int currentExperience;
		public float difficultyPercentage;

		/// <summary>
		/// At difficulty two (Hard) the computer aims without error.
		/// </summary>
		public void CheckCpuForDifficultyTwo()
		{
			if (GetComponentInParent<ControllerPool>().difficultySetting == Difficulty.Hard)
			{
				difficultyPercentage = 0f;
			}
		}
	}
}
