/*
 * Runs turn-based pool for two, three or four seats, human or CPU. A turn starts in
 * PlayerMoveStarted, which hands input to the state machine for OnKeep, OnDrag and OnRelease, or
 * in CpuMoveStarted, which picks a direction itself. Both end in ShootBilliardWhite, which pushes
 * the cue ball and arms the settle check shortly after. While balls roll, pockets call
 * BilliardInPocket to score, penalise and re-place balls, and the cue ball's first contact sets
 * hitWrongBilliardFirst. FixedUpdate waits until every ball rests and no pocketed ball is
 * tweening, then applies any cue-ball penalty and passes the turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.FourPlayers.Pool;
using CalveNor.FourPlayers.Pool.UI;
using CalveNor.Shared;
using CalveNor.Shared.Managers;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.Views;
using NaughtyAttributes;
using UnityEngine;

namespace CalveNor.FourPlayers.Pool;

public partial class ControllerPool : LevelController
{
	/// <summary>
	/// Indexes playersList after a cast to int; every turn change writes it.
	/// </summary>
	[ReadOnly]
	public Player currentPlayerTurn;

	[Header("Layouts")]
	public BilliardLayout layoutFor2Players;

	public BilliardLayout layoutFor3Players;

	public BilliardLayout layoutFor4Players;

	[Header("References")]
	public Transform containerPalline;

	public Transform containerTavollo;

	public ShadowBehaviour tableShadow;

	/// <summary>
	/// Spot the cue ball is put back on after it is potted.
	/// </summary>
	public Transform triggerPallaBianca;

	public Camera telecamera;

	public LineRenderer inputLine;

	public LineRenderer trajectoryLine;

	public AudioClip suonoPallaInBuca;

	public LayerMask layerMaskTraiettoria;

	/// <summary>
	/// sogliaFermo is the speed at or below which FixedUpdate counts a ball as stopped and snaps it
	/// to rest.
	/// </summary>
	[Header("Configuration")]
	public float sogliaFermo = 0.01f;

	public float potenzaLancio = 200f;

	/// <summary>
	/// Shot force tops out below this value: a sixth is taken off when the seat's UI_Score value is
	/// 1, and a quarter otherwise. So 1500 gives 1250 or 1125 at a full power bar.
	/// </summary>
	public float potenzaMassima = 1500f;

	public float velocitaMassimaPerEntrareInBuca = 2000f;

	/// <summary>
	/// Initialize copies the matching value into each seat's scoreGoal. BilliardInPocket raises the
	/// matching field by 2 when the red and blue pot counters reach seven together.
	/// </summary>
	public int scoreToCompleteFor2Players = 5;

	public int scoreToCompleteFor3Players = 4;

	public int scoreToCompleteFor4Players = 3;

	/// <summary>
	/// Set from the cue ball's first contact of the shot; OnKeep skips its penalty while it is
	/// true.
	/// </summary>
	private bool hitWrongBilliardFirst;

	/// <summary>
	/// Once a wrong-colour ball or the cue ball drops, these stay set for the rest of the shot;
	/// only the two move-start methods clear them.
	/// </summary>
	private bool scoredWrongBilliard;

	private bool scoredBilliardWhite;

	private bool playerMoveCompleted;

	/// <summary>
	/// Gates FixedUpdate's settle check: StartCheckPlayOver and each pot arm it, and FixedUpdate or
	/// StopBilliards clears it.
	/// </summary>
	private bool checkPlayOver;

	private bool isDragging;

	/// <summary>
	/// Lets the touch handlers aim and shoot; Initialize, OnKeep and OnPlayerStartSelected set it.
	/// </summary>
	private bool isInputReady;

	private bool playing2v2;

	private int numberOfPlayers;

	/// <summary>
	/// Counts passed turns; while it is zero, FixedUpdate compares against the next seat rather
	/// than the seat three ahead.
	/// </summary>
	private int numberOfMoves;

	/// <summary>
	/// Only the red and blue counters feed the seven-pot check in BilliardInPocket.
	/// </summary>
	private int redBilliardsScored;

	private int blueBilliardsScored;

	private int greenBilliardsScored;

	private int yellowBilliardsScored;

	/// <summary>
	/// Set when a pot earns points; it chooses which of FixedUpdate's turn-passing branches runs.
	/// </summary>
	private bool doneSomething;

	public List<Billiard> billiards { get; set; }

	/// <summary>
	/// Each read rescans billiards, so these lists and the white and black lookups are rebuilt on
	/// every access.
	/// </summary>
	private List<Billiard> billiardsRed => billiards.FindAll((Billiard x) => x.billiardType == BilliardType.Red);

	private List<Billiard> billiardsBlue => billiards.FindAll((Billiard x) => x.billiardType == BilliardType.Blue);

	private Billiard billiardWhite => billiards.Find((Billiard x) => x.billiardType == BilliardType.White);

	private Billiard billiardBlack => billiards.Find((Billiard x) => x.billiardType == BilliardType.Black);

	/// <summary>
	/// Looks up the component on every read rather than caching it.
	/// </summary>
	private BilliardWhite billiardWhiteControl => billiardWhite.GetComponent<BilliardWhite>();

	/// <summary>
	/// True when the current seat holds a CpuPlayer; with no CPUs it returns false without indexing
	/// playersList.
	/// </summary>
	private bool cpuIsPlaying
	{
		get
		{
			if (cpuCount == 0)
			{
				return false;
			}
			return playersList[(int)currentPlayerTurn] is CpuPlayer;
		}
	}

	private bool playerModeFor2 => playerCount == 2;

	private bool playerModeFor3 => playerCount == 3;

	private bool playerModeFor4 => playerCount == 4;

	public override bool GameHasDoneSomething()
	{
		return doneSomething;
	}

	/// <summary>
	/// Every ball lookup below reads the list that ConfigureBilliards builds here.
	/// </summary>
	public override void Start()
	{
		base.Start();
		telecamera = mainCamera;
		playing2v2 = is2v2Multiplayer;
		numberOfPlayers = playerCount;
		ConfigureBilliards();
	}

	public override void Initialize()
	{
		base.Initialize();
		billiardWhiteControl.OnFirstBilliardHit += OnFirstBilliardHit;
		// Four-seat games start with input off until OnKeep or OnPlayerStartSelected turns it on.
		if (playerModeFor2 || playerModeFor3)
		{
			isInputReady = true;
		}
		foreach (PoolPlayer seat in playersList)
		{
			// With the defaults, two seats need 5, three need 4, and any other count needs 3.
			seat.scoreGoal = playerModeFor2 ? scoreToCompleteFor2Players : (playerModeFor3 ? scoreToCompleteFor3Players : scoreToCompleteFor4Players);
			seat.currentScore = 0;
		}
		// A 2v2 match resets the shared team points in ConfigureManager before the point UI is
		// built.
		if (playing2v2)
		{
			ConfigureManager.multiplayer2v2HasStarted = true;
			ConfigureManager.multiplayer2v2PointsA = 0;
			ConfigureManager.multiplayer2v2PointsB = 0;
			pointManager.InitializePoints2v2();
			pointManager.UpdatePoints2v2();
		}
	}

	private void FixedUpdate()
	{
		if (!checkPlayOver)
		{
			return;
		}
		// Once the match has ended, the check is disarmed and the shot is never resolved.
		if (hasEnded || levelIsCompleted)
		{
			checkPlayOver = false;
			return;
		}
		// Balls at or under sogliaFermo have their motion zeroed, so slow drift cannot hold the
		// turn open.
		int stoppedCount = 0;
		foreach (Billiard billiard in billiards)
		{
			Rigidbody2D body = billiard.GetComponent<Rigidbody2D>();
			if (!(body == null) && body.linearVelocity.magnitude <= sogliaFermo)
			{
				body.linearVelocity = Vector2.zero;
				body.angularVelocity = 0f;
				stoppedCount++;
			}
		}
		// The turn resolves only when every listed ball has settled and no pocketed ball is still
		// tweening; otherwise the else branch runs this frame.
		if (stoppedCount == billiards.Count && !IsBilliardTweening())
		{
			checkPlayOver = false;
			ChangeTurn();
			int nextTurn;
			// Without a scoring pot this turn, BilliardGameController compares the current seat
			// with an opponent to choose the next seat.
			if (!doneSomething)
			{
				// The seat three ahead is used after the first move when CPUs play with three or
				// four seats. With four seats, seat 0 is set against seat 3; with three, (1 + 3) %
				// 3 gives seat 1 again.
				bool opponentThreeAhead = numberOfMoves != 0 && cpuCount > 0 && (playerModeFor3 || playerModeFor4);
				var player = playersList[(int)currentPlayerTurn];
				// Three slots ahead goes round the table as the next slot does.
				var opponent = playersList[opponentThreeAhead ? (int)(currentPlayerTurn + 3) % numberOfPlayers : NextIndex(numberOfPlayers, (int)currentPlayerTurn)];
				if (!opponentThreeAhead)
				{
					player.isCurrentPlayer = false;
				}
				nextTurn = BilliardGameController.CalculateNextTurn(player.currentScore, opponent.currentScore, player.playerState, opponent.playerState);
				currentPlayerTurn = (Player)nextTurn;
				if (numberOfMoves != 0 && opponentThreeAhead)
				{
					opponent.isCurrentPlayer = false;
				}
				int winnerIndex = BilliardGameController.CalculateWinner(player.currentScore, opponent.currentScore, player.playerState, opponent.playerState);
				// When the match has ended, the stored CPU experience is the highest among every
				// seat but the winner, each cast to CpuPlayer, before the winner is announced.
				if (hasEnded)
				{
					var winnerPlayer = playersList[winnerIndex];
					ConfigureManager.cpuExperience = (from cpuPlayer in playersList
						where cpuPlayer != playersList[winnerIndex]
						select ((CpuPlayer)cpuPlayer).currentExperience).Max();
					endGameManager.MatchWinner(winnerPlayer);
					return;
				}
				// Otherwise the chosen seat is marked current and a CPU or human move begins.
				playersList[nextTurn].isCurrentPlayer = true;
				if (playersList[nextTurn] is CpuPlayer)
				{
					CpuMoveStarted();
				}
				else
				{
					PlayerMoveStarted();
				}
			}
			else
			{
				// After a scoring turn, play moves to NextIndex's seat, the cue ball returns to
				// scale 1, and the pot message is cleared.
				playersList[(int)currentPlayerTurn].isCurrentPlayer = false;
				if (billiardWhite)
				{
					billiardWhite.SetScale(1f);
				}
				nextTurn = NextIndex(numberOfPlayers, (int)currentPlayerTurn);
				currentPlayerTurn = (Player)nextTurn;
				if ((playerModeFor3 || playerModeFor4) && cpuCount > 0)
				{
					// With CPUs and three or four seats, the seat three ahead of the new one is
					// also unmarked; with four seats that is the seat before it.
					playersList[(int)(currentPlayerTurn + 3) % numberOfPlayers].isCurrentPlayer = false;
				}
				pocketOutcome.text = "";
				playersList[nextTurn].isCurrentPlayer = true;
				if (playersList[nextTurn].Indicator)
				{
					playersList[nextTurn].Indicator.ChangeTurn();
				}
				if (playersList[nextTurn] is CpuPlayer)
				{
					CpuMoveStarted();
				}
				else
				{
					PlayerMoveStarted();
				}
			}
			numberOfMoves++;
		}
		else
		{
			// While balls still move, a ball parented under a pocket whose controller's turn
			// differs from this one is moved back under containerPalline.
			foreach (Billiard billiard in billiards)
			{
				if (billiard.transform.parent && billiard.transform.parent.TryGetComponent(out BilliardPocket pocket) && pocket.controllerPool.currentPlayerTurn != currentPlayerTurn)
				{
					billiard.transform.parent = containerPalline;
				}
			}
		}
	}

	/// <summary>
	/// Takes the direct children of containerPalline in hierarchy order, once, from Start.
	/// </summary>
	private void ConfigureBilliards()
	{
		billiards = new List<Billiard>();
		foreach (Transform child in containerPalline)
		{
			billiards.Add(child.GetComponent<Billiard>());
		}
	}

	/// <summary>
	/// Runs once the table settles. A potted cue ball is penalised and put back only if no
	/// wrong-colour ball also dropped; every other case just marks the move complete.
	/// </summary>
	private void ChangeTurn()
	{
		if (!scoredWrongBilliard && scoredBilliardWhite)
		{
			BilliardWhiteInPocket();
		}
		else
		{
			playerMoveCompleted = true;
		}
	}

	private void BilliardWhiteInPocket()
	{
		var player = playersList[(int)currentPlayerTurn];
		// Penalty is 1 in two-seat play on a CPU turn, 2 for a human turn with two or three seats,
		// and 1 otherwise. The floor is zero, so a human on 1 in three-seat play drops to -1 and
		// then 0.
		if (playerModeFor2 && cpuIsPlaying)
		{
			player.currentScore--;
		}
		else if ((playerModeFor2 || playerModeFor3) && !cpuIsPlaying)
		{
			player.currentScore -= 2;
		}
		else
		{
			player.currentScore--;
		}
		if (player.currentScore < 0)
		{
			player.currentScore = 0;
		}
		player.scoreText.text = $"Score: {player.currentScore}/{player.scoreGoal}";
		ResetBilliardWhite();
	}

	/// <summary>
	/// Reactivates the cue ball that the pocket hid, on its spot at half scale and at rest, and
	/// shows the input marker there.
	/// </summary>
	private void ResetBilliardWhite()
	{
		Vector2 position = triggerPallaBianca.position;
		billiardWhite.SetPosition(position);
		billiardWhite.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		billiardWhite.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
		billiardWhite.GetComponent<Rigidbody2D>().angularVelocity = 0f;
		billiardWhite.gameObject.SetActive(true);
		currentInputFeedback?.Show(position);
	}

	private void BilliardBlackInPocket()
	{
		var player = playersList[(int)currentPlayerTurn];
		// On a two-seat CPU turn the shooter loses. On a human turn with two or three seats, the
		// shooter wins only with a score at or over the goal, and loses otherwise. Any other case,
		// such as four seats, is an immediate win.
		if (!playerModeFor2 || !cpuIsPlaying)
		{
			if ((playerModeFor2 || playerModeFor3) && !cpuIsPlaying)
			{
				if (player.currentScore >= player.scoreGoal)
				{
					hasEnded = true;
					endGameManager.CompleteLevel(player);
				}
				else
				{
					BilliardBlackLostGame();
				}
			}
			else
			{
				hasEnded = true;
				endGameManager.CompleteLevel(player);
			}
		}
		else
		{
			BilliardBlackLostGame();
		}
	}

	private void BilliardBlackLostGame()
	{
		// The win goes to the next player round the table.
		var player = playersList[NextIndex(numberOfPlayers, (int)currentPlayerTurn)];
		// hasEnded is set before CompleteLevel, so later pots are ignored and FixedUpdate stops
		// its checks.
		hasEnded = true;
		endGameManager.CompleteLevel(player);
	}

	/// <summary>
	/// Halts every ball and disarms the settle check, so no turn change follows.
	/// </summary>
	private void StopBilliards()
	{
		checkPlayOver = false;
		foreach (Billiard billiard in billiards)
		{
			billiard.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
			billiard.GetComponent<Rigidbody2D>().angularVelocity = 0f;
		}
	}

	private bool IsBilliardTweening()
	{
		foreach (BilliardPocket pocket in pockets)
		{
			// Only balls under a pocket's transform are checked; any live DOTween tween on one
			// holds back the turn change.
			foreach (Billiard child in pocket.GetComponentsInChildren<Billiard>())
			{
				if (DOTween.IsTweening(child.transform, false))
				{
					return true;
				}
			}
		}
		return false;
	}

	private Vector3 FindBilliardTargetForCPU()
	{
		// With three or four seats and a CPU, the CPU aims a red or blue ball at a pocket;
		// otherwise it aims the black.
		if ((playerModeFor3 || playerModeFor4) && cpuCount > 0)
		{
			// side is the seat's position type modulo 2 with four seats, else 0. The pocket nearer
			// the first blue ball wins: side 1 with that ball nearer pockets[1] gives pockets[1].
			int side = (playerModeFor4 ? (int)playerPositionTypeList[(int)currentPlayerTurn] : 0) % 2;
			// Returns 1 for the first pocket given (the side's) or 2 for the other.
			int closerPocket = GetBlueBilliardsCloserToWhiteBilliard(pockets[side].transform.position, pockets[1 - side].transform.position);
			Vector3 pocketPosition = pockets[closerPocket == 1 ? side : 1 - side].transform.position;
			// The target is the first red or blue ball in list order whose simulated shot reports
			// a target x above zero; if none qualifies, the CPU aims the first blue ball.
			Billiard target = billiards.FindAll((Billiard t) => t.billiardType == BilliardType.Blue || t.billiardType == BilliardType.Red).Find((Billiard y) => TrajectoryPreview(BilliardGameController.CalculateInputDirection(y.transform.position, pocketPosition, billiardWhite.transform.position), billiardWhite.transform.position, y, billiardWhite, true).targetPosition.x > 0f);
			if (target != null)
			{
				return BilliardGameController.CalculateInputDirection(target.transform.position, pocketPosition, billiardWhite.transform.position);
			}
			return BilliardGameController.CalculateInputDirection(billiardsBlue[0].transform.position, pocketPosition, billiardWhite.transform.position);
		}
		// In two-seat play the black goes to the pocket opposite the seat's position type, so type
		// 0 aims at pockets[1]; otherwise it goes to pockets[1].
		return BilliardGameController.CalculateInputDirection(billiardBlack.transform.position, pockets[1 - (playerModeFor2 ? (int)playerPositionTypeList[(int)currentPlayerTurn] : 0)].transform.position, billiardWhite.transform.position);
	}

	private int GetBlueBilliardsCloserToWhiteBilliard(Vector3 positionA, Vector3 positionB)
	{
		// Compares only the first blue ball's distance to the two positions; a tie returns 2.
		if (Vector3.Distance(billiardsBlue[0].transform.position, positionA) < Vector3.Distance(billiardsBlue[0].transform.position, positionB))
		{
			return 1;
		}
		return 2;
	}

	private void CpuMoveStarted()
	{
		var player = playersList[(int)currentPlayerTurn];
		CpuPlayer cpuPlayer = (CpuPlayer)player;
		Vector2 direction = FindBilliardTargetForCPU();
		// The shot flags are cleared after the aim is chosen and before the shot, so only this
		// shot's pots count.
		scoredWrongBilliard = false;
		scoredBilliardWhite = false;
		BilliardWhite whiteControl = billiardWhite.GetComponent<BilliardWhite>();
		whiteControl.OnFirstBilliardHit += OnFirstBilliardHit;
		// A two-seat CPU turn fixes difficulty at 0.15. A non-CPU turn on a seat other than 0,
		// with two or three seats, clamps it to between -3 and -2.
		if (!playerModeFor2 || !cpuIsPlaying)
		{
			if ((playerModeFor2 || playerModeFor3) && !cpuIsPlaying && currentPlayerTurn != 0)
			{
				cpuPlayer.difficultyPercentage = Mathf.Clamp(cpuPlayer.difficultyPercentage, -3f, -2f);
			}
		}
		else
		{
			cpuPlayer.difficultyPercentage = 0.15f;
		}
		// Two-seat play applies the stored difficulty; other seat counts pass a fresh random value
		// in [-1, 1].
		direction = ApplyCpuDifficulty(playerModeFor2 ? cpuPlayer.difficultyPercentage : UnityEngine.Random.Range(-1f, 1f), direction);
		ShootBilliardWhite(direction);
	}

	private void PlayerMoveStarted()
	{
		// Clears the shot flags and hands control to the state machine's input state, after which
		// the touch handlers aim and fire.
		playerMoveCompleted = false;
		scoredWrongBilliard = false;
		scoredBilliardWhite = false;
		currentInputFeedback?.Show();
		fsm.ChangeState(new BilliardGameController.InputEvent());
	}

	private void PlayerMoveCompleted()
	{
		playerMoveCompleted = true;
	}

	private void ShootBilliardWhite(Vector2 direction)
	{
		var player = playersList[(int)currentPlayerTurn];
		// Force is the power bar's normalized value scaled to the capped maximum: 1500 with a half
		// bar gives 625 when UI_Score is 1, and 562.5 otherwise.
		float force = ((player.UI_Score.value == 1f) ? Mathf.Lerp(0f, potenzaMassima - potenzaMassima / 6f, player.UI_PowerBar.normalizedValue) : Mathf.Lerp(0f, potenzaMassima - potenzaMassima / 4f, player.UI_PowerBar.normalizedValue));
		Rigidbody2D body = billiardWhite.GetComponent<Rigidbody2D>();
		body.linearVelocity = Vector2.zero;
		body.angularVelocity = 0f;
		// Clears the cue ball's first-hit record so the coming shot reports its own first contact.
		billiardWhiteControl.ResetFirstHit();
		billiardWhite.transform.parent = currentPocket.transform;
		body.AddForce(direction * force);
		Invoke(nameof(StartCheckPlayOver), 0.1f);
	}

	/// <summary>
	/// Arms the settle check once the shot's force has set the cue ball moving, so a shot that pots nothing also
	/// passes the turn.
	/// </summary>
	private void StartCheckPlayOver()
	{
		checkPlayOver = true;
	}

	/// <summary>
	/// Runs on each pot while the shooter is below the goal. Once the cue ball or a wrong-colour
	/// ball has dropped this shot, every later pot costs points with no floor. The cost is 2 on
	/// human turns with two or three seats, 1 on CPU turns with two or three seats, and 1 on any
	/// four-seat turn, and doneSomething is left unchanged.
	/// </summary>
	private void BilliardIncreaseScore(Player player)
	{
		var playerData = playersList[(int)player];
		if (scoredBilliardWhite || scoredWrongBilliard)
		{
			if (playerModeFor2 && cpuIsPlaying)
			{
				playerData.currentScore--;
				return;
			}
			if (playerModeFor2 && !cpuIsPlaying)
			{
				playerData.currentScore -= 2;
				return;
			}
			if (playerModeFor3 && cpuIsPlaying)
			{
				playerData.currentScore--;
				return;
			}
			if (playerModeFor3 && !cpuIsPlaying)
			{
				playerData.currentScore -= 2;
				return;
			}
			if (playerModeFor4)
			{
				playerData.currentScore--;
			}
			return;
		}
		// A clean pot gains 1 on a two-seat CPU turn, 2 on a human turn with two or three seats,
		// and 1 otherwise, and marks the turn as having scored.
		if (playerModeFor2 && cpuIsPlaying)
		{
			playerData.currentScore++;
		}
		else if ((playerModeFor2 || playerModeFor3) && !cpuIsPlaying)
		{
			playerData.currentScore += 2;
		}
		else
		{
			playerData.currentScore++;
		}
		doneSomething = true;
	}

	/// <summary>
	/// A pocket calls this for each ball entering it, passing its own transform. It flags the cue
	/// ball or a wrong colour and moves other balls 3 units forward in z, within 0.75 of a pocket.
	/// It then queues outcome text, adjusts the score and rearms the settle check.
	/// </summary>
	public void BilliardInPocket(Billiard billiard, Transform buca)
	{
		if (hasEnded)
		{
			return;
		}
		var player = playersList[(int)currentPlayerTurn];
		switch (billiard.billiardType)
		{
		// The cue ball goes to its spot but stays inactive as the pocket left it; ChangeTurn's
		// penalty path reactivates it.
		case BilliardType.White:
			scoredBilliardWhite = true;
			billiardWhite.SetPosition(triggerPallaBianca.position);
			SoundManager.PlaySFXFromLibrary(SFXs.BilliardEnter);
			currentInputFeedback?.Hide();
			break;
		case BilliardType.Red:
			// Red and yellow land by pocket 1, except in two-seat play for a seat of position type
			// 0, which uses pocket 0. Blue, green and black use pocket 0 unless it is two-seat
			// play with a nonzero position type.
			billiard.SetPosition(pockets[(!playerModeFor2 || playerPositionTypeList[(int)currentPlayerTurn] != 0) ? 1 : 0].transform.position + Vector3.forward * 3f + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.75f));
			enqueueableOutcomes.Enqueue(() => pocketOutcome.text = "+! Red !+");
			// A red pot is wrong for a human whose state is Blue, and for a CPU whose state is
			// anything but Blue. Yellow follows the same rule, while blue and green use Red in its
			// place.
			if ((player.playerState == PlayerState.Blue && !cpuIsPlaying) || (player.playerState != PlayerState.Blue && cpuIsPlaying))
			{
				scoredWrongBilliard = true;
				SoundManager.PlaySFX(AudioLibrary.Get(SFXs.BilliardWrong));
			}
			else
			{
				SoundManager.PlaySoundOneShotFromLibrary(SFXs.BilliardEnter);
			}
			redBilliardsScored++;
			break;
		case BilliardType.Blue:
			billiard.SetPosition(pockets[(playerModeFor2 && playerPositionTypeList[(int)currentPlayerTurn] != 0) ? 1 : 0].transform.position + Vector3.forward * 3f + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.75f));
			enqueueableOutcomes.Enqueue(() => pocketOutcome.text = "+! Blue !+");
			if ((player.playerState == PlayerState.Red && !cpuIsPlaying) || (player.playerState != PlayerState.Red && cpuIsPlaying))
			{
				scoredWrongBilliard = true;
				SoundManager.PlaySFX(AudioLibrary.Get(SFXs.BilliardWrong));
			}
			else
			{
				SoundManager.PlaySoundOneShotFromLibrary(SFXs.BilliardEnter);
			}
			blueBilliardsScored++;
			break;
		case BilliardType.Green:
			billiard.SetPosition(pockets[(playerModeFor2 && playerPositionTypeList[(int)currentPlayerTurn] != 0) ? 1 : 0].transform.position + Vector3.forward * 3f + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.75f));
			enqueueableOutcomes.Enqueue(() => pocketOutcome.text = "+! Green !+");
			if ((player.playerState == PlayerState.Red && !cpuIsPlaying) || (player.playerState != PlayerState.Red && cpuIsPlaying))
			{
				scoredWrongBilliard = true;
				SoundManager.PlaySFX(AudioLibrary.Get(SFXs.BilliardWrong));
			}
			else
			{
				SoundManager.PlaySoundOneShotFromLibrary(SFXs.BilliardEnter);
			}
			greenBilliardsScored++;
			break;
		case BilliardType.Yellow:
			billiard.SetPosition(pockets[(!playerModeFor2 || playerPositionTypeList[(int)currentPlayerTurn] != 0) ? 1 : 0].transform.position + Vector3.forward * 3f + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.75f));
			enqueueableOutcomes.Enqueue(() => pocketOutcome.text = "+! Yellow !+");
			if ((player.playerState == PlayerState.Blue && !cpuIsPlaying) || (player.playerState != PlayerState.Blue && cpuIsPlaying))
			{
				scoredWrongBilliard = true;
				SoundManager.PlaySFX(AudioLibrary.Get(SFXs.BilliardWrong));
			}
			else
			{
				SoundManager.PlaySoundOneShotFromLibrary(SFXs.BilliardEnter);
			}
			yellowBilliardsScored++;
			break;
		case BilliardType.Black:
			billiard.SetPosition(pockets[(playerModeFor2 && playerPositionTypeList[(int)currentPlayerTurn] != 0) ? 1 : 0].transform.position + Vector3.forward * 3f + (Vector3)(UnityEngine.Random.insideUnitCircle * 0.75f));
			// The black's outcome text names Blue only for a human whose state is Red, and Red
			// otherwise.
			enqueueableOutcomes.Enqueue(() => pocketOutcome.text = "+! " + ((player.playerState == PlayerState.Red && !cpuIsPlaying) ? "Blue" : "Red") + " !+");
			enqueueableOutcomes.Enqueue(() => pocketResultText.text = "ENEMY \nBLACK IN! " + ((player.playerState == PlayerState.Red && !cpuIsPlaying) ? "BLUE" : "RED"));
			SoundManager.PlaySoundOneShotFromLibrary(SFXs.BilliardEnter);
			BilliardBlackInPocket();
			break;
		}
		// The flags set above already count this ball, so a potted cue ball costs rather than
		// earns.
		if (player.currentScore < player.scoreGoal)
		{
			BilliardIncreaseScore(currentPlayerTurn);
		}
		SoundManager.PlaySoundOneShot(suonoPallaInBuca, 20f, 1f);
		if (!player.isCPU && runSituation)
		{
			runSituation.RunOutcome(billiard.billiardType, billiard);
		}
		// Rearms the settle check so the turn resolves after this pot even if the check was off.
		checkPlayOver = true;
		BilliardPocket pocket = buca.GetComponentInParent<BilliardPocket>();
		if (pocket != null)
		{
			Rigidbody2D body = billiard.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				body.linearVelocity = Vector2.zero;
				body.angularVelocity = 0f;
			}
		}
		// Fires only when the counters hit exactly seven together; green and yellow pots are not
		// counted.
		if (redBilliardsScored + blueBilliardsScored == 7)
		{
			switch (numberOfPlayers)
			{
			case 2:
				scoreToCompleteFor2Players += 2;
				break;
			case 3:
				scoreToCompleteFor3Players += 2;
				break;
			case 4:
				scoreToCompleteFor4Players += 2;
				break;
			}
		}
		// Shows the pocket tutorial once to a human, unless the advanced notifications tutorial
		// was already shown; the message is found by its description text.
		if (!player.isCPU && !ConfigureManager.advancedNotificationsTutorialAlreadyShown && !ConfigureManager.pocketTutorialAlreadyShown)
		{
			ConfigureManager.pocketTutorialAlreadyShown = true;
			advancedNotificationsManager.ShowMessage(advancedNotificationsManager.messages.Find((AdvancedNotificationsMessage x) => x.description == "Tornerai giocherai alla roulette."));
		}
	}

	public void OnDrag(Tocco tocco)
	{
		var player = playersList[(int)currentPlayerTurn];
		if (player is CpuPlayer cpuPlayer)
		{
			cpuPlayer.CheckCpuForDifficultyTwo();
		}
		Vector2 direction = Vector2.zero;
		// Both lines are hidden and collapsed onto the cue ball each update. They reappear only
		// while input is ready, some seat is human, and the touch is held and dragging.
		trajectoryLine.gameObject.SetActive(false);
		inputLine.gameObject.SetActive(false);
		float force = ((player.UI_Score.value == 1f) ? Mathf.Lerp(0f, potenzaMassima - potenzaMassima / 6f, player.UI_PowerBar.normalizedValue) : Mathf.Lerp(0f, potenzaMassima - potenzaMassima / 4f, player.UI_PowerBar.normalizedValue));
		trajectoryLine.SetPosition(0, new Vector3(billiardWhite.transform.position.x, billiardWhite.transform.position.y, containerTavollo.position.z - 2f));
		trajectoryLine.SetPosition(1, trajectoryLine.GetPosition(0));
		inputLine.SetPosition(0, billiardWhite.transform.position);
		inputLine.SetPosition(1, inputLine.GetPosition(0));
		if (isInputReady)
		{
			if (cpuCount < numberOfPlayers && tocco.inTocco && isDragging)
			{
				direction = BilliardGameController.CalculateInputDirection(billiardWhite.transform.position, tocco.currentGlobalPosition, billiardWhite.transform.position);
				// The input line runs from the cue ball by force × normalizedValue × 0.001 along
				// the aim, so 1250 and 0.5 give 0.625 units.
				inputLine.SetPosition(1, new Vector3(billiardWhite.transform.position.x + force * normalizedValue * direction.x * 0.001f, billiardWhite.transform.position.y + force * normalizedValue * direction.y * 0.001f, inputLine.GetPosition(1).z));
				Vector3 inputVector = inputLine.GetPosition(1) - inputLine.GetPosition(0);
				TrajectoryInfo trajectoryInfo = TrajectoryPreview(inputVector.magnitude * ((Vector2)inputVector).normalized, billiardWhite.transform.position, null, null, true);
				Vector3 ghostPosition = trajectoryInfo.PositionPrevisualizationBilliard;
				Vector3 cueBallPosition = inputLine.GetPosition(0);
				float ghostDistance = Vector3.Distance(ghostPosition, cueBallPosition);
				// The input line shows only above a force of 10, and the ghost ball only once the
				// preview puts it more than 0.25 from the cue ball.
				if (force > 10f)
				{
					inputLine.gameObject.SetActive(true);
				}
				if (ghostDistance > 0.25f)
				{
					trajectoryLine.gameObject.SetActive(true);
					Vector3 localScale = billiardWhite.transform.localScale;
					billiardPrevisualization.transform.position = trajectoryInfo.PositionPrevisualizationBilliard;
					billiardPrevisualization.transform.localScale = localScale;
				}
				// The trajectory line reaches toward a point 0.9 units out by Lerp(0, force over
				// the capped maximum, bar). With UI_Score 1 and a half bar that is 0.5 × 0.5 =
				// 0.25, so 0.225 units.
				trajectoryLine.SetPosition(1, Vector3.Lerp(billiardWhite.transform.position, new Vector3(billiardWhite.transform.position.x + 900f * direction.x * 0.001f, billiardWhite.transform.position.y + 900f * direction.y * 0.001f, inputLine.GetPosition(1).z), Mathf.Lerp(0f, force / (potenzaMassima - potenzaMassima / 6f), player.UI_PowerBar.normalizedValue)));
				inputLine.SetPosition(1, Vector3.Lerp(billiardWhite.transform.position, new Vector3(billiardWhite.transform.position.x + force * normalizedValue * direction.x * 0.001f, billiardWhite.transform.position.y + force * normalizedValue * direction.y * 0.001f, inputLine.GetPosition(1).z), normalizedValue));
			}
			else
			{
				// Lifting the touch ends dragging, and the ghost ball then sits on the cue ball at
				// its scale.
				if (!tocco.inTocco)
				{
					isDragging = false;
				}
				billiardPrevisualization.SetPosition(billiardWhite.transform.position);
				billiardPrevisualization.SetScale(billiardWhite.transform.localScale.x);
			}
		}
		else if (!(playersList[(int)currentPlayerTurn] is CpuPlayer) && billiardWhite.billiardType == BilliardType.White)
		{
			billiardPrevisualization.SetPosition(billiardWhite.transform.position);
			billiardPrevisualization.SetScale(billiardWhite.transform.localScale.x);
		}
	}

	public void OnKeep(Tocco tocco)
	{
		isDragging = tocco.inTocco;
		// Input is ready in two- or three-seat games with a CPU; otherwise only on a CPU seat or
		// when no seat is a CPU.
		if ((playerModeFor2 || playerModeFor3) && cpuCount >= 1)
		{
			isInputReady = true;
		}
		else
		{
			isInputReady = playersList[(int)currentPlayerTurn] is CpuPlayer || cpuCount == 0;
		}
		// The penalty below applies only if the ghost ball is the white type and inside the table,
		// the first hit was not wrong, and a wrong-colour ball has dropped.
		if (!(billiardPrevisualization.billiardType == BilliardType.White) || hitWrongBilliardFirst || !billiardPrevisualization.IsInside(containerTavollo) || !scoredWrongBilliard)
		{
			return;
		}
		var player = playersList[(int)currentPlayerTurn];
		// While below the goal it takes 2 on a two-seat human turn, since three-seat play is
		// excluded, and 1 in every other case, with no floor.
		if (player.currentScore < player.scoreGoal)
		{
			if (playerModeFor2 && cpuIsPlaying)
			{
				player.currentScore--;
			}
			else if ((playerModeFor2 || playerModeFor3) && !cpuIsPlaying && !playerModeFor3)
			{
				player.currentScore -= 2;
			}
			else
			{
				player.currentScore--;
			}
			player.scoreText.text = $"Score: {player.currentScore}/{player.scoreGoal}";
		}
	}

	public void OnRelease(Tocco tocco)
	{
		var player = playersList[(int)currentPlayerTurn];
		// The feedback marker and both aim lines hide on every release, before the ready check.
		currentInputFeedback?.Hide();
		inputLine.gameObject.SetActive(false);
		trajectoryLine.gameObject.SetActive(false);
		if (!isInputReady)
		{
			return;
		}
		if (player is CpuPlayer cpuPlayer)
		{
			cpuPlayer.CheckCpuForDifficultyTwo();
		}
		if (isDragging)
		{
			// Unity's screen origin is bottom-left, so the cancel area is the top 35% of the
			// screen: y from 1248 up on a 1920-pixel-high screen. Releasing there cancels the shot
			// instead of firing it.
			Rect cancelArea = new Rect(0f, Screen.height * 0.65f, Screen.width, Screen.height * 0.35f);
			Vector3 mousePosition = Input.mousePosition;
			if (cancelArea.Contains(mousePosition))
			{
				OnKeep(tocco);
				pocketOutcome.text = "";
				pocketResultText.text = "";
				billiardPrevisualization.SetScale(0.5f);
			}
			else
			{
				ShootBilliardWhite(BilliardGameController.CalculateInputDirection(billiardWhite.transform.position, tocco.currentGlobalPosition, billiardWhite.transform.position));
				SoundManager.PlaySFX(AudioLibrary.Get(globalSFX.billiardShot));
				currentInputFeedback.Hide();
			}
			// normalizedValue returns to 0 whether the shot fired or was cancelled.
			normalizedValue = 0f;
			MobileHaptics.LightImpact();
		}
		isDragging = false;
		if (RetroVibration.HasAdvVibrator())
		{
			RetroVibration.Cancel();
		}
	}

	private void OnPlayerStartSelected(Player player)
	{
		isInputReady = true;
	}

	/// <summary>
	/// Flags a hit on a ball that is not the shooter's colour (Red owns red and yellow, Blue blue and green).
	/// </summary>
	private void OnFirstBilliardHit(Billiard billiard)
	{
		bool redBilliard = billiard.billiardType == BilliardType.Red || billiard.billiardType == BilliardType.Yellow;
		// A Blue-state shooter striking green gets false != false, not wrong; striking red gets
		// true != false, wrong. Black is wrong for every shooter.
		hitWrongBilliardFirst = billiard.billiardType == BilliardType.Black || redBilliard != (playersList[(int)currentPlayerTurn].playerState == PlayerState.Red);
	}
}
