/*
 * Runs a single-player block-placement puzzle on an 8×8 board of slots. It builds the board, deals
 * three pieces into a tray, places dropped pieces, clears full rows and columns for points, and
 * detects when no piece fits. Start calls Setup, which sorts the piece catalogue by difficulty,
 * loads any save, builds the grid and either redeals the saved tray shapes or deals a fresh tray.
 * During play, drag code calls PreviewPiece and CheckPiece. Place writes the piece into the slots,
 * scores it through CheckScore and Streak, deals a new tray once the tray is empty, and saves.
 * After each board change, UpdatePiecesAvailability flags the pieces that still fit; when none
 * fits, a delayed and generation-checked routine ends the game.
 */
using NaughtyAttributes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using CalveNor.SyviRex;
using DG.Tweening;
using TMPro;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    public class BlockPuzzleController : LevelControllerExt
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy only while it still refers to this controller.
        /// </summary>
        public static BlockPuzzleController instance;

        #region Variables
        #region Grid
        public Camera myCamera;
        public GameObject tile;
        public Color color1, color2;
        public Transform gridParent;
        /// <summary>
        /// Gap between cells as a fraction of a cell. The board step and the tray tile spacing are
        /// both (1 + gridDistance) cells, so with 0.1 the cell centres sit 1.1 cells apart.
        /// </summary>
        public float gridDistance;
        public float margin; // margin around the grid
        public float maxScale;
        /// <summary>
        /// Set to maxScale by CreateGrid. It is the world size of one cell and is shared by slot
        /// positions, the frame and the tray pieces.
        /// </summary>
        float scale;
        /// <summary>
        /// Indexed [row, column]. CreateGrid builds a new array each time, so an array returned
        /// earlier by GetSlots goes stale after TotalClear.
        /// </summary>
        Slot[,] slots;
        #endregion
        #region Highlight and score preview
        /// <summary>
        /// Slots lit by the current drag preview. The list is kept so ClearHighlight can turn
        /// exactly those slots off.
        /// </summary>
        List<Slot> highlight;
        HashSet<Slot> scoreHighlight;
        #endregion
        #region Piece
        [SerializeField] List<PieceInfo> pieces;
        [SerializeField] List<Grid> grids;
        [SerializeField] GameObject piecePrefab;
        [SerializeField] GameObject pieceTilePrefab;
        /// <summary>
        /// Pieces dealt and not yet placed. An empty list means the tray is used up.
        /// </summary>
        public List<Piece> alivePieces;
        [SerializeField] Transform left, middle, right;
        [SerializeField] Transform frameTop, frameBottom;
        [SerializeField, Range(0, 1)] float pieceHeightRate;
        #endregion
        public GameObject gameOver;
        #region Spawn Pieces Animation
        [Header("Spawn Pieces Settings")]
        public float spawnDuration;
        public AnimationCurve spawnCurve;
        #endregion
        #region Score
        [Header("Score")]
        public Canvas scoreCanvas;
        public RectTransform scoreRectTransform;
        public float scoreTopDistance;
        public float distanceTextGrid;
        /// <summary>
        /// Number of consecutive clearing moves. Streak reloads it from PlayerPrefs and writes it
        /// back, and FillTrackingInf adds it to the tracking data.
        /// </summary>
        int streak;
        #endregion
        #region Background
        [Header("Background")]
        public GameObject frame;
        #endregion
        #region Score Animation
        [Header("Score Animation")]
        public float delayBeforeAnimation;
        public float delayBetweenPops;
        public GameObject solveParticle;
        #endregion
        #region Streak
        List<PieceInfo> easyPieces;
        List<PieceInfo> mediumPieces;
        List<PieceInfo> hardPieces;
        [Header("Streak Settings")]
        public GameObject streakObject;
        public TMP_Text streakText;
        public Color[] streakColors;
        public float[] streakSizes;
        public float streakScaleDuration;
        public float streakStayDuration;
        public float streakFadeDuration;
        public AnimationCurve streakScaleCurve;
        IEnumerator streakRoutine;
        #endregion
        #region Combo Settings
        [Header("Combo Settings")]
        public Color comboColor;
        #endregion
        #region Game Over Animation
        [Header("Game Over Animation")]
        public RectTransform textRectTransform;
        public GameObject newScoreObject, noNewScoreObject;
        public TMP_Text newScoreText;
        public float durationBeforeFadeOut, fadeOutDuration;
        public AnimationCurve fadeOutCurve;
        public float uiFadeOutDuration;
        public TMP_Text scoreText;
        public GameObject[] easyElement, mediumElement, hardElement;
        public Image badge;
        public TMP_Text scoreBadge;
        public TMP_Text scoreDaily, scoreWeekly, scoreMonthly, scoreAllTime;
        #endregion
        #region Sounds
        [Header("Sounds")]
        public AudioClip pickPieceSound;
        public AudioClip dropPieceSound;
        public AudioClip returnPieceSound;
        public AudioClip normalScoreSound;
        public AudioClip comboScoreSound;
        public AudioClip streakScoreSound;
        public AudioClip gameOverSound;
        #endregion
        #region Strings
        [Header("Strings")]
        public StringaTradotta streakString;
        public StringaTradotta comboString;
        #endregion
        /// <summary>
        /// Set as soon as the game-over routine starts. It blocks further game-over attempts, and
        /// it is saved so that the finished board is not restored.
        /// </summary>
        bool gameIsFinished;
        StateLoader stateLoader;
        #region Auto Solve Variables
        int numClearingMoves;
        bool doingAutoSolve;
        Timer timeSinceLastSolve;
        int extraLivesUsed;
#pragma warning disable CS0649
        public SmartToast needToDragToast;
#pragma warning restore CS0649
        #endregion
        #endregion

        /// <summary>
        /// Filled by DeserializeState during LoadState, then read by CreateGrid and Setup. It holds
        /// only slot flags and tray shapes, with no colours.
        /// </summary>
        StateInf loadedState;
        /// <summary>
        /// Generation counter for game-over checks. Each scheduled check captures the value after
        /// its own increment, and only the newest check may end the game.
        /// </summary>
        int tryGameOverN;
        bool doingScoreAnimation;

        // The board is Rows x Columns slots.
        public const int Rows = 8, Columns = 8;
        /// <summary>
        /// Guards CreatePiece, so nothing is dealt before Setup has sorted the pieces and built the
        /// grid.
        /// </summary>
        bool scene1Setuped;
        // Board confusion is not part of this game; Piece clears it.
        public bool confuseSent;
        public HolderController holderController = new HolderController();
        public UserConfig userConfig = new UserConfig();
        public int latestSecondBoardScoreChange;
        public bool isEasyMode => diff == Shared.NPlayers.Difficulty.Easy;
        public bool isHardMode => diff == Shared.NPlayers.Difficulty.Hard;
        SpriteRenderer prefabSprite => pieceTilePrefab.GetComponent<SpriteRenderer>();

        public enum GameDifficulty
        {
            EASY,
            MEDIUM,
            HARD,
        }

        /// <summary>
        /// The player's bests and choices.
        /// </summary>
        [Serializable]
        public class UserConfig
        {
            public ScoreController.ScoreType previousScoreType;
            public int dailyHighscore, weeklyHighscore, monthlyHighscore, allTimeHighscore;
            public GameDifficulty difficulty;
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            alivePieces = new List<Piece>();
            highlight = new List<Slot>();
            scoreHighlight = new HashSet<Slot>();
        }

        /// <summary>
        /// Exit and pause both save the board, the tray shapes and the score. SaveState writes
        /// nothing until the grid exists.
        /// </summary>
        protected override void GameIsAboutToExit()
        {
            SaveState();
        }

        protected override void GameIsAboutToPause()
        {
            SaveState();
        }

        protected override void FillTrackingInf(Dictionary<string, object> inf)
        {
            base.FillTrackingInf(inf);
            inf["streak"] = streak;
        }

        public override bool CanRestart()
        {
            return true;
        }

        /// <summary>
        /// A game that has scored nothing counts as untouched.
        /// </summary>
        public override bool GameHasDoneSomething() => score > 0;

        protected override void Restart()
        {
            base.Restart();
            RestartGame();
        }

        #region Methods

        #region Restarting
        /// <summary>
        /// The order matters. Coroutines stop first, so a pending game-over check or pop animation
        /// cannot act on the rebuilt board. Then TotalClear makes new slots, the old tray is
        /// destroyed, the saved state is wiped and a tray that fits is dealt. The streak in
        /// PlayerPrefs is not reset here.
        /// </summary>
        void RestartGame()
        {
            StopAllCoroutines();
            TotalClear();
            foreach (Piece piece in alivePieces)
                Destroy(piece.gameObject);
            alivePieces.Clear();
            score = 0;
            gameIsFinished = false;
            gameOver.SetActive(false);
            stateLoader.ClearState();
            CreatePieces(true);
        }
        #endregion

        // The cells of the piece from the slot under its cell (0, 0): in the board and free.
        bool CanPlace(Slot slot, PieceInfo pieceInf)
        {
            foreach (Vector2Int cell in pieceInf.shape)
            {
                // Shape cells are (x = column, y = row) offsets from the anchor slot. Example: an
                // anchor at row 6 with the cell (0, 2) reaches row 8, which is off an 8-row board,
                // so the piece does not fit there.
                int row = slot.row + cell.y, column = slot.column + cell.x;
                if (row < 0 || row >= Rows || column < 0 || column >= Columns || !slots[row, column].IsAvailable())
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tries every slot as the anchor and stops at the first fit.
        /// </summary>
        bool CanPlaceAnywhere(PieceInfo pieceInf)
        {
            foreach (Slot slot in slots)
                if (CanPlace(slot, pieceInf))
                    return true;
            return false;
        }

        public bool CheckAvailable(Piece piece)
        {
            return CanPlaceAnywhere(piece.Data);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Only a reference that still points here is cleared, so a newer controller that has
            // already taken over keeps its own.
            if (instance == this)
                instance = null;
        }

        public override void Start()
        {
            base.Start();
            Setup();
        }

        public Slot[,] GetSlots()
        {
            return slots;
        }

        /// <summary>
        /// Must run before anything is dealt. It marks the scene ready, splits the catalogue by
        /// difficulty, loads the save, builds the grid and frame, then restores the tray or deals a
        /// new one.
        /// </summary>
        void Setup()
        {
            scene1Setuped = true;
            easyPieces = pieces.FindAll(p => p.difficulty == Shared.NPlayers.Difficulty.Easy);
            mediumPieces = pieces.FindAll(p => p.difficulty == Shared.NPlayers.Difficulty.Medium);
            hardPieces = pieces.FindAll(p => p.difficulty == Shared.NPlayers.Difficulty.Hard);
            stateLoader = new LevelControllerExtStateLoader(this);
            bool loaded = LoadState();
            CreateGrid(loaded);
            AdjustBackground();
            // No save, or a save with an empty tray, gets a fresh tray that fits the board.
            if (!loaded || loadedState.alivePieces.Count == 0)
            {
                CreatePieces(true);
                return;
            }
            // The tray comes back as it was left: each piece dealt from its own shape alone.
            List<PieceInfo> allPieces = pieces;
            Transform[] spots = { left, middle, right };
            for (int i = 0; i < loadedState.alivePieces.Count; i++)
            {
                // The catalogue is swapped for a one-item list holding the saved shape, so
                // CreatePiece's random pick can only land on that shape. If that shape no longer
                // fits, the ensureCanPlace fallback still returns the same one-item list. The full
                // catalogue is put back after the loop.
                pieces = new List<PieceInfo> { allPieces.Find(p => p.shape.SequenceEqual(loadedState.alivePieces[i].positions)) };
                DealPiece(spots[i].position, true);
            }
            pieces = allPieces;
            // The restored tray is checked at once, so a saved board with no room left goes to
            // game over after the spawn delay.
            UpdatePiecesAvailability();
        }

        public override void Initialize()
        {
            // Passes false, so any game-over check starts without waiting spawnDuration.
            UpdatePiecesAvailability(false);
        }

        // The frame sits around the board.
        void AdjustBackground()
        {
            frame.transform.position = gridParent.position;
            // The board spans Max(Rows, Columns) steps of scale × (1 + gridDistance), and margin
            // is added on top. Example: scale 1, gridDistance 0.1 and margin 0.5 give 8 × 1.1 +
            // 0.5 = 9.3.
            frame.transform.localScale = Vector3.one * scale * (1 + gridDistance) * Mathf.Max(Rows, Columns) + Vector3.one * margin;
        }

        #region State handling
        /// <summary>
        /// The board and the score; a finished game is kept as finished, so it doesn't come back.
        /// </summary>
        public void SaveState()
        {
            if (slots != null)
                stateLoader.SaveState(SerializeState, gameIsFinished || ended, score);
        }

        bool LoadState()
        {
            // The score is taken from the save only when DeserializeState accepted the text.
            bool loaded = stateLoader.LoadState(DeserializeState, out int savedScore);
            if (loaded)
                score = savedScore;
            return loaded;
        }

        string SerializeState()
        {
            // Each slot stores only whether it is free or blocked, and each piece stores only its
            // shape. Colours are not stored, so restored blocks come back in color1.
            StateInf state = new StateInf { slots = new StateInf.SlotInf[Rows, Columns], alivePieces = new List<StateInf.AlivePieceInf>() };
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Columns; c++)
                    state.slots[r, c] = new StateInf.SlotInf { isFree = slots[r, c].isFree, isBlocked = slots[r, c].isBlocked };
            foreach (Piece piece in alivePieces)
                state.alivePieces.Add(new StateInf.AlivePieceInf { positions = piece.Data.shape });
            return JsonConvert.SerializeObject(state);
        }

        bool DeserializeState(string serializedStateString)
        {
            loadedState = JsonConvert.DeserializeObject<StateInf>(serializedStateString);
            // Text that parses to null or has no slot grid is rejected, and Setup then starts a
            // fresh game.
            return loadedState != null && loadedState.slots != null;
        }
        #endregion

        /// <summary>
        /// Slots in rows and columns around the grid parent, gridDistance apart at the scale, some
        /// blocked by the difficulty's layout; a loaded game puts its occupied and blocked slots back.
        /// </summary>
        void CreateGrid(bool loadedState)
        {
            // The step is the world distance between neighbouring slot centres.
            scale = maxScale;
            float step = scale * (1 + gridDistance);
            slots = new Slot[Rows, Columns];
            Board board = gridParent.GetComponent<Board>();
            board.scale = scale;
            board.grid.cellSize = new Vector3(step, step, 1f);
            board.container = gridParent;
            board.rows = board.maxRows = Rows;
            board.columns = board.maxColumns = Columns;
            board.slots = slots;
            board.isEasyMode = isEasyMode;
            board.isHardMode = isHardMode;
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Columns; c++)
                {
                    Slot slot = Instantiate(tile, gridParent).GetComponent<Slot>();
                    slot.name = r + "_" + c;
                    // Centres the board on gridParent, with offsets running from -(Columns - 1)/2
                    // to +(Columns - 1)/2 steps. With 8 columns, column 0 sits 3.5 steps left of
                    // centre and column 7 sits 3.5 steps right.
                    slot.transform.position = gridParent.position + new Vector3((c - (Columns - 1) / 2f) * step, (r - (Rows - 1) / 2f) * step);
                    // Alternating colours by the parity of (r + c) gives a checkerboard. The
                    // position passed in is (column, row).
                    slot.Setup((r + c) % 2 == 0 ? color1 : color2, new Vector2Int(c, r));
                    slots[r, c] = slot;
                }
            // The bool parameter shadows the field of the same name, so the saved data is read as
            // this.loadedState. A loaded board skips the difficulty layout because its blocked
            // slots come from the save.
            if (loadedState)
            {
                for (int r = 0; r < Rows; r++)
                    for (int c = 0; c < Columns; c++)
                    {
                        if (this.loadedState.slots[r, c].isBlocked)
                            slots[r, c].SetBlocked();
                        else if (!this.loadedState.slots[r, c].isFree)
                            Occupy(slots[r, c], color1);
                    }
                return;
            }
            // Layout cells are (column, row). If the difficulty has no layout, every slot stays
            // open.
            Grid layout = grids.Find(g => g.difficulty == diff);
            if (layout != null)
                foreach (Vector2Int cell in layout.configuration)
                    slots[cell.y, cell.x].SetBlocked();
        }

        // The slot holds a block of the colour.
        void Occupy(Slot slot, Color color)
        {
            slot.SetOccupied(false);
            slot.tile.gameObject.SetActive(true);
            slot.tile.image.color = color;
        }

        /// <summary>
        /// Highlights where the dragged piece would go, if it fits there.
        /// </summary>
        public void PreviewPiece(Slot slot, Piece piece)
        {
            // Clears the previous preview first, so a drag off the board or onto a spot where the
            // piece does not fit leaves nothing lit.
            ClearHighlight();
            if (slot == null || !CanPlace(slot, piece.Data))
                return;
            // The indexes are in range because CanPlace has just checked every cell.
            foreach (Vector2Int cell in piece.Data.shape)
                highlight.Add(slots[slot.row + cell.y, slot.column + cell.x]);
            Highlight(true);
        }

        /// <summary>
        /// Builds a piece object with a Pivot child at the given position, picks a shape for it,
        /// lays out its tiles and sets up its movement helper.
        /// </summary>
        public void CreatePiece(Vector3 position, bool ensureCanPlace = false)
        {
            if (!scene1Setuped)
                return;

            // This local piecePrefab is a new empty object, not the serialized prefab field.
            GameObject piecePrefab = new GameObject();
            piecePrefab.AddComponent<SpriteRenderer>();
            piecePrefab.transform.position = position;
            alivePieces.Add(piecePrefab.AddComponent<Piece>());
            // The piece is named by its 1-based count in alivePieces.
            alivePieces[alivePieces.Count - 1].gameObject.name = alivePieces.Count + "";
            alivePieces[alivePieces.Count - 1].Initialize(this);
            alivePieces[alivePieces.Count - 1].pivot = new GameObject().transform;
            alivePieces[alivePieces.Count - 1].pivot.transform.position = position;
            alivePieces[alivePieces.Count - 1].pivot.name = "Pivot";
            alivePieces[alivePieces.Count - 1].pivot.transform.SetParent(alivePieces[alivePieces.Count - 1].transform);

            // The candidates are the catalogue minus the shapes that PieceController reports as
            // already existing.
            List<PieceInfo> pieces = new List<PieceInfo>(this.pieces);
            pieces.RemoveAll(piece => PieceController.instance.Exists(piece));

            // Uses integer division. With one alive piece the threshold is 0, so single-block
            // shapes are always dropped for the first piece dealt. With three alive pieces the
            // threshold is 1.
            bool tooManySingleRemaining = pieces.FindAll(x => x.elements.Count == 1).Count >= alivePieces.Count / 2;

            if (tooManySingleRemaining)
            {
                pieces.RemoveAll(piece => piece.elements.Count == 1);
            }

            // Keeps only shapes that fit somewhere on the current board. If none fits, it falls
            // back to the whole catalogue, without the earlier filters, so a piece is still dealt
            // and the game-over check can end the game.
            if(ensureCanPlace)
            {
                List<PieceInfo> newList = new List<PieceInfo>();
                foreach (var pieceInf in pieces)
                    if (CanPlaceAnywhere(pieceInf))
                        newList.Add(pieceInf);
                pieces = newList;

                if (pieces.Count == 0)
                    pieces = new List<PieceInfo>(this.pieces);
            }

            int seed = UnityEngine.Random.Range(0, pieces.Count);
            alivePieces[alivePieces.Count - 1].Data = pieces[seed];
            // Lays one tile per cell of the width × height box and hides the tiles that the
            // shape's grid marks false.
            for (int j = 0; j < alivePieces[alivePieces.Count - 1].Data.height; j++)
            {
                for (int i = 0; i < alivePieces[alivePieces.Count - 1].Data.width; i++)
                {
                    GameObject piece = Instantiate(pieceTilePrefab, alivePieces[alivePieces.Count - 1].transform);

                    SpriteRenderer sr = piece.GetComponent<SpriteRenderer>();

                    if(sr != null)
                        piece.GetComponent<SpriteRenderer>().color = prefabSprite.getRealColor(alivePieces[alivePieces.Count - 1].Data.color);

                    if (alivePieces[alivePieces.Count - 1].Data.grid[i, j] == false)
                    {
                        piece.GetComponent<SpriteRenderer>().enabled = false;
                    }

                    // Tiles are spaced 1 + gridDistance apart in local units and shifted by (1 -
                    // size) / 2. With gridDistance 0 and width 3 this gives x = -1, 0, 1. After
                    // DealPiece scales the piece by scale, the spacing equals the board step.
                    piece.transform.localPosition = new Vector3(
                        i + gridDistance * i + (1 - alivePieces[alivePieces.Count - 1].Data.width) / 2.0f,
                        j + gridDistance * j + (1 - alivePieces[alivePieces.Count - 1].Data.height) / 2.0f,
                        0);
                    piece.transform.localScale = new Vector3(1, 1, 1);
                }
            }

            // The movement helper is then set as returning to its pivot, not headed to a slot and
            // not enlarged, with the piece and the pivot both at the spawn spot.
            alivePieces[alivePieces.Count - 1].Move = PieceController.MovePiece(
                alivePieces[alivePieces.Count - 1].Data, alivePieces[alivePieces.Count - 1].transform,
                alivePieces[alivePieces.Count - 1].gameObject, false);
            alivePieces[alivePieces.Count - 1].Hide(false);
            alivePieces[alivePieces.Count - 1].Move.returningToPivot = true;
            alivePieces[alivePieces.Count - 1].Move.toSlot = false;
            alivePieces[alivePieces.Count - 1].Move.enlarged = false;
            alivePieces[alivePieces.Count - 1].transform.position = position;
            alivePieces[alivePieces.Count - 1].Move.pivot.position = position;

            // The final move targets a point three units above the spawn spot, over one frame's
            // Time.deltaTime.
            position += new Vector3(0, 3, 0);
            alivePieces[alivePieces.Count - 1].Move.MoveForSeconds(position, position, Time.deltaTime, null);
            
        }

        /// <summary>
        /// Three new pieces in the tray, left, middle and right.
        /// </summary>
        public void CreatePieces(bool ensureCanPlace = false)
        {
            // Pieces are dealt left, middle, right, so the right-hand piece is the last in
            // alivePieces and becomes nextPiece3.
            foreach (Transform spot in new[] { left, middle, right })
                DealPiece(spot.position, ensureCanPlace);
            holderController.nextPiece3 = alivePieces[alivePieces.Count - 1];
            UpdatePiecesAvailability();
        }

        // A new piece in the tray, part of the game, at the board's scale.
        void DealPiece(Vector3 position, bool ensureCanPlace)
        {
            // Reparenting keeps the world position. The scale set afterwards makes a piece cell as
            // large as a board cell.
            CreatePiece(position, ensureCanPlace);
            alivePieces[alivePieces.Count - 1].transform.SetParent(transform, true);
            alivePieces[alivePieces.Count - 1].transform.localScale = Vector3.one * scale;
        }

        /// <summary>
        /// Marks which pieces fit somewhere; when none does, the game may be over.
        /// </summary>
        public void UpdatePiecesAvailability(bool needsToWaitPieceSpawn = true)
        {
            // The flags are recomputed against the current board before the game-over check reads
            // them.
            foreach (Piece piece in alivePieces)
                piece.isAvailable = CheckAvailable(piece);
            TryGameOver(needsToWaitPieceSpawn);
        }

        public void TryGameOver(bool needsToWaitPieceSpawn = true)
        {
            // Nothing is checked after the game has ended or while the tray is empty, and any
            // piece that fits cancels the check.
            if (gameIsFinished || alivePieces.Count == 0 || alivePieces.Exists(p => p.isAvailable))
                return;
            // Incrementing tryGameOverN makes every earlier pending check stale.
            StartCoroutine(TryGameOverRoutine(needsToWaitPieceSpawn ? spawnDuration : 0f, ++tryGameOverN));
        }

        IEnumerator FadeOutUI()
        {
            yield return new WaitForSeconds(uiFadeOutDuration);
        }

        /// <summary>
        /// The game is over: its sound, the score on the game-over panel, the result to the shell.
        /// </summary>
        IEnumerator DoGameOverCommon()
        {
            // Set first, so any check that runs during the waits below stops early.
            gameIsFinished = true;
            AudioController.PlaySound(gameOverSound);
            scoreText.text = score.ToString();
            gameOver.SetActive(true);
            // Saved with the finished flag before the waits, so leaving while the panel shows does
            // not bring this board back.
            SaveState();
            yield return new WaitForSeconds(durationBeforeFadeOut);
            yield return FadeOutUI();
            // Runs after durationBeforeFadeOut plus uiFadeOutDuration.
            Loser();
        }

        // A later call replaces this one; the game is over only if still no piece fits.
        IEnumerator TryGameOverRoutine(float initialDelay, int tryGameOverNAtTimeOfCall = -1)
        {
            yield return new WaitForSeconds(initialDelay);
            // Re-checks after the delay. A newer call, a finished game or any piece that now fits
            // ends this attempt. Example: a placement during the wait bumps tryGameOverN, so this
            // attempt exits even if the board is still full.
            if (tryGameOverNAtTimeOfCall != tryGameOverN || gameIsFinished || alivePieces.Exists(p => CheckAvailable(p)))
                yield break;
            yield return DoGameOverCommon();
        }

        /// <summary>
        /// A piece dropped over a slot is placed there if it fits, else it goes back to the tray.
        /// </summary>
        public void CheckPiece(Slot slot, Piece piece)
        {
            // When there is no slot under the drop, or Place refuses the piece, the piece goes
            // back through ReturnHome.
            if (slot != null && Place(slot, piece))
                return;
            piece.ReturnHome();
        }

        /// <summary>
        /// Full rows and columns clear: ten points a block, times the streak of clearing moves.
        /// </summary>
        public void CheckScore()
        {
            // Scans the whole board. A full row and a full column that cross both list their
            // shared slot; the HashSet removes the duplicate, and blocked slots are dropped so
            // they are never popped or scored.
            List<Slot> combo = CheckCombo(Vector2Int.zero, new Vector2Int(Columns - 1, Rows - 1));
            HashSet<Slot> slotsToPop = new HashSet<Slot>(combo.FindAll(slot => !slot.isBlocked));
            // Streak runs before scoring, so the multiplier already includes this move: the first
            // clearing move scores ×1 and the second in a row scores ×2. A placement that clears
            // nothing resets the streak to 0.
            Streak(gridParent.position, slotsToPop.Count > 0);
            if (slotsToPop.Count == 0)
                return;
            numClearingMoves++;
            // Example: a full row and a full column crossing, with no blocked slots, give 8 + 8 -
            // 1 = 15 slots. At streak 2 that scores 15 × 10 × 2 = 300 points.
            score += slotsToPop.Count * 10 * Mathf.Max(1, streak);
            AudioController.PlaySound(streak > 1 ? comboScoreSound : normalScoreSound);
            foreach (Slot slot in slotsToPop)
                slot.SetOccupied(true);
            // Pops start from whichever slot the set yields first. willSpawn is false because
            // Place deals the next tray itself.
            ScoreAnimation(slotsToPop, null, slotsToPop.First(), false);
        }

        public Slot GetClosestSlot(Vector2 position)
        {
            // Only slots closer than gridDistance × 5.85 count; with gridDistance 0.2 that is 1.17
            // units. If no slot is that close, the result is null, and CheckPiece treats the drop
            // as off the board.
            float min = gridDistance * 1.3f * 4.5f;
            Slot closestSlot = null;

            foreach (var slot in slots)
            {
                float dist = Vector3.Distance(slot.transform.position - new Vector3(0, 0, slot.transform.position.z),
                    new Vector3(position.x, position.y, slot.transform.position.z));

                if (dist < min)
                {
                    min = dist;
                    closestSlot = slot;
                }
            }

            return closestSlot;
        }

        /// <summary>
        /// Puts the piece on the board from the slot under its cell (0, 0), if it fits: a point a
        /// block, lines cleared, a new tray when the last piece is placed, and the game saved.
        /// </summary>
        public bool Place(Slot slot, Piece piece, bool justRestoringPiece = false)
        {
            if (!CanPlace(slot, piece.Data))
                return false;
            // The piece is written into the slots and removed before scoring, so CheckScore sees
            // its blocks and the tray count already excludes it.
            SetTiles(piece, slot);
            alivePieces.Remove(piece);
            Destroy(piece.gameObject);
            // Restoring a piece skips the sound, scoring, line checks, new tray and save.
            if (justRestoringPiece)
                return true;
            AudioController.PlaySound(dropPieceSound);
            // One point per block of the piece, before any line bonus.
            score += piece.Data.elements.Count;
            CheckScore();
            // The last piece of the tray triggers a new tray that fits the board. Otherwise the
            // remaining pieces are rechecked without the spawn delay.
            if (alivePieces.Count == 0)
                CreatePieces(true);
            else
                UpdatePiecesAvailability(false);
            SaveState();
            return true;
        }

        ScoreInformation GetScoreMessageColorSound(bool combo)
        {
            // Past the last entry the final colour is reused: streak 5 with three colours picks
            // index min(2, 4) = 2. Below streak 2 the combo message is returned.
            if (streak > 1)
                return new ScoreInformation(string.Format(streakString.ToString(), streak), streakColors[Math.Min(streakColors.Length - 1, streak - 1)], streakScoreSound);
            return new ScoreInformation(comboString.ToString(), comboColor, comboScoreSound);
        }

        public void Streak(Vector2 piecePosition, bool combo)
        {
            // Only one streak message runs at a time, because a new call stops the previous
            // coroutine.
            if (streakRoutine != null)
                StopCoroutine(streakRoutine);

            // Read from PlayerPrefs on every call, so the streak carries across restarts and
            // sessions.
            streak = PlayerPrefs.GetInt("Streak", 0);

            if (combo)
            {
                streak++;

                // The message appears only from the second consecutive clearing move. Its font
                // size comes from streakSizes, clamped to the last entry.
                if (streak > 1)
                {
                    CalveNorGameState.RecheckLevelComplete_gained_streak_higher_than(3, this);

                    streakText.fontSize = streakSizes[Math.Min(streakSizes.Length - 1, streak - 1)];
                    streakText.gameObject.SetActive(true);
                    streakRoutine = StreakRoutine(piecePosition, combo);
                    StartCoroutine(streakRoutine);
                }
            }
            else
            {
                streak = 0;
            }

            PlayerPrefs.SetInt("Streak", streak);
        }

        public IEnumerator StreakRoutine(Vector2 piecePosition, bool combo)
        {
            streakObject.transform.position = piecePosition;

            Color colorMessage = GetScoreMessageColorSound(combo).color;
            streakText.text = GetScoreMessageColorSound(combo).text.ToLower();
            streakText.color = colorMessage;

            // Shrinks the text to a quarter, and the tween grows it back fourfold to the size
            // Streak set, for example 40 → 10 → 40. The text then fades to transparent after
            // streakStayDuration.
            streakText.fontSize *= 0.25f;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() => GameController.instance.soundController.PlaySFX(GetScoreMessageColorSound(combo).audioClip));
            sequence.Append(streakText.DOFontSize(streakText.fontSize * 4, streakScaleDuration).SetEase(Ease.OutCubic));
            sequence.Append(streakText.DOColor(new Color(colorMessage.r, colorMessage.g, colorMessage.b, 0),
                streakFadeDuration).SetDelay(streakStayDuration));

            // DOTween kills a sequence when it completes by default, so the text is hidden after
            // the fade.
            yield return sequence.WaitForKill();

            streakText.gameObject.SetActive(false);
        }

        /// <summary>
        /// The slots of every full row and column between min and max (column, row); a blocked
        /// slot counts as full.
        /// </summary>
        public List<Slot> CheckCombo(Vector2Int min, Vector2Int max)
        {
            // A row counts as full when no slot in any column is free, whatever min.x is; columns
            // check every row in the same way. Full lines are added whole, so a slot where a full
            // row and a full column cross appears twice.
            List<Slot> result = new List<Slot>();
            for (int r = min.y; r <= max.y; r++)
                if (Enumerable.Range(0, Columns).All(c => !slots[r, c].isFree))
                    result.AddRange(Enumerable.Range(0, Columns).Select(c => slots[r, c]));
            for (int c = min.x; c <= max.x; c++)
                if (Enumerable.Range(0, Rows).All(r => !slots[r, c].isFree))
                    result.AddRange(Enumerable.Range(0, Rows).Select(r => slots[r, c]));
            return result;
        }

        /// <summary>
        /// The cleared slots pop in rings, nearest to pivotSlot first.
        /// </summary>
        public void ScoreAnimation(HashSet<Slot> slotsToPop, Piece piece, Slot pivotSlot, bool willSpawn)
        {
            Dictionary<int, List<Slot>> distSlot = new Dictionary<int, List<Slot>>();
            foreach (Slot slot in slotsToPop)
            {
                // Rings use the larger of the row gap and the column gap. With the pivot at row 3,
                // column 0, the slot at row 3, column 5 is in ring 5 and the slot at row 6, column
                // 1 is in ring 3.
                int dist = Math.Max(Math.Abs(slot.row - pivotSlot.row), Math.Abs(slot.column - pivotSlot.column));
                if (!distSlot.ContainsKey(dist))
                    distSlot[dist] = new List<Slot>();
                distSlot[dist].Add(slot);
            }
            StartCoroutine(ScoreAnimationRoutine(distSlot, willSpawn));
        }

        IEnumerator ScoreAnimationRoutine(Dictionary<int, List<Slot>> distSlot, bool willSpawn)
        {
            doingScoreAnimation = true;
            yield return new WaitForSeconds(delayBeforeAnimation);
            // Rings pop in order of rising distance, delayBetweenPops apart, and each slot runs
            // its own PopRoutine.
            foreach (int dist in distSlot.Keys.OrderBy(d => d))
            {
                foreach (Slot slot in distSlot[dist])
                    StartCoroutine(slot.PopRoutine());
                yield return new WaitForSeconds(delayBetweenPops);
            }
            // Waits one slot's scaleDownDuration, taken from the first list, so the last ring can
            // finish before the slots are reset.
            yield return new WaitForSeconds(distSlot.Values.First()[0].scaleDownDuration);
            // Only slots that are free again after the pop get their look reset and their block
            // hidden.
            foreach (Slot slot in distSlot.Values.SelectMany(list => list))
                if (slot.isFree)
                {
                    slot.Setup(slot.occupiedColor, slot.position);
                    slot.tile.gameObject.SetActive(false);
                }
            doingScoreAnimation = false;
            if (willSpawn)
                CreatePieces(true);
        }

        // The piece's blocks go into the board's slots.
        public void SetTiles(Piece piece, Slot slot)
        {
            // Uses the same (column, row) offsets as CanPlace. Place checks CanPlace before
            // calling this, so the indexes stay in range.
            foreach (Vector2Int cell in piece.Data.shape)
                Occupy(slots[slot.row + cell.y, slot.column + cell.x], prefabSprite.getRealColor(piece.Data.color));
        }

        public void Highlight(bool state)
        {
            foreach (Slot slot in highlight)
                slot.Highlight(state);
        }
        
        public void ClearHighlight()
        {
            // Lights are turned off before the list is emptied, so no slot is left lit.
            Highlight(false);
            highlight.Clear();
        }

        public void ScoreHighlight(bool state)
        {
            foreach (Slot slot in scoreHighlight)
                slot.ScoreHighlight(state);
        }

        public void ClearScoreHighlight()
        {
            ScoreHighlight(false);
            scoreHighlight.Clear();
        }

        // Every slot shows no block.
        public void ClearTiles()
        {
            foreach (Slot slot in slots)
                slot.tile.gameObject.SetActive(false);
        }

        // An empty board, blocked slots as the difficulty lays them.
        public void TotalClear()
        {
            // Destroys every slot and builds a new grid with the difficulty layout, which replaces
            // the slots array and the Board's references.
            ClearHighlight();
            ClearScoreHighlight();
            ClearTiles();
            foreach (Slot slot in slots)
                Destroy(slot.gameObject);
            CreateGrid(false);
        }

        public void ReturnToMenu()
        {
            BackButton();
        }

        #region Auto Helper
        bool ShouldDoAutoSolve()
        {
            return false;
        }

        void TrackAutoSolve(bool granted)
        {
        }

        IEnumerator AutoSolveRoutine()
        {
            return null;
        }
        #endregion
        #endregion

        /// <summary>
        /// Text, colour and sound of one score message, built by GetScoreMessageColorSound.
        /// </summary>
        struct ScoreInformation
        {
            public string text;
            public Color color;
            public AudioClip audioClip;

            public ScoreInformation(string text, Color color, AudioClip audioClip)
            {
                this.text = text;
                this.color = color;
                this.audioClip = audioClip;
            }
        }

        /// <summary>
        /// JSON shape of a save: slot flags in a [Rows, Columns] array plus the shape cells of each
        /// tray piece.
        /// </summary>
        class StateInf
        {
            public struct SlotInf
            {
                public bool isFree;
                public bool isBlocked;
            }
            public class AlivePieceInf
            {
                public List<Vector2Int> positions;
            }

            public SlotInf[,] slots;
            public List<AlivePieceInf> alivePieces;
        }
    }
}
