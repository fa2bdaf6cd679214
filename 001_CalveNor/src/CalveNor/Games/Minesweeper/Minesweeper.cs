/*
 * Runs a Minesweeper level. It reads per-difficulty settings, generates a mine layout through
 * Board and mirrors it into a Grid2D of Cell values that records what the player has dug and
 * flagged. The touch callbacks route into Reveal/Tap, Flag or Chord, depending on the flagging
 * mode and the chording setting. Tap counts moves, awards bonus hints and rerolls the layout if
 * the first dig lands on a mine. It then floods outward from empty cells through delayed
 * coroutines. Explode and CheckWinCondition end the game by setting gameover and reporting stats.
 * Hints come from running Solver over nodes built from the dug cells. Board, hint and move state
 * live per difficulty in stateForDiff and are saved after each change. A save slot lets an
 * unfinished game resume.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using TMPro;
using CalveNor.Games.Minesweeper.Engine;
using CalveNor.SyviRex;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.Shared.NPlayers;
using Debug = UnityEngine.Debug;
using Logger = CalveNor.SyviRex.Logging.Logger;

namespace CalveNor.Games.Minesweeper
{
	/// <summary>
	/// Two views of the board must stay in step. board holds the generated mine layout and is used
	/// for counting and win checks. BoardState holds the player-visible cells. Both are rebuilt
	/// together in InitBoardState and again when the first move forces a regeneration.
	/// </summary>
	public class Minesweeper : LevelControllerExt
	{
		[Header("Objects")]
		[SerializeField] private TextMeshProUGUI minesRemainingText;
		[SerializeField] private PowerButton hintButton;

		[Header("Sounds")]
		[SerializeField] private AudioClip flagSound;
		[SerializeField] private AudioClip clearSound;
		[SerializeField] private AudioClip mineSound;
		/// <summary>
		/// numberSound is an AudioSource played directly, unlike the other sounds, which are clips
		/// passed to PlayAudio.
		/// </summary>
		[SerializeField] private AudioSource numberSound;
		[SerializeField] private AudioClip winSound;

		[Header("Effects")]
		[SerializeField] private ParticleSystem digEffect;
		[SerializeField] private GameObject explodeEffect;
		[SerializeField] private ParticleSystem setFlagEffect;
		[SerializeField] private GameObject hintEffect;
		/// <summary>
		/// Seconds between successive mine explosions after a loss. With 0.2 and three other
		/// covered mines, they fire at 0.2, 0.4 and 0.6.
		/// </summary>
		[SerializeField] private float explodeDelayStep;
		/// <summary>
		/// Seconds each empty neighbour waits before revealing during a flood. Numbered neighbours
		/// wait twice this.
		/// </summary>
		[SerializeField] private float floodDelayStep;
		/// <summary>
		/// When set, tapping an already dug cell only plays a haptic and the dig effect. It counts
		/// no move.
		/// </summary>
		[SerializeField] private bool digNumberSquaresToo;

		[SerializeField] private Grid grid;
		/// <summary>
		/// Copied from the current Settings in InitNewBoard. Board, grid and CountMines bounds all
		/// use these values.
		/// </summary>
		[NonSerialized] private int width, height, mineCount;
		/// <summary>
		/// The generated layout. CountMines, CheckWinCondition and hint logging query its CellAt,
		/// not BoardState.
		/// </summary>
		[NonSerialized] private Board board;
		/// <summary>
		/// Set by Explode or by a win. Tap returns early while it is set.
		/// </summary>
		[NonSerialized] [ReadOnly] private bool gameover;
		/// <summary>
		/// True while the flag button is selected, and OnRelease then flags instead of digging.
		/// Change it only through SetFlagging so the button colours follow.
		/// </summary>
		[NonSerialized] [ReadOnly] private bool flagging;
		[NonSerialized] private ParticleSystemPool digEffectPool;
		[NonSerialized] private ParticleSystemPool setFlagEffectPool;
		[NonSerialized] private SmartToast needToUnflagToast;
		/// <summary>
		/// Both timers are created in Awake with their callbacks. This one drives
		/// CheckForNeedToUnflagToast.
		/// </summary>
		[NonSerialized] private TimerExcludingAppPauses needToUnflagTimer;
		[NonSerialized] private TimerExcludingAppPauses needToCheckThingsTimer;
		/// <summary>
		/// Selects how taps, long taps and releases map to digging or chording. OnTap, OnLongTap
		/// and OnRelease all branch on it.
		/// </summary>
		[NonSerialized] private ChordingSetting chording;

		[Header("Flag + Shovel Buttons")]
		[SerializeField] public Button flagButton;
		public Color flagButtonColorWhenFlagging;
		
		public Button shovelButton;
		public Color shovelButtonColorWhenNotFlagging;

		public Color unselectedButtonsBackgroundColor;
		public bool restoreOriginalColorWhenButtonsUnselected;

		[NonSerialized] private SmartToast cantTapFlagToast;
		[NonSerialized] private SmartToast firstMoveHintToast;

		/// <summary>
		/// Holds one StateForDiff per difficulty. State indexes it by the current diff, so
		/// switching difficulty swaps board, hints and move count together.
		/// </summary>
		[NonSerialized] private GameState<StateForDiff> stateForDiff = new GameState<StateForDiff>();
		private StateForDiff State => stateForDiff[diff];

		private Grid2D<Cell> BoardState { get => State.boardState; set => State.boardState = value; }
		private int NumHintsRemaining { get => State.numHintsRemaining; set => State.numHintsRemaining = value; }
		/// <summary>
		/// Stays at -1 until the first dig. Tap increments it before use, so the first dig sees 0.
		/// </summary>
		private int MoveN { get => State.moveN; set => State.moveN = value; }
		private int HintsUsed { get => State.hintsUsed; set => State.hintsUsed = value; }
		[NonSerialized] private TimerExcludingAppPauses puzzleTimer;
		/// <summary>
		/// puzzleTimer is recreated both for a new game and on resume, so a resumed puzzle's time
		/// counts from the resume.
		/// </summary>
		private long TimeSoFarOnThisPuzzle => puzzleTimer.Elapsed;
		
		/// <summary>
		/// Number of moves between bonus hints. It grows by one after each bonus, up to
		/// extraHintEveryMax.
		/// </summary>
		private int CurrentExtraHintEvery { get => State.currentExtraHintEvery; set => State.currentExtraHintEvery = value; }

		[Header("Settings")]
		[SerializeField] private Settings easySettings;
		[SerializeField] private Settings mediumSettings;
		[SerializeField] private Settings hardSettings;
		[SerializeField] private Settings extraHardSettings;

		[NonSerialized] private bool reportedBadAbValue;
		[NonSerialized] private bool showingChordPreviews;
		/// <summary>
		/// Set together with the preview and cleared when the preview is hidden.
		/// </summary>
		[NonSerialized] private Vector3Int? cellToChordPos;
		/// <summary>
		/// Lets CheckSolverOK skip rerunning the solver when no move has happened since its last
		/// check.
		/// </summary>
		[NonSerialized] private int lastCheckedMoveN;
		[NonSerialized] private ColorBlock origFlagButtonColors;
		[NonSerialized] private ColorBlock origShovelButtonColors;
		[NonSerialized] private Color origFlagButtonBgColor;
		[NonSerialized] private Color origShovelButtonBgColor;
		/// <summary>
		/// The original colours are captured once, on the first real flagging change, before any
		/// recolouring.
		/// </summary>
		[NonSerialized] private bool origButtonColorsSet;

		/// <summary>
		/// Disabled and OnTapAndRelease always dig on release. OnTapHold digs on release unless a
		/// chord preview is showing. OnLongTapAndRelease also rechecks CanChord before chording.
		/// </summary>
		private enum ChordingSetting
		{
			Disabled = 0,
			OnTapHold = 1,
			OnTapAndRelease = 2,
			OnLongTapAndRelease = 3,
		}

		[Serializable]
		public class Settings
		{
			public int width;
			public int height;
			public float tilemapScale;
			public int mineCount;
			public int startNumHints;
			/// <summary>
			/// A value of 0 turns bonus hints off, because Tap requires CurrentExtraHintEvery to be
			/// above zero.
			/// </summary>
			public int extraHintEveryInitial;
			public int extraHintEveryMax;
		}

		private Settings GetSettings() => GetSettings(diff);
		
		/// <summary>
		/// Any difficulty other than the first three, including ExtraHard, falls through to
		/// extraHardSettings.
		/// </summary>
		private Settings GetSettings(Difficulty diff)
		{
			switch (diff)
			{
				case Difficulty.Easy: return easySettings;
				case Difficulty.Medium: return mediumSettings;
				case Difficulty.Hard: return hardSettings;
				default: return extraHardSettings;
			}
		}
		
		/// <summary>
		/// These are editor-time checks that the hint settings are non-negative. They only assert;
		/// they do not clamp.
		/// </summary>
		private void OnValidate()
		{
			Debug.Assert(easySettings.startNumHints >= 0);
			Debug.Assert(easySettings.extraHintEveryInitial >= 0);
			Debug.Assert(easySettings.extraHintEveryMax >= 0);
			
			Debug.Assert(mediumSettings.startNumHints >= 0);
			Debug.Assert(mediumSettings.extraHintEveryInitial >= 0);
			Debug.Assert(mediumSettings.extraHintEveryMax >= 0);
			
			Debug.Assert(hardSettings.startNumHints >= 0);
			Debug.Assert(hardSettings.extraHintEveryInitial >= 0);
			Debug.Assert(hardSettings.extraHintEveryMax >= 0);
			
			Debug.Assert(extraHardSettings.startNumHints >= 0);
			Debug.Assert(extraHardSettings.extraHintEveryInitial >= 0);
			Debug.Assert(extraHardSettings.extraHintEveryMax >= 0);
		}
		
		/// <summary>
		/// Builds the effect pools, toasts and timers before Start calls InitNewBoard. It also
		/// settles the haptic setting and the button colour behaviour.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();

			digEffectPool = new ParticleSystemPool(digEffect.gameObject);
			setFlagEffectPool = new(setFlagEffect.gameObject);
			needToUnflagToast = new SmartToast(() => Loc["Cell {0},{1} needs unflagging", -1, -1]);
			needToUnflagTimer = new TimerExcludingAppPauses(1000L, CheckForNeedToUnflagToast);
			// A lambda is needed because a [Conditional] method cannot be turned into a delegate
			// directly. In builds without those symbols the call compiles away and the timer does
			// nothing.
			needToCheckThingsTimer = new TimerExcludingAppPauses(1000L * 60 * 5, () => CheckSolverOK());

			firstMoveHintToast = new SmartToast(Loc["Please make a move before using a hint"]);
			cantTapFlagToast = new(Loc["You have already flagged this square."]);

			DoAbSettingsInit();
			// Random.Range(0, 2) on ints returns 0 or 1, so each colour behaviour has even odds.
			// The result overwrites any inspector value.
			restoreOriginalColorWhenButtonsUnselected = UnityEngine.Random.Range(0, 2) == 0;
			LogNotice($"restoreOriginalColorWhenButtonsUnselected {restoreOriginalColorWhenButtonsUnselected}");
		}

		/// <summary>
		/// Builds one Node per dug cell, counting its flagged neighbours and its covered, unflagged
		/// neighbours. Dug neighbours count toward neither. Example: a dug 2 with one flagged and
		/// three covered neighbours gives flagged=1 and unflagged=3.
		/// </summary>
		private List<Node> GetNodesFromBoard()
		{
			var boardState = BoardState;
			var nodes = new List<Node>();
			foreach (var ci in boardState.All)
			{
				var cell = ci.data;
				if (cell.digged)
				{
					var n = new Node(ci.x, ci.y);
					foreach (var neighbour in AllNeighbours(ci.x, ci.y))
					{
						var nCell = neighbour.data;
						if (nCell.flagged)
							n.flagged++;
						else if (!nCell.digged)
							n.unflagged++;
					}
					nodes.Add(n);
				}
			}

			return nodes;
		}

		/// <summary>
		/// Gives the solver only what the player can see. Flagged cells are marked FLAG, dug cells
		/// carry their type, and covered cells stay null. The cells Solve1 returns are wrapped as a
		/// single Reveal turn.
		/// </summary>
		private Turn? CalculateHint()
		{
			var boardState = BoardState;
			var state = new State(width, height, mineCount);
			
			var nodes = GetNodesFromBoard();
			var knownType = new CellType?[width, height];
			
			foreach (var ci in boardState.All)
			{
				var cell = ci.data;
				if (cell.flagged)
					knownType[ci.x, ci.y] = CellType.FLAG;
				else if (cell.digged)
					knownType[ci.x, ci.y] = cell.type;
			}
			
			var solver = new Solver(state, nodes, knownType);
			var fp = solver.Solve1();
			return new Turn(fp.covereds, NodeOperation.Reveal);
		}

		public override void Start()
		{
			base.Start();

			InitNewBoard();
		}

		/// <summary>
		/// With regenerateCells, a new Board and an empty grid are built and filled by
		/// GenerateCells. Otherwise the loaded BoardState is kept (one is created only if missing)
		/// and just its numbers are recomputed from board.
		/// </summary>
		private void InitBoardState(bool regenerateCells)
		{
			if (regenerateCells || BoardState == null)
			{
				board = new Board(width, height, mineCount);
				BoardState = new Grid2D<Cell>(width, height);
			}
			if (regenerateCells)
				GenerateCells();
			else
				GenerateNumbers();
		}
		
		/// <summary>
		/// Adds a hint before spending one, reports the use, and adds 1 to the hints-used
		/// leaderboard counter.
		/// </summary>
		private void IncHintsAndGiveHint()
		{
			NumHintsRemaining++;
			GiveHint();
			SendABStat("Hints used");
			ApplicationUI.Leaderboard.ReportLeaderboardProgressUsingGenericId(Leaderboards.GENERIC_ID_NUM_MINESWEEPER_HINTS_USED, 1);
		}
		
		/// <summary>
		/// Shows the hint effect on the suggested cell, then switches the button to its disabled
		/// buy-more state, whether or not a hint was found.
		/// </summary>
		private void GiveHint()
		{
			(Cell cell, NodeOperation? op) = GiveHintInternal();
			if (op != null)
			{
				LogNotice($"hint given {cell.x},{cell.y} {board.CellAt(cell.x, cell.y).type}");
				
				var pos = GetWorldCoordsForCell(cell.x, cell.y);
				Instantiate(hintEffect, pos, Quaternion.identity);
			}
			else
			{
				LogNotice($"NO hint given  ");
			}
			UpdateHintButton(true);
		}

		/// <summary>
		/// Refuses while MoveN is -1, because the solver needs dug cells to reason from. Only the
		/// first node of the turn is used.
		/// </summary>
		private (Cell, NodeOperation?) GiveHintInternal()
		{
			if (MoveN == -1)
			{
				firstMoveHintToast.Show();
				UpdateHintButton();
				return (default, null);
			}
			
			var hintTurn = CalculateHint();
			if (hintTurn == null)
				return (default, null);

			if (hintTurn.Value.nodes.Count != 1)
				Logger.Assert(false, "got more than one hint node. I assumed there would only be one");

			var hintNode = hintTurn.Value.nodes[0];
			return (GetCell(hintNode.x, hintNode.y), hintTurn.Value.op);
		}

		/// <summary>
		/// Applies the hint directly. A Reveal goes through Tap, so it counts as a move and can
		/// trigger a flood or a win. A Flag toggles the flag.
		/// </summary>
		public void OnHintClick()
		{
			(Cell cell, NodeOperation? op) = GiveHintInternal();
			if (op != null)
			{
				if (op == NodeOperation.Reveal)
				{
					var boardState = BoardState;
					var cellInf = new Grid2D<Cell>.CellInf(boardState[cell.x, cell.y], cell.x, cell.y);
					LogNotice($"clicked on hint! (and it's dig) {cell.x},{cell.y} {cellInf.data.type}");
					Tap(boardState, cellInf);
				}
				else if (op == NodeOperation.Flag)
				{
					LogNotice($"clicked on hint! (and it's flag) {cell.x},{cell.y}");
					Flag(cell, cell.x, cell.y);
				}
				else
				{
					LogWarning("hint can't be applied, because its move type is unknown: " + op + " (expected flag or dig)");
				}
			}
		}

		/// <summary>
		/// The badge text is empty when no hints remain, so a zero count is never shown.
		/// </summary>
		private void UpdateHintButton(bool justGotAHint = false)
		{
			var hintsGiven = NumHintsRemaining;
			var switchTo = PowerButton.State.AN_ENABLED;
			if (justGotAHint)
				switchTo = PowerButton.State.DISABLED_BUT_BUY_MORE;
			hintButton.SwitchTo(switchTo, Loc["Hints"], hintsGiven > 0 ? hintsGiven.ToString() : "");
		}
		
		public override bool CanRestart() => true;
		public override bool GameHasDoneSomething() => false;

		protected override void Restart() => InitNewBoard();

		/// <summary>
		/// Applies the current difficulty's size, mine count and scale. It then resumes a saved
		/// game or starts fresh.
		/// </summary>
		private void InitNewBoard()
		{
			var settings = GetSettings();
			width = settings.width;
			height = settings.height;
			mineCount = settings.mineCount;
			transform.localScale = new Vector3(settings.tilemapScale, settings.tilemapScale, 1);
			
			// A saved slot resumes the existing board state and keeps its hints and move count
			// instead of starting over. The slot is used once, so a restart starts over.
			if (State.gameSaveSlot != null)
			{
				LogNotice("Resuming on saved board");
				State.gameSaveSlot = null;
				// Rebuilding Board from the saved grid keeps the mine layout matched to the saved
				// cells.
				board = new Board(BoardState);
				
				InitBoardState(false);
				puzzleTimer = new TimerExcludingAppPauses();
				UpdateMinesRemainingText();
				// Persists the cleared slot, so a later exit without a new save does not resume
				// again.
				SaveState();
				
				return;
			}
			LogNotice("Starting new board");

			NewGame();
		}

		/// <summary>
		/// Resets all per-game counters. MoveN = -1 marks that nothing has been dug yet, which
		/// enables the first-move mine guard and the hint refusal.
		/// </summary>
		private void NewGame()
		{
			InitBoardState(true);

			NumHintsRemaining = GetSettings().startNumHints;
			HintsUsed = 0;
			MoveN = -1;
			CurrentExtraHintEvery = GetSettings().extraHintEveryInitial;
			gameover = false;
			// SetFlagging(false) below only acts when the value changes, so it does not recolour
			// the buttons if flagging is already off.
			Logger.Assert(!flagging);
			puzzleTimer = new TimerExcludingAppPauses();

			UpdateMinesRemainingText();
			SetFlagging(false);
		}

		private Cell GetCell(int x, int y)
		{
			return BoardState[x, y];
		}

		/// <summary>
		/// Cell changes are written back through SetCell everywhere in this class. Keep that
		/// pattern when editing a cell.
		/// </summary>
		private void SaveCell(Cell cell) => BoardState.SetCell(cell.x, cell.y, cell);
		private void SaveCell(Grid2D<Cell>.CellInf ci) => BoardState.SetCell(ci.x, ci.y, ci.data);

		private IEnumerable<Grid2D<Cell>.CellInf> AllCells => BoardState.All;

		private IEnumerable<Grid2D<Cell>.CellInf> AllNeighbours(int x, int y)
		{
			return BoardState.AllNeighbours(x, y);
		}
		
		/// Init the logical cells for the current board
		private void GenerateCells()
		{
			GenerateMines();
			GenerateNumbers();
		}

		/// <summary>
		/// Creates every cell afresh, so any dug or flagged marks are cleared. Mines are copied
		/// from board.
		/// </summary>
		private void GenerateMines()
		{
			// Traverse in model the mines created by Board and place them in corresponding coordinates
			for (var cellX = 0; cellX < width; cellX++)
				for (int cellY = 0; cellY < height; cellY++)
				{
					var cell = new Cell(cellX, cellY);

					if (board.CellAt(cellX, cellY).type == CellType.MINE)
						cell.type = CellType.MINE;

					SaveCell(cell);
				}
		}

		/// <summary>
		/// Non-mine cells take their neighbour mine count cast to CellType, so three adjacent mines
		/// gives (CellType)3. Only results other than EMPTY are written back with SaveCell.
		/// </summary>
		private void GenerateNumbers()
		{
			if (BoardState != null)
			{
				for (int i = 0; i < width; i++)
				for (int j = 0; j < height; j++)
				{
					var cell = GetCell(i, j);
					if (cell.type != CellType.MINE)
					{
						var numMines = CountMines(i, j);
						cell.type = (CellType) numMines;
						if (cell.type != CellType.EMPTY)
							SaveCell(cell);
					}
				}
			}
		}
		
		/// Calculates the sum of all mines around a given cell
		private int CountMines(int cellX, int cellY)
		{
			var numMines = 0;

			for (var x = -1; x <= 1; x++)
				for (var y = -1; y <= 1; y++)
				{
					var curX = cellX + x;
					var curY = cellY + y;

					// Check the cell exists
					if (curX >= 0 && curX < width &&
						curY >= 0 && curY < height)
					{
						if (board.CellAt(curX, curY).type == CellType.MINE)
							numMines++;
					}
				}

			return numMines;
		}
		
		private string DumpTouchInf(JTouch touch) => $"{touch.tid} {touch.ScreenPos}:{WorldPos(touch)}";

		/// <summary>
		/// Under OnTapHold nothing is dug on tap. The dig waits for release so a hold can still
		/// become a chord.
		/// </summary>
		public void OnTap(JTouch touch)
		{
			Logger.Assert(!gameover);
			Logger.Assert(!flagging);

			if (chording != ChordingSetting.OnTapHold)
			{
				Reveal();
			}
		}

		/// <summary>
		/// A preview is shown only over a dug, numbered cell. OnRelease later turns it into a
		/// chord.
		/// </summary>
		public void OnLongTap(JTouch touch)
		{
			Logger.Assert(!gameover);
			Logger.Assert(!flagging);
			Logger.Assert(chording == ChordingSetting.OnTapHold || chording == ChordingSetting.OnLongTapAndRelease);
			
			var cellInf = GetCellForMousePos();
			if (cellInf != null && CanChord(cellInf.data, cellInf.x, cellInf.y))
			{
				ShowChordPreviews(cellInf.data, cellInf.x, cellInf.y);
			}
		}

		public void OnCancel(JTouch touch)
		{
			Logger.Assert(!flagging);
			Logger.Assert(chording == ChordingSetting.OnTapHold || chording == ChordingSetting.OnLongTapAndRelease);

			if (PreviewChording)
				HideAnyChordPreviews();
		}

		private bool PreviewChording => showingChordPreviews;

		/// <summary>
		/// In flagging mode, the release toggles the flag under the pointer and passes
		/// isDirectUserInput so refusals are logged.
		/// </summary>
		public void OnRelease(JTouch touch)
		{
			Logger.Assert(!gameover);

			var cellInf = GetCellForMousePos();
			if (flagging)
			{
				if (cellInf != null)
					Flag(cellInf.data, cellInf.x, cellInf.y, true);
				return;
			}
			
			switch (chording)
			{
				case ChordingSetting.Disabled:
					Reveal();
					return;
					
				case ChordingSetting.OnTapAndRelease:
					Reveal();
					return;
					
				case ChordingSetting.OnTapHold:
					/// Chording is active and this is the release => chord 
					if (PreviewChording && cellInf != null)
						Chord(cellInf.data, cellInf.x, cellInf.y);
					else
						Reveal();
					break;
					
				case ChordingSetting.OnLongTapAndRelease:
					if (PreviewChording && cellInf != null && CanChord(cellInf.data, cellInf.x, cellInf.y))
						Chord(cellInf.data, cellInf.x, cellInf.y);
					else
						Reveal();
					break;
			}
		}

		public void OnDrag(JTouch touch)
		{
			LogNotice($"OnDrag {DumpTouchInf(touch)}");
		}

		private string DumpState()
		{
			return "< state "
				+ $"moveN {MoveN}, hints {NumHintsRemaining}, used {HintsUsed}, board {DumpGrid(BoardState)}"
				+ " >";
		}

		/// <summary>
		/// Writes the board back into the per-difficulty state and saves all difficulties' state
		/// through stateForDiff.
		/// </summary>
		private void SaveState()
		{
			State.boardState = BoardState;
			stateForDiff.Save();
		}

		/// <summary>
		/// Each frame, places the board horizontally from the right screen edge in world units.
		/// width/2 is integer division, so width 9 gives 4.
		/// </summary>
		private void Update()
		{
			var rightWin = Camera.main.ScreenToWorldPoint(new Vector3ExceptZ(Utils.GetScreenBounds().max));
			transform.localPosition = new Vector3(width/2 + (int)(rightWin.x-width)+10, transform.localPosition.y, transform.localPosition.z);
		}

		/// <summary>
		/// Converts the pointer from screen to world to grid cell, then searches every cell for
		/// that position. It returns null off the board and warns when the lookup takes over 3 ms.
		/// </summary>
		private Grid2D<Cell>.CellInf GetCellForMousePos()
		{
			var boardState = BoardState;
			
			var mousePos = ApplicationUI.Controls.GetMousePos();

			var sw = new Stopwatch();
			sw.Start();
			
			var gpos = grid.WorldToCell(Camera.main.ScreenToWorldPoint(mousePos));
			
			var tileFromTilemap = boardState.AllWhere(ci => ci.x == gpos.x && ci.y == gpos.y).FirstOrDefault();
			if (tileFromTilemap == null)
				LogWarning($"didnt find cell at {gpos.x}, {gpos.y}...? is mouse pos correct/up-to-date?");
			if(sw.ElapsedMilliseconds > 3)LogWarning($"SLOW {sw.ElapsedMilliseconds}");
			return tileFromTilemap;
		}

		private bool CanChord(Cell cell, int x, int y)
		{
			return cell.digged && cell.type != CellType.EMPTY && cell.type != CellType.MINE;
		}

		/// <summary>
		/// Taps every covered, unflagged neighbour and stops after the first explosion. The
		/// neighbours are copied with ToList first because Tap changes BoardState during the loop.
		/// </summary>
		private void Chord(Cell cell, int x, int y)
		{
			HideAnyChordPreviews();

			var boardState = BoardState;
			foreach (var nbr in AllNeighbours(x, y).ToList())
			{
				if (nbr.data.digged || nbr.data.flagged) continue;
				Tap(boardState, nbr);
				if (gameover) break;
			}
		}

		/// <summary>
		/// The haptic fires only when the preview first appears, not on repeated long taps.
		/// </summary>
		private void ShowChordPreviews(Cell cell, int x, int y)
		{
			if (!showingChordPreviews && HapticOnChordingReadyToApply)
				this.DoMediumHaptic();
			showingChordPreviews = true;
			cellToChordPos = new Vector3Int(x, y, 0);
		}

		private void HideAnyChordPreviews()
		{
			showingChordPreviews = false;
			cellToChordPos = null;
		}

		/// <summary>
		/// Toggles the flag, refusing dug cells. Removing a flag also clears needsUnflagging, so
		/// the unflag toast stops tracking that cell.
		/// </summary>
		private void Flag(Cell cell, int x, int y, bool isDirectUserInput = false)
		{
			if (cell.digged)
			{
				if (isDirectUserInput)
					LogNotice($"cant flag {x},{y}, it's already digged");
				return;
			}

			cell.flagged = !cell.flagged;
			if (!cell.flagged)
				cell.needsUnflagging = false;
			BoardState.SetCell(x, y, cell);

			if (cell.flagged)
				PlayFlagSound();

			UpdateMinesRemainingText();
			SaveState();
		}

		/// Dig the cell that's under the pointer
		private void Reveal()
		{
			var cellInf = GetCellForMousePos();
			if (cellInf == null)
				return;

			if (HapticOnAnyDig && !cellInf.data.digged && !cellInf.data.flagged)
				this.DoLightHaptic();

			Tap(BoardState, cellInf);
		}

		/// <summary>
		/// The order matters: count the move, award any bonus hint, guard the first move, check for
		/// a mine, reveal, flood, save, then check for a win. Flagged and dug cells return before
		/// the move count, so they never count as moves.
		/// </summary>
		private void Tap(Grid2D<Cell> boardState, Grid2D<Cell>.CellInf cellInf)
		{
			if (cellInf == null || gameover)
				return;

			if (flagging)
			{
				LogNotice("cant tap while flagging");
				return;
			}

			LogNotice($"tap {cellInf.x},{cellInf.y} {cellInf.data.type}");

			var cell = cellInf.data;

			/// Can't tap flagged tiles
			if (cell.flagged)
			{
				cantTapFlagToast.Show();
				return;
			}

			if (cell.digged)
			{
				if (digNumberSquaresToo)
				{
					this.DoMediumHaptic();//light impact is too subtle
					DoDigEffect(cell);
				}
				return;
			}

			MoveN++;
			// Example: with an interval of 5, MoveN 5 gives a hint and the interval becomes 6 if
			// the max allows. The test is divisibility, so MoveN 6 then gives another hint.
			if (MoveN > 0 && CurrentExtraHintEvery > 0 && MoveN % CurrentExtraHintEvery == 0)
			{
				NumHintsRemaining++;
				if (CurrentExtraHintEvery < GetSettings().extraHintEveryMax)
					CurrentExtraHintEvery++;
				UpdateHintButton();
			}

			/// Handle the classic initial tap: the first dig is never a mine
			if (MoveN == 0)
			{
				// Rebuilds the layout until the tapped cell is not a mine. GenerateCells replaces
				// every cell, including any flags placed earlier, so the cell is read again
				// afterwards.
				while (board.CellAt(cellInf.x, cellInf.y).type == CellType.MINE)
				{
					LogWarning("regenerating board cos you tapped a bomb first cell");
					board = new Board(width, height, mineCount);
					GenerateCells();
				}
				cell = GetCell(cellInf.x, cellInf.y);
				LogNotice("first click " + cellInf.x + "," + cellInf.y + " is " + cell.type);
			}

			if (cell.type == CellType.MINE)
			{
				Explode(cell);
				return;
			}

			// Set cell as digged
			Reveal(cell, cellInf.x, cellInf.y);

			// Floods from a freshly read cell, because the Reveal above has just written digged
			// into the grid.
			if (cell.type == CellType.EMPTY)
				Flood(GetCell(cellInf.x, cellInf.y), null);

			SaveState();

			CheckWinCondition();
		}

		/// <summary>
		/// A timer callback. While the toast is shown, it clears marks on cells the player has
		/// unflagged and hides the toast once no flagged marked cell is left. Otherwise it shows
		/// the toast for the first flagged marked cell found.
		/// </summary>
		private void CheckForNeedToUnflagToast()
		{
			if (needToUnflagToast.IsShown)
			{
				/// check they haven't unflagged it yet
				var stillNeeded = false;
				foreach (var ci in BoardState.All)
				{
					var cell = ci.data;
					if (cell.needsUnflagging && !cell.flagged)
					{
						cell.needsUnflagging = false;
						BoardState.SetCell(ci.x, ci.y, cell);
					}
					else if (cell.needsUnflagging)
						stillNeeded = true;
				}
				if (!stillNeeded)
					needToUnflagToast.Hide();
			}
			else
			{
				foreach (var ci in BoardState.All)
				{
					var cell = ci.data;
					if (cell.needsUnflagging && cell.flagged)
					{
						if (!needToUnflagToast.IsShown)
							needToUnflagToast.Show(ci.x, ci.y);
					}
				}
			}
		}
		
		/// <summary>
		/// Example: 10 mines and 3 flags gives "7/10". More flags than mines makes the first number
		/// negative.
		/// </summary>
		private void UpdateMinesRemainingText()
		{
			int flags = 0;
			foreach (var cell in AllCells)
				if (cell.data.flagged)
					flags++;
			minesRemainingText.text = $"{mineCount - flags}/{mineCount}";
		}

		private Vector3 GetWorldCoordsForCell(Cell cell) => GetWorldCoordsForCell(cell.x, cell.y);
		
		private Vector3 GetWorldCoordsForCell(int x, int y)
		{
			// If the grid reference is missing, Awake runs again before the lookup.
			if (!grid)
				Awake();
			
			return grid.GetCellCenterWorld(new Vector3Int(x, y, 0));
		}

		/// <summary>
		/// For each node, reveals its empty neighbours, clearing any flag on them and marking those
		/// cells needsUnflagging, and then reveals the node cell itself.
		/// </summary>
		private void ApplyNodes(List<Node> nodes)
		{
			Logger.Assert(!gameover);

			foreach (var node in nodes)
			{
				// we dig all empties around this node, cos flood isn't guaranteed to operate on all the cells
				foreach (var nbr in AllNeighbours(node.x, node.y))
				{
					var nCell = nbr.data;
					if (nCell.type != CellType.EMPTY) continue;
					// needsUnflagging is just feedback to help players out, it doesn't guarantee all mis-flagged locations are covered
					nCell.needsUnflagging |= nCell.flagged;
					nCell.flagged = false;
					
					Logger.Assert(!nCell.flagged);
					Reveal(nCell, nbr.x, nbr.y);
				}

				/// reveal the middle node cell too
				Reveal(GetCell(node.x, node.y), node.x, node.y);
			}
			
			UpdateMinesRemainingText();
		}

		/// <summary>
		/// Does nothing on a dug cell. Otherwise it sets digged, writes the cell back, and plays
		/// the effect and a sound chosen by type. Mine and win handling stay with the callers.
		/// </summary>
		private void Reveal(Cell cell, int x, int y)
		{
			if (cell.digged)
				return;

			cell.digged = true;
			BoardState.SetCell(x, y, cell);

			DoDigEffect(cell);

			switch (cell.type)
			{
				case CellType.MINE:
					this.PlayAudio(mineSound);
					break;
				case CellType.EMPTY:
					this.PlayAudio(clearSound);
					break;
				default:
					numberSound.Play();
					break;
			}
		}

		/// Called every time an empty tile is dug, from which it recursively expands to its neighbours
		private void Flood(Cell cell, [Optional] Vector3Int? origCellPos)
		{
			Logger.Assert(cell.type != CellType.MINE);

			foreach (var ci in AllNeighbours(cell.x, cell.y))
			{
				var c = ci.data;
				
				if (c.digged || c.flagged) continue;
				
				// the cell we flooded from is already handled
				if (origCellPos != null && ci.x == origCellPos.Value.x && ci.y == origCellPos.Value.y) continue;
				
				if (c.type == CellType.EMPTY)
				{
					/// Give a slight pause to reveals along the flood
					StartCoroutine(AfterSeconds(floodDelayStep, () =>
					{
						var current = GetCell(c.x, c.y);
						if (current.digged || current.flagged)
							return;

						if (HapticOnRevealOfEmpty)
						{
							if (HapticOnRevealOfEmptyIsMedium)
								this.DoMediumHaptic();
							else
								this.DoHeavyHaptic();
						}

						Reveal(current, c.x, c.y);
						// Passes this cell's position so the child's flood skips its parent.
						Flood(current, new Vector3Int(cell.x, cell.y, 0));
						if (!gameover)
							CheckWinCondition();
					}));
				}
				else
				{
					/// Give a slight pause to number reveals along the flood
					StartCoroutine(AfterSeconds(floodDelayStep * 2, () =>
					{
						var current = GetCell(c.x, c.y);
						if (current.digged || current.flagged)
							return;

						Reveal(current, c.x, c.y);
						if (!gameover)
							CheckWinCondition();
					}));
				}
			}
		}

		/// <summary>
		/// Each dig instantiates its own particle object and destroys it after the effect's main
		/// duration.
		/// </summary>
		private void DoDigEffect(Cell cell)
		{
			var effect = Instantiate(digEffect, GetWorldCoordsForCell(cell), Quaternion.identity);
			effect.Play();
			Destroy(effect.gameObject, effect.main.duration);
		}

		/// <summary>
		/// gameover is set first, so Tap returns early and pending flood callbacks skip their win
		/// checks. Wrong flags are relabelled, other covered mines explode one after another, then
		/// the loss is reported.
		/// </summary>
		private void Explode(Cell cell)
		{
			gameover = true;

			LogNotice($"exploded: {cell.x},{cell.y}");

			this.PlayAudio(mineSound);
			ExplodeOne(cell);

			var log = new PrefixedLog();
			var delay = explodeDelayStep;

			// Reveal all other mines and incorrectly flagged cells
			foreach (var ci in AllCells.ToList())
			{
				if (ci.x == cell.x && ci.y == cell.y)
					continue;

				var c = ci.data;
				if (c.flagged)
				{
					if (c.type != CellType.MINE)
					{
						// Marks a flag placed on a safe cell as WRONG so it can be shown as a
						// mistake.
						c.type = CellType.WRONG;
						SaveCell(c);
					}
					continue;
				}

				if (c.type != CellType.MINE || c.digged)
					continue;

				// Explode all mines `explodeDelayStep` interval from each other
				StartCoroutine(AfterSeconds(delay, () =>
				{
					ExplodeOne(c);
					log.PrefixedDebugLog($"after explode {c.x},{c.y}");
				}));
				delay += explodeDelayStep;
			}

			Loser();

			UpdateStats(false);
		}

		/// <summary>
		/// Shows the explosion, then after 0.5 seconds removes it and uncovers the cell.
		/// </summary>
		private void ExplodeOne(Cell c)
		{
			LogNotice("explode " + c.x + "," + c.y);

			var mineExplode = Instantiate(explodeEffect, GetWorldCoordsForCell(c), Quaternion.identity);

			StartCoroutine(AfterSeconds(0.5f, () =>
			{
				Destroy(mineExplode);
				ReallyExplode(c);
			}));
		}

		/// <summary>
		/// Re-reads the cell from the grid, because its state may have changed during the 0.5
		/// second delay.
		/// </summary>
		private void ReallyExplode(Cell cell)
		{
			var current = GetCell(cell.x, cell.y);

			// Don't reveal twice
			if (current.digged)
			{
				LogNotice("----wanted to explode but it was already digged----");
				return;
			}

			current.digged = true;
			SaveCell(current);
			DoDigEffect(current);
		}

		/// <summary>
		/// Compiles only under these symbols, and calls to it vanish elsewhere. It runs at most
		/// once per MoveN value.
		/// </summary>
		[Conditional("DEVELOPMENT_BUILD"), Conditional("BETA_BUILD"), Conditional("UNITY_EDITOR")]
		private void CheckSolverOK()
		{
			if (MoveN < 0 || MoveN == lastCheckedMoveN)
				return;
			lastCheckedMoveN = MoveN;

			// the solver must never suggest digging a mine
			var hint = CalculateHint();
			if (hint == null)
				return;

			foreach (var node in hint.Value.nodes)
			{
				if (GetCell(node.x, node.y).type == CellType.MINE)
				{
					LogWarning("======= bug met! =========");
					LogError($"solver suggested digging a mine at {node.x},{node.y} " + DumpState());
				}
			}
		}

		/// <summary>
		/// Counts mines from board and dug cells from BoardState. The game is won once their sum
		/// covers the grid: for 9x9 with 10 mines, 71 dug cells plus 10 mines reaches 81. Callers
		/// must check gameover first, because of the assert.
		/// </summary>
		private void CheckWinCondition()
		{
			Logger.Assert(!gameover);
			
			var boardState = BoardState;
			var numMines = 0;
			var digged = 0;
			foreach (var ci in boardState.All)
			{
				var cell = ci.data;

				/// Is a mine
				var board_mine = board.CellAt(cell.x, cell.y).type == CellType.MINE;
				if (board_mine)
					numMines++;

				if (cell.digged)
				{
					digged++;
				}
			}

			/// Win!
			if (digged + numMines >= width * height)
			{
				this.PlayAudio(winSound);
				gameover = true;
				Victory();
				UpdateStats(true);
				CheckSolverOK();
			}
		}

		private void ReportStats() {
			UpdateStats(false);
		}

		private void UndoStatsFail() {
			logUpdatesToWinCount = false;
		}
		
		/// <summary>
		/// Reports to leaderboards only on success. Fastest time is reported only when the time is
		/// above 1000.
		/// </summary>
		private void UpdateStats(bool succeeded) {
			logUpdatesToWinCount = succeeded;
			var time = TimeSoFarOnThisPuzzle;
			if (succeeded)
			{
				LogNotice($"UpdateStats {succeeded} {diff} {HintsUsed} {time}");
				ApplicationUI.Leaderboard.ReportLeaderboardProgressUsingGenericId(Leaderboards.GENERIC_ID_NUM_MINESWEEPER_DIFF_WINS(diff), 1);
				ApplicationUI.Leaderboard.ReportLeaderboardProgressUsingGenericId(Leaderboards.GENERIC_ID_MINESWEEPER_FEWEST_HINTS_USED(diff), HintsUsed);
				if (time > 1000)
					ApplicationUI.Leaderboard.ReportLeaderboardProgressUsingGenericId(
						Leaderboards.GENERIC_ID_MINESWEEPER_FASTEST_TIME(diff), time, false);
			}
		}

		/// <summary>
		/// Sets both normal and highlighted colours. GetBackground reads the highlighted one, so a
		/// colour set here reads back unchanged.
		/// </summary>
		private void SetBackground(Button b, Color c)
		{
			var cs = b.colors;
			cs.normalColor = c;
			cs.highlightedColor = c;
			b.colors = cs;
		}

		private Color GetBackground(Button b) => b.colors.highlightedColor;

		/// <summary>
		/// Does nothing when the value is unchanged. The selected button gets its mode colour. The
		/// other button gets back its first-captured colours, or the shared unselected colour,
		/// depending on restoreOriginalColorWhenButtonsUnselected.
		/// </summary>
		private void SetFlagging(bool newValue)
		{
			if (flagging != newValue)
			{
				flagging = newValue;

				LogNotice("setting button colours");

				if (!origButtonColorsSet)
				{
					origButtonColorsSet = true;
					origFlagButtonColors = flagButton.colors;
					origShovelButtonColors = shovelButton.colors;
					origFlagButtonBgColor = GetBackground(flagButton);
					origShovelButtonBgColor = GetBackground(shovelButton);
				}
				
				if (flagging)
				{
					SetBackground(flagButton, flagButtonColorWhenFlagging);
					if (restoreOriginalColorWhenButtonsUnselected)
					{
						shovelButton.colors = origShovelButtonColors;
						// A CrossFadeColor duration of 0 applies the colour at once instead of
						// fading.
						shovelButton.image.CrossFadeColor(origShovelButtonBgColor, 0, true, false);
					}
					else
						SetBackground(shovelButton, unselectedButtonsBackgroundColor);
				}
				else
				{
					SetBackground(shovelButton, shovelButtonColorWhenNotFlagging);
					if (restoreOriginalColorWhenButtonsUnselected)
					{
						flagButton.colors = origFlagButtonColors;
						flagButton.image.CrossFadeColor(origFlagButtonBgColor, 0, true, false);
					}
					else
						SetBackground(flagButton, unselectedButtonsBackgroundColor);
				}

				if (flagging)
					PlayFlagSound();
			}
		}

		private void PlayFlagSound()
		{
			this.PlayAudio(flagSound);
		}

		/// When flag button is tapped, toggle flagging
		public void OnFlagTapped()
		{
			SetFlagging(!flagging);
		}

		public void OnShovelTapped()
		{
			SetFlagging(false);
		}

		/// A game left unfinished gets a slot, so it is resumed when it opens again.
		protected override void GameIsAboutToExit()
		{
			// The slot stores the difficulty name. InitNewBoard only checks whether it is
			// non-null, and a finished game leaves no slot.
			State.gameSaveSlot = gameover ? null : diff.ToString();
			SaveState();
		}
		
		// A game paused or ended with the app comes back as one left.
		protected override void GameIsAboutToPause()
		{
			GameIsAboutToExit();
		}
		
		// ========================= AB testing:
		private int HapticAbValue { get; set; }
		
		private bool HapticOnChordingReadyToApply => HapticAbValue == 1; //1 is arbitrary
		private bool HapticOnAnyDig => HapticAbValue == 2;//2 is arbitrary
		private bool HapticOnRevealOfEmpty => HapticAbValue == 3 || HapticAbValue == 4;
		private bool HapticOnRevealOfEmptyIsMedium { get; set; }

		/// <summary>
		/// Out-of-range values are forced to 0, with reportedBadAbValue set so the debug text can
		/// say so. Values 3 and 4 also pick medium or heavy haptics for empty reveals.
		/// </summary>
		private void DoAbSettingsInit()
		{
			reportedBadAbValue = false;
			if (HapticAbValue is < 0 or > 4)
			{
				reportedBadAbValue = true;
				HapticAbValue = 0;
			}
			
			switch (HapticAbValue)
			{
				case 0:
					LogNotice($"HapticAbValue: {HapticAbValue}, so we don't play any custom haptics at all");
					break;
				case 1:
					LogNotice($"HapticAbValue: {HapticAbValue}, so we play custom haptics on chording ready at all");
					break;
				case 2:
					LogNotice($"HapticAbValue: {HapticAbValue}, so we play custom haptics on digging at all");
					break;
				case 3:
				case 4:
					HapticOnRevealOfEmptyIsMedium = HapticAbValue == 3;
					LogNotice($"HapticAbValue: {HapticAbValue}, so we play {((HapticOnRevealOfEmptyIsMedium) ? "medium normal" : "heavy")} custom haptics on empty cells");
					break;
			}
		}

		/// <summary>
		/// Adds a debug entry that shows the current value and steps it through 0, 1, 2, 3, 4 and
		/// back to 0 on each press, then refreshes the debug UI.
		/// </summary>
		[Conditional("USING_SR_DEBUGGER")]
		private void AddAbSettingsToDebugOptions(DebugOptions.Category settings)
		{
			Func<string> get;

			get = () =>
			{
				var description = HapticAbValue switch
				{
					0 => "Do no extra haptics",
					1 => "Extra medium impact on chording ready",
					2 => "Extra light impact on any dig reveal",
					3 => "Extra medium normal on empty only",
					4 => "Extra heavy on empty only",
					_ => "",
				};
				var text = (HapticAbValue == 0) ? "Choose some value..." : $"{HapticAbValue} - " + description;
				return text + (reportedBadAbValue ? "\n(Can't have that value - editor prevents it, so in device we just set it to \"Do Nothing\")" : "");
			};
			settings.Add("HapticAbValue", get, null, _ =>
			{
				HapticAbValue = HapticAbValue switch
				{
					0 => 1,
					1 => 2,
					2 => 3,
					3 => 4,
					4 => 0,
					_ => 0,
				};
				DebugOptions.instance.ResetUI();
			});
		}
		// ========================
	}
	
}
