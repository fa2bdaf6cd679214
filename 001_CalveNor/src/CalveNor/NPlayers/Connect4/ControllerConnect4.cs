/*
 * Runs a Connect Four level on a seven-column board. A human drops a pin by lifting a touch over
 * the input board, and the computer, when it plays, answers through a min-max search run as a
 * coroutine. PlayTurn spawns a pin, records the move in Connect4Board and gives the pin PinRelease
 * as its AudioPlayAction. PinRelease flips _currentTurn, and Update notices the change against
 * lastTurnChangedTo and starts a camera colour tween that turns input back on. CheckGameEnd runs
 * after every accepted move, and on a win or draw the result waits for the last pin to collide
 * before the win or draw is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.SyviRex;
using CalveNor.NPlayers.Connect4;
using CalveNor.Shared.Models;
using CalveNor.Shared.NPlayers;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using Random = System.Random;

namespace CalveNor.NPlayers.Connect4 {
	public class ControllerConnect4 : LevelControllerExt {
		
		[SerializeField] [Range(0, 2)] [Header("Configurable vars:")] private float _highlightTime;
		[SerializeField] [Range(5, 15)] private float _pieceStartPosition;
		[SerializeField] [Range(6, 11)] private float _cameraSize;
		[SerializeField] [Range(9.81f, 40)] private float _pinSpeed;
		[SerializeField] [Range(0, 3)] private float _pinBounciness;
		[SerializeField] [Range(0, 3)] private float _changeTurnAnimationDuration;
		[SerializeField] [Range(0, 5)] private float _pinHitEffectSize;
		[SerializeField] [Range(0, 3)] private float _waitAfterPinHitsTheBottom;
		[SerializeField] [Range(0, 3)] private float _delayBeforeWinnerAnimation;
		[SerializeField] private float _delayForEnablingInputAfterTurnAnimation;

		

		/// <summary>
		/// Filled in Initialize with {1, 2, 3, 7, 20} and indexed by the integer value of the
		/// difficulty. For example, a difficulty whose value is 3 hands level 7 to
		/// MinMaxHelperConnect4.
		/// </summary>
		[SerializeField] [ReadOnly] private int[] difficultyLevelsConvertedToMinmaxLevels;
		
		[SerializeField] [LineHorizontalStackable] private bool inspector_lineaOrizzontale_25;
		
		[SerializeField] [Header("Do Not Change:")] private Camera _gameCamera;
		[SerializeField] private GameObject InputBoard;
		[SerializeField] private Connect4Pin _rPiece;
		[SerializeField] private Connect4Pin _bPiece;
		[SerializeField] private GameObject _floatingPiece;
		[SerializeField] private GameObject _winnerLine;
		[SerializeField] private SpriteRenderer[] _BoardBackgroudHighlights;
		
		[SerializeField] private AudioClip _pinHittingBottomSoundEffect;
		[SerializeField] private AudioClip _highlightingColumnSoundEffect;
		[SerializeField] private AudioClip _winnerLineSoundEffect;
		[SerializeField] private GameObject _exitBlocker;
		

		
		
		
		private Connect4Board _board;
		[HideInInspector]
		private bool _isVsAi;
		private Tween _cameraColorTween;
		private List<Connect4Pin> _placedPinsList;
		/// <summary>
		/// One list of pin objects per column, seven in all. A column's list is created only when
		/// its first pin is placed, so it stays null until then.
		/// </summary>
		private List<GameObject>[] _placedPinMatrix;
		private Coroutine _aiCourotine;
		private bool _boardTouched;
		private int _lastHighlightedCol;
		Random _rnd;

		private bool _weAreOnCountDown = false;
		/// <summary>
		/// Set to the InputTrigger layer id in StartGame and to 0 by every SetInputEnabled call.
		/// PlayTurn reads it to choose the pin's starting x.
		/// </summary>
		private int _triggerLayer;
		/// <summary>
		/// The last turn that Update reacted to. Keeping it equal to _currentTurn after StartGame
		/// stops Update from running a turn animation for the opening turn.
		/// </summary>
		private int lastTurnChangedTo;
		private int _currentTurn;
		private int _lastPlayedCulomn;

		public void StartGame(bool needToStopAllCoroutines) {
			// Forgets the running AI coroutine handle. When needToStopAllCoroutines is true, the
			// coroutine itself is also stopped on the next line.
			this._aiCourotine = (Coroutine)null;

			if (needToStopAllCoroutines) {
				StopAllCoroutines();
			}
			
			_weAreOnCountDown = false;
			_gameCamera.backgroundColor = Color.white;
			_triggerLayer = LayerMask.NameToLayer("InputTrigger");
			// Random.Range(int, int) excludes the upper bound, so outside the tutorial the
			// starting turn is 0 or 1.
			this._currentTurn = this.tutorialEnabled && this.currentDifficulty == LevelDifficulty.Tutorial ? 0 : UnityEngine.Random.Range(0, 2);
			lastTurnChangedTo = this._currentTurn; 
			

			// Once the stored tutorial victories reach autoFinishTutorialAtSteps, the first
			// tutorial is switched off before the tutorial branches below are checked.
			if (Profile.IsFirstTutorialEnabled && tutorialEnabled) {
				int victories = PlayerPrefs.GetInt("Connect4_TutorialVictories");
				if (victories >= autoFinishTutorialAtSteps) Profile.IsFirstTutorialEnabled = false;
			}
			
			if (Profile.IsFirstTutorialEnabled == true && this.tutorialEnabled == true && this.currentDifficulty == LevelDifficulty.Tutorial)
			{
				this._currentTurn = 0;
				lastTurnChangedTo = this._currentTurn; 
				this.TriggerTourOverlay("connect_4", true);
			}

			// Check se è la tutorial con ai dopo aver imparato, se vinci avanza 
			if (Profile.IsFirstTutorialEnabled == true && this.tutorialEnabled == true && this.currentDifficulty != LevelDifficulty.Tutorial)
			{
				this._currentTurn = 1;
				this.TriggerTourOverlay("view_1", true);
				this._needToEndLevel = false;
				this._isVsAi = true;
			}
			else
			{
				this._isVsAi = isVsComputer;
			}

			// The board is built with the starting turn. The per-column pin lists must be reset
			// together with it, because GetPositionFromColumn reads their counts as the number of
			// pins already in each column.
			this._board = new Connect4Board(_currentTurn);
			this._placedPinsList = new List<Connect4Pin>();
			this._placedPinMatrix = new List<GameObject>[7];
			if (_isVsAi == true) this._gameCamera.backgroundColor = Globals.CameraColors[1];
			else if (_isVsAi == false && _currentTurn == 0) this._gameCamera.backgroundColor = Globals.CameraColors[0];
			
			if (_currentTurn != 2)
            {
			    this.InstantiateRedPiece();
            }

			this.resetChange = true;
		}

		public override void Initialize()
		{
			this.songsMusic = "ConnectFour_Music";
			
			_boardTouched = false;
			// Sets the camera on the point (6.5, 4) with the configured size. PanAndZoom uses the
			// same call to bring the camera back after each landing.
			November19MathUtilities.SetCenterCameraInstructions( new Vector3(6.5f, 4,-10f), _cameraSize, _gameCamera );
			_rnd = new Random();
			difficultyLevelsConvertedToMinmaxLevels = new int[]{ 1, 2, 3, 7, 20 };
			_gameCamera.backgroundColor = Color.white;

			base.Initialize();

			// Starts a game without stopping coroutines. Start calls StartGame(true) again later,
			// which stops any coroutines begun in between.
			StartGame(false);
		}

		private void ChangeCameraColorAndShowTurnAnimation(int turn) {
			// Completing the previous tween first runs its OnComplete, so its input state is
			// applied before the new tween disables input.
			if (_cameraColorTween != null) _cameraColorTween.Complete();
			// Only an empty board has 42 tiles left (7 columns of 6). In a two-human game, the
			// first colour is then set at once instead of being tweened.
			if(_board.TilesLeft() == 42 && _isVsAi == false)
			{
				_cameraColorTween = _gameCamera.DOColor(Globals.CameraColors[turn], 0);
            }
			else
			{
				_cameraColorTween = _gameCamera.DOColor(Globals.CameraColors[turn], _changeTurnAnimationDuration);
			}

			SetInputEnabled(false);
			// Input comes back only when the tween finishes and, against the computer, only on turn 0,
			// so a human cannot drop a piece mid-animation or during the computer's turn.
			_cameraColorTween.OnComplete(() => {
				SetInputEnabled(turn == 0 || !_isVsAi);
				MoveFloatingPieceToMouse();
			});
		}

		public override void TurnTimerCompleted ()
		{
			base.TurnTimerCompleted ();
			// Random.Next's upper bound is exclusive, so the column is 0 to 6. If that column is
			// full, PlayTurn returns false and no move is made.
			PlayColumnPlayer(_rnd.Next(0, 7), ref this._currentTurn);
		}

		public override void Start ()
		{
			base.Start();
			StartGame(true);

			this.LoadTutorialPages();
		}

		public override bool GameHasDoneSomething ()
		{
			return _boardTouched;
		}

		private void ResetFloatingPiece() {
			_floatingPiece.transform.position = new Vector3(0,6,0);
		}

		private void Update() {
			// PinRelease changes _currentTurn, so the turn animation starts on the first frame
			// after a pin reports back.
			int turn = _currentTurn;
			if (lastTurnChangedTo != _currentTurn)
            {                
				ChangeCameraColorAndShowTurnAnimation(turn);
				lastTurnChangedTo = _currentTurn;
            }

			if (_currentTurn != 2)
			{
				MoveFloatingPieceToMouse();
			}

			// == Record game events for kpis ==
			if (Input.GetMouseButtonDown(0))
            {
				// Each press is recorded for the game's statistics. PlayColumnUnderPointer then
				// handles the release that drops a pin.
				recordPunchHole(Input.mousePosition);
			}
			PlayColumnUnderPointer();
		}

		public void PinRelease() {
			sfxSource.PlayOneShot(_pinHittingBottomSoundEffect);
			// Each landing plays the bottom-hit sound and recentres the camera. The turn flips
			// only when no countdown is active; in the tutorial, turn 0 clears the countdown
			// first.
			PanAndZoom();
			
			if(_currentTurn == 0 && this.tutorialEnabled == true)
			{
				_weAreOnCountDown = false;
			}
			
			if(_weAreOnCountDown == false)
			{
				// Flipping here, after the pin lands, is what starts the camera tween in Update
				// and the computer's move in TurnContinued.
				_currentTurn = (_currentTurn == 0) ? 1 : 0;
				TurnContinued();
			}
		}

		private void PlayMinMaxAi(ref Connect4Board board) {
			// Passes the level for the current difficulty, the last index of the table (4) and
			// true. The search runs inside the coroutine, not here.
			MinMaxHelperConnect4.SetLevelAndIsMinAtBeginning( difficultyLevelsConvertedToMinmaxLevels[ (int)_currentDifficulty ],difficultyLevelsConvertedToMinmaxLevels.Length-1,true );
			_aiCourotine = StartCoroutine(PlayColumnAi());
		}

		public bool PlayColumnPlayer(int index, ref int currentTurn) {
			// A full column leaves the board and the turn unchanged. Otherwise the return value
			// tells whether the move ended the game.
			if (!PlayTurn(index)) return false;
			return CheckGameEnd();
		}

		private bool CheckGameEnd()
		{
			// The board returns -1 while play goes on and -2 for a draw. Any other value ends the
			// game and is used as an index into _placedPinMatrix and the winner-line tables.
			var check = _board.CheckGameEnd();
			if (_board.TilesLeft() == 42)
			{
				_weAreOnCountDown = false;
			}
			
			if (check == -2) {
			
				if(!IsEndOfLevel && !_needToEndLevel && !Profile.IsFirstTutorialEnabled == true && ! Profile.IsFirstTutorialEnabled == true  && this.tutorialEnabled == true && this.currentDifficulty == LevelDifficulty.Tutorial == true )
				{
					this._needToEndLevel = true;
					_gameCamera.backgroundColor = Color.white;

					if(_isVsAi == false)
					{
						_weAreOnCountDown = true;
                        for (int i = 0; i < 7; ++i)
						this._placedPinMatrix[i].ForEach( x => x.gameObject.SetActive(true) );
						this._winnerLine.gameObject.SetActive(false);
					}
				}
				// Determine winner
				this.playerWon = LevelResult.Draw;
				SetInputEnabled(false);
				// Wait holds the result until the last pin collides, so the end is not shown while
				// that pin is still falling.
				StartCoroutine(Wait());
				return true;
			}
			if (check != -1) {
			
				if(!IsEndOfLevel && !_needToEndLevel && !Profile.IsFirstTutorialEnabled == true && this.tutorialEnabled == true && this.currentDifficulty == LevelDifficulty.Tutorial  == true)
				{
					this._needToEndLevel = true;
					_gameCamera.backgroundColor = Color.white;

					if(_isVsAi == false)
					{
						_weAreOnCountDown = true;
                        this._placedPinMatrix[check].ForEach( x => x.gameObject.SetActive(true) );
						this._winnerLine.gameObject.SetActive(false);
					}
					else
					{
						SetInputEnabled(false);
						var winnerLineSize = Globals.winnerLineSizes[check];
						_winnerLine.transform.localScale = new Vector3(winnerLineSize, winnerLineSize, 1.0f);
						var winnerLineBounds = Globals.winnerLineBounds[check];
						_winnerLine.transform.localPosition = new Vector3(winnerLineBounds.Item1, winnerLineBounds.Item2, 0.0f);
						_winnerLine.SetActive(true);
					}
				}
				SetInputEnabled(false);
				StartCoroutine(Wait());
				return true;
			}
			
			// Loops over a copy of the dictionary so that the entry for the current difficulty can
			// be incremented inside the loop. This runs once for each move that does not end the
			// game.
			foreach (KeyValuePair<int, int> pair in Profile.Loaded.DifficultyLineLevel.ToList()) if (pair.Key == (int)currentDifficulty) Profile.Loaded.DifficultyLineLevel[pair.Key]++;

			return false;
		}
		
		public IEnumerator PlayColumnAi() {
			// wait some frames
			for(int i = 0; i < 120 && !playedFirstMove; i++) yield return null;
			for(int i = 0; i < 250 && !playedFirstMove; i++) yield return null;

			SetInputEnabled(false);
			
			// Item2 of the min-max result is taken as the column to play.
			var result = MinMaxHelperConnect4.ExecMinMax(_board);
			
			PlayColumnPlayer(result.Item2, ref this._currentTurn);
			
			this._aiCourotine = null;
		}

		/// <summary>
		/// Ignores the delay argument. It hides or shows both the floating pin and the input board,
		/// which PlayColumnUnderPointer and MoveFloatingPieceToMouse both check.
		/// </summary>
		private void SetInputEnabled(bool e, float delayForEnablingInputAfterTurnAnimation = 0) {
			_triggerLayer = 0;
			// The board counts as touched only once a human has played a first move, which
			// GameHasDoneSomething reports.
			_boardTouched = this.playedFirstMove;
			_floatingPiece.SetActive(e); 
			InputBoard.SetActive( e );
		}

		private void EndGame()
		{
			if (_isVsAi == true && this.tutorialEnabled == true && this.currentDifficulty != LevelDifficulty.Tutorial)
			{
				// Adds one win to the tutorial counter for each game against the computer that
				// ends this way. StartGame turns the first tutorial off once the counter reaches
				// autoFinishTutorialAtSteps.
				PlayerPrefs.SetInt("Connect4_TutorialVictories", PlayerPrefs.GetInt("Connect4_TutorialVictories") + 1);
			}

			playerWon = LevelResult.Won;
			PlayWipeAnimation();
			StartCoroutine(ShowWinAnimation());
		}

		private void PlayWipeAnimation() {
			if (_cameraColorTween != null) _cameraColorTween.Complete();
			_cameraColorTween = _gameCamera.DOColor(Globals.sceneTransitionColor, 1);
		}

		private void ResetGame() {
			_isVsAi = false;
			StartGame(true);
		}
		
		public bool PlayTurn(int index) {
			if (!_board.CanPlay(index)) {
				Debug.Log(index + " is full");
				return false;
			}
			sfxSource.PlayOneShot(_highlightingColumnSoundEffect);
			_lastPlayedCulomn = index;
			MoveFloatingPieceToMouse();
			var currentObject = _currentTurn == 0 ? _rPiece : _bPiece;
			var pin = Instantiate(currentObject);
			// While _triggerLayer is 0, the pin starts at the x the board's InputColumn gives
			// minus 0.5. Otherwise it starts at the column centre, index + 0.5, at the configured
			// height.
			pin.transform.position = 
				new Vector3(_triggerLayer == 0 ? _board.InputColumn().Item1 - 0.5f : index + 0.5f, _pieceStartPosition);
			// The resting place is computed before this pin is added to its column list, so the
			// count seen is the pins below it. For example, the third pin in column 3 rests at
			// (3.5, 2.5).
			pin.Initialize(GetPositionFromColumn(index));
			pin.HitEffectSize = _pinHitEffectSize;
			pin.AudioPlayAction = PinRelease;
			
			if(_placedPinMatrix[index] == null)
				_placedPinMatrix[index] = new List<GameObject>();
			_placedPinMatrix[index].Add(pin.gameObject);
			_placedPinsList.Add(pin);
			// The board is updated last. CheckGameEnd, called right after PlayTurn returns, sees
			// the move at once, even though the pin is still falling.
			_board.PlayAt(index);
			return true;
		}

		
		
		
		
		
		
		private IEnumerator SetInputActiveAfterPinHitBottom() {
			yield return new WaitForSeconds(_waitAfterPinHitsTheBottom);
			GetComponent<ParticleSystem>().enableEmission = true;
			playerWon = LevelResult.Won;
			// The winning line's index from the board picks the line's size and position in
			// Globals.
			var winnerLineSize = Globals.winnerLineSizes[_board.CheckGameEnd()];
			_winnerLine.transform.localScale = new Vector3(winnerLineSize, winnerLineSize, 1.0f);
			var winnerLineBounds = Globals.winnerLineBounds[_board.CheckGameEnd()];
			_winnerLine.transform.localPosition = new Vector3(winnerLineBounds.Item1, winnerLineBounds.Item2, 0.0f);
			_winnerLine.SetActive(true);
			sfxSource.PlayOneShot(_winnerLineSoundEffect);
			yield return new WaitForSeconds(_delayBeforeWinnerAnimation);
			GoldBonusOnEndLevel = true;
			if (!needToShowRateUsResult)
				yield return new WaitUntil(() => !new [] { AdsManager.IsAdShown, TourOverlay.IsSet }.Any( x => x ));
			EndGame();
		}

		public void SetVsAi(bool enabled) {
			_isVsAi = enabled;
		}
		
		public override void OnDestroy()
		{
			// Puts the time scale back to normal so that a paused or slowed game does not carry
			// over to the next scene.
			Time.timeScale = 1f;
		}

		// Members of the level base this game was written on.
		public bool tutorialEnabled;
		public LevelDifficulty currentDifficulty;
		public int autoFinishTutorialAtSteps;
		public string songsMusic;
		public AudioSource sfxSource;
		public LevelResult playerWon;
		public bool IsEndOfLevel;
		public bool GoldBonusOnEndLevel;
		public bool needToShowRateUsResult;
		public bool playedFirstMove;
		protected bool _needToEndLevel;
		protected bool resetChange;

		// The difficulty the view started the game with (Easy to ExtraHard: five levels).
		private CalveNor.Shared.NPlayers.Difficulty _currentDifficulty => difficultySetting;

		// There is no tour overlay to show in this app; the request is logged.
		protected void TriggerTourOverlay(string id, bool show)
		{
			LogNotice("Tour overlay " + id + ": " + show);
		}

		// The tutorial's pages come with the tutorial prefab the view loads (GameInfo.HasTutorial); the level
		// has none of its own.
		protected void LoadTutorialPages()
		{
		}

		// A touch on the game, for the game's statistics.
		protected void recordPunchHole(Vector3 position)
		{
			LogNotice("Touch at " + position);
		}

		// The camera back on the board after a pin lands.
		protected void PanAndZoom()
		{
			November19MathUtilities.SetCenterCameraInstructions(new Vector3(6.5f, 4, -10f), _cameraSize, _gameCamera);
		}

		// After a pin lands the next turn goes on: the computer plays its own, until the game has ended.
		private void TurnContinued()
		{
			// Nothing more is scheduled once the board reports a win or a draw.
			if (_board.CheckGameEnd() != -1)
				return;
			if (_isVsAi && _currentTurn == 1)
				PlayMinMaxAi(ref _board);
		}

		// Once the last pin has landed: the winner line and the win, or the draw.
		private IEnumerator Wait()
		{
			Connect4Pin pin = _placedPinsList[_placedPinsList.Count - 1];
			// The last placed pin is the one that ended the game, so the result waits for its
			// HasCollided flag.
			yield return new WaitUntil(() => pin.HasCollided);
			if (playerWon == LevelResult.Draw)
			{
				PlayWipeAnimation();
				yield return ShowWinAnimation();
			}
			else
			{
				yield return SetInputActiveAfterPinHitBottom();
			}
		}

		// After the wipe the result goes to the view: red (turn 0) is the player, blue the computer or the friend.
		private IEnumerator ShowWinAnimation()
		{
			yield return new WaitForSeconds(_changeTurnAnimationDuration);
			if (playerWon == LevelResult.Draw)
				GameFinished();
			else
				IncreasePlayerScore(_board.Winner() == 0 ? Player.Red : Player.Blue);
		}

		// The pin over the board follows the finger to the column under it.
		private void MoveFloatingPieceToMouse()
		{
			// The pin moves only while a touch is held or on the frame it is released, and never
			// while the floating piece is hidden.
			if (!_floatingPiece.activeSelf || !Input.GetMouseButton(0) && !Input.GetMouseButtonUp(0))
				return;
			_floatingPiece.transform.position = new Vector3(ColumnUnderPointer() + 0.5f, _pieceStartPosition);
		}

		// The floating pin ready for the first turn, input for a human's turn; the computer plays when it starts
		// (once the game is initialized with its difficulty).
		private void InstantiateRedPiece()
		{
			ResetFloatingPiece();
			SetInputEnabled(_currentTurn == 0 || !_isVsAi);
			// The computer's opening move is started only after the level base is initialized.
			// Until then, TurnContinued is not called from here.
			if (inited)
				TurnContinued();
		}

		// Where a pin dropped into the column comes to rest: one unit a cell, the bottom left corner at 0,0.
		private Vector3 GetPositionFromColumn(int column)
		{
			// Cells are one unit wide and tall, so a column's pin count sets the height. For
			// example, an empty column 0 gives (0.5, 0.5).
			return new Vector3(column + 0.5f, (_placedPinMatrix[column] == null ? 0 : _placedPinMatrix[column].Count) + 0.5f);
		}

		private int ColumnUnderPointer()
		{
			// Floors the pointer's world x and clamps it to the seven columns. For example, x 3.7
			// gives 3, and x -1.2 gives 0.
			return Mathf.Clamp(Mathf.FloorToInt(_gameCamera.ScreenToWorldPoint(Input.mousePosition).x), 0, 6);
		}

		// A touch lifted over the input board drops the current turn's pin into the column under it.
		private void PlayColumnUnderPointer()
		{
			if (!canTap || !InputBoard.activeSelf || !Input.GetMouseButtonUp(0))
				return;
			// The release must land on an InputTrigger collider and over a column that still has
			// room. Otherwise the touch is ignored and input stays on.
			if (Physics2D.OverlapPoint(_gameCamera.ScreenToWorldPoint(Input.mousePosition), LayerMask.GetMask("InputTrigger")) == null || !_board.CanPlay(ColumnUnderPointer()))
				return;
			playedFirstMove = true;
			// Input is turned off before the move so that a second release cannot drop another pin
			// before the turn animation ends.
			SetInputEnabled(false);
			PlayColumnPlayer(ColumnUnderPointer(), ref _currentTurn);
		}
	}
}
