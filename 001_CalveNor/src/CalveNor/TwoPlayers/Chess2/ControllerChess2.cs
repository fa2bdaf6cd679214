using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

using CalveNor.SyviRex;
using CalveNor.Shared.Tweens;
using CalveNor.Games.ChessPuzzles;
using CalveNor.Shared.NPlayers;

namespace CalveNor.TwoPlayers.Chess2 {
    using ChessEngine = GameBoard;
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
        [ReadOnly] public int numeroPezziRossi, numeroPezziBlu, turnsCount;
        public int minimumCPUThinkTimeMs;

        [Header("References")]
        [SerializeField] private ChessSharedCore chessCore;
        public Camera telecamera;
        Player winner, startingPlayer;
        [SerializeField] private PowerButton undoButton;
        [SerializeField] private AudioClip undoSound;
        

        private ChessEngine Engine {
            get {
                return null;
            }
        }

        private ChessSquare GetSquare(byte squareAsByte) {
            return null;
        }

        private ChessSquare GetSquare(Vector2Int coordinate) {
            return null;
        }

        protected override void GameIsAboutToExit() {
        }

        protected override void GameIsAboutToPause() {
        }

        bool gameIsFinished;
        private StateLoader stateLoader, overallProgressStateLoader;

        private void SaveState() {
            
        }

        private bool LoadState() {
            return false;
        }

        private void SaveOverallProgressState() {
            
        }

        private bool LoadOverallProgressState() {
            return false;
        }

        private void SaveAllState() {
        }

        private string prevStateForUndo;
        private int numUndosRemaining;
        private int numMovesSinceLastUndoGranted;
        private string SerializeState() {
            return null;
        }

        private bool DeserializeState(string serializedStateString, bool restoreNumUndos = true) {
            return false;
        }

        /// <summary>
        /// Saves only the undo counters, which belong to overall progress rather than to a single
        /// position, so they are kept apart from the match state.
        /// </summary>
        private string SerializeOverallProgressState() {
            var state = new OverallProgressStateInf() {
                numMovesSinceLastUndoGranted = numMovesSinceLastUndoGranted,
                numUndosRemaining = numUndosRemaining,
            };
            var result = JsonConvert.SerializeObject(state);
            return result;
        }

        private bool DeserializeOverallProgressState(string serializedStateString) {
            return false;
        }

        public override void Start() {
        }

        public override void Initialize() {
        }

        public override void OnDestroy() {
            base.OnDestroy();
        }

        public override bool CanRestart() {
            return false;
        }

        protected override void Restart() {
        }

        public void RestartGame() {
        }
        
        /// <summary>
        /// Converts every full milestone of moves into one undo; the loop lets a large backlog
        /// grant several undos at once, each with its own button animation, and keeps the leftover
        /// moves toward the next one.
        /// </summary>
        private void ConsiderGrantingUndo() {
            var numMovesMilestone = Level.LevelPuzzle.numMovesMilestone;

            while (true) {
                // A milestone of zero or less would make this condition always true and the loop
                // would never end, so numMovesMilestone is expected to be positive.
                if (numMovesSinceLastUndoGranted >= numMovesMilestone) {
                    // Example: milestone 10 and 23 moves pending gives two undos and leaves 3
                    // moves counted.
                    numMovesSinceLastUndoGranted -= numMovesMilestone;
                    numUndosRemaining++;
                    UpdateUndoButton(true);
                } else {
                    break;
                }
            }
        }

        private void DoPostLoad(bool loadedState, bool isOnStart) {
        }

        public void GeneratePieces() {
            
        }

        private void UpdateUndoButton(bool doIncreaseAnimation) {
        }

        private void DoUndo() { //THIS IS FOR UNDO
            // The undo count is passed as false so restoring the earlier position does not also
            // restore the undo count stored with it; the decrement below then charges the undo.
            DeserializeState(prevStateForUndo, false);
            
            numUndosRemaining--;
            // Both the match state and the overall progress are saved right after the decrement,
            // so a restart cannot reload the position from before the undo or hand the spent undo
            // back.
            SaveState();
            SaveOverallProgressState();

            UpdateUndoButton(true);

            // Read after the restore, so this is the last move recorded in the restored position,
            // which is replayed below with animation.
            Vector2Int lastMoveStart = Engine.board.lastMove.from, lastMoveEnd = Engine.board.lastMove.to;
            // Runs once the piece animation finishes: the core is rebuilt from the restored state,
            // then the move sound plays for the square the piece landed on.
            void animationEnded(GamePiece piece) {
                chessCore.InitializeFromState();
                var into = Engine.board[piece.boardSquare.row, piece.boardSquare.col];
                var sound = Engine.board.GetMoveSoundEnum(Engine.startFEN, Engine.board.lastMove);
                SoundManager.PlayMoveSoundSync(sound, into, out var ignore);
            }
            //assumes the move was animated so 'play sound' is not called twice
            chessCore.MakePlayerMoveWithAnimation(GetSquare(lastMoveStart), animationEnded);
        }

        private void IncUndosAndDoUndo() {
            
        }

        public void OnUndoButtonClicked() {
        }

        void Highlight(GameObject highlight, ChessSquare sq) {
        }

        public void MoveSelectedPieceTo(ChessSquare toSquare) {
        }

        void MakeUserMove(ChessSquare fromSq, ChessSquare toSq) {
            MoveSelectedPieceTo(toSq);
        }

        public void OnDoDie(Chess2Piece piece) {
        }

        void UpdateInCheckAnimation() {
        }

        public void ChangeTurn(bool setCanTapTrue = true) {
        }

        public void ChangeTurn() {
            ChangeTurn(true);
        }

        internal Color GetBackgroundColor(Player player) {
            return Color.white;
        }

        public void FlipPieces(Player player) {
        }

        public void GameOverHomePressed() {
        }

        public bool getCanTap() {
            return true;
        }

        public void setCanTap(bool b) {
            return;
        }

        public Player getPlayer() {
            return player;
        }
    
        public ControllerChess2 () {
    
        }
        
        private bool CheckString(string str) {
            return false;
        }
        
        private void SetBackgroundColor(Color colore) {
        }
        
        private void ApplyGeneratedBackgroundColor() {
        }
    }
}
