/*
 * Runs a two-player or versus-computer chess game on top of a shared chess core and engine, where
 * Blue is white and is the computer's side. Initialize creates two state loaders and sets up the
 * core, then loads the undo progress and any saved game before DoPostLoad rebuilds the pieces and
 * lets the computer move if it is Blue's turn. Every move ends in ChangeTurn, which swaps sides,
 * earns undos on a move milestone, detects the end, rolls the two undo snapshots and saves. The
 * game is saved as JSON holding the board as FEN with counters and the last move, and the undo
 * allowance is saved apart from it.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using TMPro;

using CalveNor.SyviRex;
using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Chess2.Engine;

namespace CalveNor.TwoPlayers.Chess2 {
    using ChessSquare = Chess2Square;

    public class ControllerChess2 : LevelControllerExt, ChessGameI {
        [JsonObject(MemberSerialization.OptOut)]
        private class StateInf {
            public string fenString;
            public int redPieces, bluePieces, numMoves;
            public SerializableVector2Int lastMoveFrom, lastMoveTo;
        }
        [JsonObject(MemberSerialization.OptOut)]
        private class OverallProgressStateInf {
            public int numUndosRemaining, numMovesSinceLastUndoGranted;
        }
        
        internal const bool BOT_VS_BOT = false;
        public Player player;
        private Player fullPlayer;
        public GameObject gameOverPopup;
        /// <summary>
        /// Recounted from the core's pieces after every load and turn; OnDoDie also lowers them as
        /// pieces are taken in between.
        /// </summary>
        [ReadOnly] public int numeroPezziRossi, numeroPezziBlu, turnsCount;
        public int minimumCPUThinkTimeMs;

        [Header("References")]
        [SerializeField] private ChessSharedCore chessCore;
        public Camera telecamera;
        /// <summary>
        /// A winner of 0 means no winner, both during play and on stalemate.
        /// </summary>
        Player winner, startingPlayer;
        [SerializeField] private PowerButton undoButton;
        [SerializeField] private AudioClip undoSound;
        

        private ChessEngine Engine {
            get {
                return chessCore.chessEngine;
            }
        }

        private ChessSquare GetSquare(byte squareAsByte) {
            return chessCore.GetSquare(squareAsByte);
        }

        private ChessSquare GetSquare(Vector2Int coordinate) {
            return chessCore.GetSquare(coordinate);
        }

        protected override void GameIsAboutToExit() {
            SaveAllState();
        }

        protected override void GameIsAboutToPause() {
            SaveAllState();
        }

        /// <summary>
        /// Set once checkmate or stalemate ends the game and cleared by RestartGame; it is handed
        /// to the loader with each save of the game.
        /// </summary>
        bool gameIsFinished;
        private StateLoader stateLoader, overallProgressStateLoader;

        private void SaveState() {
            stateLoader.SaveState(SerializeState, gameIsFinished);
        }

        /// <summary>
        /// DeserializeState runs with restoreNumUndos left true, so loading a game also reloads the
        /// undo progress.
        /// </summary>
        private bool LoadState() {
            return stateLoader.LoadState(s => DeserializeState(s));
        }

        private void SaveOverallProgressState() {
            overallProgressStateLoader.SaveState(SerializeOverallProgressState, false);
        }

        private bool LoadOverallProgressState() {
            return overallProgressStateLoader.LoadState(DeserializeOverallProgressState);
        }

        /// <summary>
        /// stateLoader is only created in Initialize, so an exit or pause before that saves
        /// nothing.
        /// </summary>
        private void SaveAllState() {
            if (stateLoader == null)
                return;
            SaveState();
            SaveOverallProgressState();
        }

        /// <summary>
        /// The snapshot an undo returns to; null means nothing to undo, which also greys out the
        /// undo button.
        /// </summary>
        private string prevStateForUndo;
        // The state at the start of the latest turn of a player at the device; it becomes the undo state a turn later.
        private string turnStartState;
        private int numUndosRemaining;
        /// <summary>
        /// Counts moves by players at the device toward the next free undo; ConsiderGrantingUndo
        /// takes whole milestones off it.
        /// </summary>
        private int numMovesSinceLastUndoGranted;
        private string SerializeState() {
            var state = new StateInf() {
                fenString = Engine.board.ToFEN(),
                redPieces = numeroPezziRossi,
                bluePieces = numeroPezziBlu,
                numMoves = turnsCount,
                lastMoveFrom = Engine.board.lastMove.from,
                lastMoveTo = Engine.board.lastMove.to,
            };
            return JsonConvert.SerializeObject(state);
        }

        /// <summary>
        /// Sets the engine and the pieces to the saved position; the side to move plays next.
        /// </summary>
        private bool DeserializeState(string serializedStateString, bool restoreNumUndos = true) {
            var state = JsonConvert.DeserializeObject<StateInf>(serializedStateString);
            // A missing object or a FEN that fails the shape check is rejected before the engine
            // is touched, so the board stays as it was.
            if (state == null || !CheckString(state.fenString))
                return false;
            Engine.SetBoard(state.fenString);
            Engine.board.lastMove = new LastMove { from = state.lastMoveFrom, to = state.lastMoveTo };
            numeroPezziRossi = state.redPieces;
            numeroPezziBlu = state.bluePieces;
            turnsCount = state.numMoves;
            // The side to move is read from the FEN: white maps to Blue, matching a new game where
            // Blue starts.
            player = Engine.SideToMove == (int) PieceColor.White ? Player.Blue : Player.Red;
            // The undo path passes false so the in-memory undo count is kept rather than reloaded
            // from the last saved progress.
            if (restoreNumUndos)
                LoadOverallProgressState();
            return true;
        }

        private string SerializeOverallProgressState() {
            var state = new OverallProgressStateInf() {
                numMovesSinceLastUndoGranted = numMovesSinceLastUndoGranted,
                numUndosRemaining = numUndosRemaining,
            };
            var result = JsonConvert.SerializeObject(state);
            return result;
        }

        private bool DeserializeOverallProgressState(string serializedStateString) {
            var state = JsonConvert.DeserializeObject<OverallProgressStateInf>(serializedStateString);
            if (state == null)
                return false;
            numUndosRemaining = state.numUndosRemaining;
            numMovesSinceLastUndoGranted = state.numMovesSinceLastUndoGranted;
            return true;
        }

        public override void Start() {
            base.Start();
        }

        /// <summary>
        /// The board and its engine at the chosen difficulty, then the saved game if there is one.
        /// </summary>
        public override void Initialize() {
            base.Initialize();
            stateLoader = new LevelControllerExtStateLoader(this);
            // The progress key is built from the runtime class name, so it is shared by every
            // level of this controller.
            overallProgressStateLoader = new StateLoader(GetType().Name + "_progress");
            chessCore.Init(this, true, difficultySetting);
            LoadOverallProgressState();
            // LoadState's result tells DoPostLoad whether to keep the loaded side to move and turn
            // count or start over.
            DoPostLoad(LoadState(), true);
        }

        public override void OnDestroy() {
            base.OnDestroy();
        }

        public override bool CanRestart() {
            return true;
        }

        protected override void Restart() {
            base.Restart();
            RestartGame();
        }

        /// <summary>
        /// A new game from the opening position; the saved one is dropped.
        /// </summary>
        public void RestartGame() {
            // Only the game save is dropped; earned undos stay.
            stateLoader.ClearState();
            gameIsFinished = false;
            gameOverPopup.SetActive(false);
            chessCore.ResetHighlights();
            Engine.SetBoard(Board.StartFEN);
            // Passing false makes DoPostLoad reset to Blue to move with a turn count of 0.
            DoPostLoad(false, false);
        }
        
        /// <summary>
        /// Each full milestone adds one undo and the rest carries over: with a milestone of 10 and
        /// a count of 10, one undo is granted and the count drops to 0.
        /// </summary>
        private void ConsiderGrantingUndo() {
            var numMovesMilestone = Level.LevelPuzzle.numMovesMilestone;

            while (true) {
                if (numMovesSinceLastUndoGranted >= numMovesMilestone) {
                    numMovesSinceLastUndoGranted -= numMovesMilestone;
                    numUndosRemaining++;
                    UpdateUndoButton(true);
                } else {
                    break;
                }
            }
        }

        /// <summary>
        /// After a load or a new game: white (Blue) starts a new one; the pieces, the undo button and the
        /// check shown; the computer plays if it is its turn.
        /// </summary>
        private void DoPostLoad(bool loadedState, bool isOnStart) {
            // A loaded game keeps the side to move that DeserializeState set.
            if (!loadedState) {
                startingPlayer = Player.Blue;
                player = startingPlayer;
                turnsCount = 0;
            }
            winner = 0;
            // No earlier snapshot exists after a load or a new game, so undo stays off until a
            // player at the device has moved once.
            prevStateForUndo = null;
            GeneratePieces();
            // The counts are taken from the rebuilt pieces, replacing whatever the save held.
            numeroPezziRossi = chessCore.GetPiecesOfPlayer(Player.Red).Count;
            numeroPezziBlu = chessCore.GetPiecesOfPlayer(Player.Blue).Count;
            // The current position becomes the start of the coming turn, ready to become the undo
            // point after the next turn change.
            turnStartState = SerializeState();
            UpdateUndoButton(false);
            ApplyGeneratedBackgroundColor();
            UpdateInCheckAnimation();
            setCanTap(true);
            gameView.ChangeTurn(player);
            // The computer plays Blue, so on a new game it makes the first move.
            if (isVsComputer && player == Player.Blue)
                chessCore.MakeCPUMove(0f);
        }

        public void GeneratePieces() {
            chessCore.InitializeFromState();
        }

        private void UpdateUndoButton(bool doIncreaseAnimation) {
            undoButton.SetNumber(numUndosRemaining, doIncreaseAnimation);
            undoButton.SetInactive(numUndosRemaining <= 0 || prevStateForUndo == null);
        }

        private void DoUndo() { //THIS IS FOR UNDO
            // The engine jumps to the snapshot first; the piece objects are rebuilt from it only
            // in animationEnded, after the move from the snapshot's last-move start square has
            // been animated.
            DeserializeState(prevStateForUndo, false);
            
            numUndosRemaining--;
            // Saved at once so the undone position and the lowered undo count persist together.
            SaveState();
            SaveOverallProgressState();

            UpdateUndoButton(true);

            Vector2Int lastMoveStart = Engine.board.lastMove.from, lastMoveEnd = Engine.board.lastMove.to;
            void animationEnded(Chess2Piece piece) {
                chessCore.InitializeFromState();
                var into = Engine.board[piece.square.coordinate.x, piece.square.coordinate.y];
                // The move sound is worked out from the engine's start FEN and the restored last
                // move.
                var sound = Engine.board.GetMoveSoundEnum(Engine.startFEN, Engine.board.lastMove);
                SoundManager.PlayMoveSoundSync(sound, into, out var ignore);
            }
            //assumes the move was animated so 'play sound' is not called twice
            chessCore.MakePlayerMoveWithAnimation(GetSquare(lastMoveStart), animationEnded);
        }

        private void IncUndosAndDoUndo() {
            // Adds one undo first so DoUndo's decrement leaves the count unchanged.
            numUndosRemaining++;
            DoUndo();
        }

        /// <summary>
        /// Takes back the player's last turn when an undo is left and the player may move.
        /// </summary>
        public void OnUndoButtonClicked() {
            // Ignored without a snapshot, with no undos left, after the game ended, or while input
            // is blocked.
            if (prevStateForUndo == null || numUndosRemaining <= 0 || gameIsFinished || !getCanTap())
                return;
            if (SoundManager.Instance)
                SoundManager.Instance.PlaySound(undoSound, SoundManager.SoundType.SFX, 1f);
            DoUndo();
            // The restored position becomes the turn start and the snapshot is cleared, so only
            // one step can be taken back until the next turn change.
            turnStartState = prevStateForUndo;
            prevStateForUndo = null;
            UpdateUndoButton(false);
            UpdateInCheckAnimation();
        }

        void Highlight(GameObject highlight, ChessSquare sq) {
            chessCore.Highlight(highlight, sq);
        }

        /// <summary>
        /// The selected piece moves to the square, then the turn passes.
        /// </summary>
        public void MoveSelectedPieceTo(ChessSquare toSquare) {
            // The move starts from the core's selected piece, not from any passed square.
            chessCore.MakeMove(chessCore.selectedPiece.square, toSquare);
            ChangeTurn();
        }

        void MakeUserMove(ChessSquare fromSq, ChessSquare toSq) {
            MoveSelectedPieceTo(toSq);
        }

        public void OnDoDie(Chess2Piece piece) {
            if (piece.player == Player.Red)
                numeroPezziRossi--;
            else
                numeroPezziBlu--;
        }

        /// <summary>
        /// The warning plays while the side to move is in check.
        /// </summary>
        void UpdateInCheckAnimation() {
            // Run after the engine has the new position, so the check is for the side now to move.
            bool inCheck = Engine.IsInCheck(Engine.SideToMove);
            chessCore.IsInCheck = inCheck;
            if (inCheck)
                chessCore.avvertimentoScacco.Play();
            else
                chessCore.avvertimentoScacco.Stop();
        }

        /// <summary>
        /// After a move: the other side's turn, an undo earned every few moves of a player at the device, the end on
        /// checkmate or stalemate, else the game saved and the computer's move when it is its turn.
        /// </summary>
        public void ChangeTurn(bool setCanTapTrue = true) {
            Player moved = player;
            player = player == Player.Red ? Player.Blue : Player.Red;
            turnsCount++;
            numeroPezziRossi = chessCore.GetPiecesOfPlayer(Player.Red).Count;
            numeroPezziBlu = chessCore.GetPiecesOfPlayer(Player.Blue).Count;
            // Against the computer only Red's moves earn undos; in a two-player game every move
            // does. With a milestone of 5, Red's fifth move grants one.
            if (!isVsComputer || moved == Player.Red) {
                numMovesSinceLastUndoGranted++;
                ConsiderGrantingUndo();
            }
            // The engine's state is updated before the check display and before the core's end
            // result is read.
            Engine.UpdateState();
            UpdateInCheckAnimation();
            ApplyGeneratedBackgroundColor();

            if (chessCore.isEnd != null) {
                gameIsFinished = true;
                SaveAllState();
                setCanTap(false);
                // isEnd holds the winner first; an empty array means stalemate, shown as winner 0.
                winner = chessCore.isEnd.Length > 0 ? chessCore.isEnd[0] : 0;
                gameOverPopup.SetActive(true);
                gameOverPopup.GetComponentInChildren<TMP_Text>().text = winner == 0 ? "Stalemate" : "Checkmate! " + winner + " wins";
                if (winner == 0)
                    GameFinished();
                else
                    IncreasePlayerScore(winner);
                return;
            }

            // Snapshots roll only when a player at the device is to move next: against the
            // computer, after its reply, so an undo takes back both Red's move and that reply; in
            // two-player games, after every move.
            if (!isVsComputer || player == Player.Red) {
                prevStateForUndo = turnStartState;
                turnStartState = SerializeState();
            }
            SaveAllState();
            UpdateUndoButton(false);
            gameView.ChangeTurn(player);
            setCanTap(setCanTapTrue);
            // The computer answers as soon as it becomes Blue's turn.
            if (isVsComputer && player == Player.Blue)
                chessCore.MakeCPUMove(0f);
        }

        public void ChangeTurn() {
            ChangeTurn(true);
        }

        internal Color GetBackgroundColor(Player player) {
            // Blends 80 percent toward white, giving a pale tint of the side to move's piece
            // color.
            return Color.Lerp(chessCore.GetPieceColor(player), Color.white, 0.8f);
        }

        /// <summary>
        /// The pieces face the player: upright for Red, turned round for Blue.
        /// </summary>
        public void FlipPieces(Player player) {
            // Every piece is turned to the given player's side, 0 degrees for Red and 180 for
            // Blue.
            foreach (Chess2Square square in chessCore.board.AllCells.Select(c => c.cell))
                if (square.piece != null)
                    square.piece.transform.rotation = Quaternion.Euler(0f, 0f, player == Player.Red ? 0f : 180f);
        }

        public void GameOverHomePressed() {
            gameOverPopup.SetActive(false);
            BackButton();
        }

        public bool getCanTap() {
            return canTap;
        }

        public void setCanTap(bool b) {
            canTap = b;
        }

        public void AskForPromotion(Chess2Piece piece, ChessSharedCore core) {
            // The piece is promoted straight through the core, without asking the player for a
            // choice.
            core.PromotePiece(piece.square);
        }

        public Player getPlayer() {
            return player;
        }
    
        public ControllerChess2 () {
    
        }
        
        /// <summary>
        /// Whether the text is a FEN position: eight rows, the side to move and the other fields.
        /// </summary>
        private bool CheckString(string str) {
            // Checks only the shape: "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1"
            // has 6 fields, 8 ranks and "w", so it passes; the piece letters are not checked.
            if (string.IsNullOrEmpty(str))
                return false;
            string[] parts = str.Split(' ');
            return parts.Length >= 4 && parts[0].Split('/').Length == 8 && (parts[1] == "w" || parts[1] == "b");
        }
        
        private void SetBackgroundColor(Color colore) {
            telecamera.backgroundColor = colore;
        }
        
        private void ApplyGeneratedBackgroundColor() {
            // The color follows the player field, the side to move after the last change.
            SetBackgroundColor(GetBackgroundColor(player));
        }
    }
}
