using System;
using System.Collections.Generic;
using CalveNor.FourPlayers.Pool.UI;
using CalveNor.Shared.Managers;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool
{
	/// <summary>
	/// The table's seats, pockets, texts and managers, and the shot helpers the round uses. The seats are the two friends'
	/// or, against the computer, the player's and the computer's.
	/// </summary>
	public partial class ControllerPool
	{
		[Header("Table")]
		public List<PoolPlayer> friendPlayers;
		public List<PoolPlayer> cpuPlayers;
		public bool is2v2Multiplayer;
		public Camera mainCamera;
		public bool hasEnded;
		public bool levelIsCompleted;
		public List<BilliardPocket> pockets;
		public BilliardPocket currentPocket;
		public TMP_Text pocketOutcome;
		public TMP_Text pocketResultText;
		public InputFeedback currentInputFeedback;
		public RunSituation runSituation;
		public Billiard billiardPrevisualization;
		public PointManager pointManager;
		public EndGameManager endGameManager;
		public AdvancedNotificationsManager advancedNotificationsManager;
		public List<PlayerPositionType> playerPositionTypeList;

		/// <summary>
		/// How far the aim line reaches, as a fraction of the shot's power.
		/// </summary>
		public float normalizedValue = 1f;

		public Queue<Action> enqueueableOutcomes = new Queue<Action>();
		public BilliardStateMachine fsm = new BilliardStateMachine();

		public List<PoolPlayer> playersList => isVsComputer ? cpuPlayers : friendPlayers;

		public int playerCount => playersList.Count;

		public int cpuCount => playersList.FindAll((PoolPlayer p) => p.isCPU).Count;

		public static Color BadgeColor(PlayerBadge badge)
		{
			switch (badge)
			{
			case PlayerBadge.PlayerLeft:
				return Player.Red.GetColor();
			case PlayerBadge.PlayerRight:
				return Player.Blue.GetColor();
			}
			return Color.white;
		}

		public int NextIndex(int count, int index)
		{
			return (index + 1) % count;
		}

		/// <summary>
		/// Turns the computer's aim by up to percentage of 90 degrees, less as the difficulty rises (none at Hard).
		/// </summary>
		public Vector2 ApplyCpuDifficulty(float percentage, Vector2 direction)
		{
			float error = percentage * UnityEngine.Random.Range(-90f, 90f) * (1f - (float)difficultySetting / 2f);
			return Quaternion.Euler(0f, 0f, error) * direction;
		}

		/// <summary>
		/// Follows the shot from origin along direction to the first ball it meets (the cue ball itself left out): the
		/// ghost ball stands where the cue ball touches it, and targetPosition is where that ball is sent.
		/// </summary>
		public TrajectoryInfo TrajectoryPreview(Vector2 direction, Vector2 origin, Billiard target, Billiard white, bool ignoreWhite)
		{
			TrajectoryInfo info = new TrajectoryInfo { PositionPrevisualizationBilliard = origin + direction };
			foreach (RaycastHit2D hit in Physics2D.RaycastAll(origin, direction, direction.magnitude, layerMaskTraiettoria))
			{
				Billiard billiard = hit.collider.GetComponent<Billiard>();
				if (billiard == null || (ignoreWhite && billiard.billiardType == BilliardType.White) || (target != null && billiard != target))
				{
					continue;
				}
				info.PositionPrevisualizationBilliard = hit.point - direction.normalized * BilliardGameController.billiardDiameter * 0.5f;
				info.targetPosition = (Vector2)billiard.transform.position - (Vector2)info.PositionPrevisualizationBilliard;
				break;
			}
			return info;
		}
	}
}
