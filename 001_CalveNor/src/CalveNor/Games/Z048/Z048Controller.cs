/*
 * Runs a sliding-tile game on a square board where two equal tiles merge into one tile of double
 * value. A Z048GameModel holds the tiles and the score, and pooled Block views sitting on a grid
 * of Node views show them. Update reads a swipe, arrow key or WASD key. Shift then works out each
 * block's destination on a copy of the field, records the moves in lastMoveAnimations, snapshots
 * the board for undo, lets the model act, and queues spawns, a win or a loss on the shared
 * animationRunner sequence. ApplyGameState makes the shown blocks match a field array after
 * spawns, undos and the end of a game. The game is saved through SaveGame under "score", "undo",
 * "grid" and a per-difficulty key, and these are read back when the level first opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BayatGames.SaveGameFree;
using DG.Tweening;
using DG.Tweening.Core;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Vector2Int = UnityEngine.Vector2Int;

namespace CalveNor.Games.Z048 {
    /// <summary>
    /// Keeps the views (nodes, blocks, animationRunner) in step with gameState; most methods assume
    /// Start has already built the pools, the toasts and the grid.
    /// </summary>
    public class Z048Controller : LevelControllerExt {
        /// <summary>
        /// Visual types looked up by tile value in GetBlockTypeByValue; the last entry is the
        /// fallback for values that have no entry.
        /// </summary>
        [SerializeField] private List<BlockType> _types;
        [Header("Fun")]
        [SerializeField] private bool playAutomaticallyRandomMoves = false;
        [Header("Difficulty")]
        [SerializeField] private DifficultyAggressiveness difficultyAggressiveness;
        /// <summary>
        /// Per-difficulty numbers: numUndos is the undo allowance of a new game, and the medium
        /// winScore is the saved score at or above which GenerateGrid switches to weighted board
        /// picking.
        /// </summary>
        [Serializable] public class Settings {
            public int numUndos;
            public int winScore;
        }
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;
        [Header("Prefabs")]
        [SerializeField] private Node _nodePrefab;
        [SerializeField] private Block _blockPrefab;
        [SerializeField] private GameObject _winScreen, _loseScreen;
        /// <summary>
        /// Shows numUndosRemaining and is present only while canUndo holds; Start wires its click
        /// to UndoLastMove.
        /// </summary>
        [SerializeField] private PowerButton _undoButton;       
        [Header("Animations")]
        [SerializeField] private float _travelTime;
        [SerializeField] private float _newPiecePopInTime;
        [SerializeField] private float _bulgeOnMergeTime;
        /// <summary>
        /// Divides the travel and undo tween durations; every pop-in of a tile of 1024 or more
        /// multiplies it by 1.1, so later moves play faster.
        /// </summary>
        [SerializeField] private float _animSpeedMultiplier = 1;
        /// <summary>
        /// Prefab for the pooled burst that PlayNewHighNumberParticle plays.
        /// </summary>
        [SerializeField] private ParticleSystem _newHighNumber;
        [Header("Audio")]
        [SerializeField] private AudioClip slideSound;
        [SerializeField] private AudioClip mergeSound;
        [SerializeField] private AudioClip undoSound;
        [SerializeField] private AudioClip newHighSound;
        
        /// <summary>
        /// ToAggressiveness results 1, 2 and 3 map to easy, medium and hard; any other result, such
        /// as 0 or 4, falls back to mediumSettings.
        /// </summary>
        private Settings GetSettings() {
            switch(difficultyAggressiveness.ToAggressiveness()){
                case 1:  return easySettings;
                case 2:  return mediumSettings;
                case 3:  return hardSettings;
                default: return mediumSettings;
            }
        }
        /// <summary>
        /// The kind of step an AnimationInf records; ReverseMove undoes Move and Spawn records and
        /// throws for an unreversed Remove record.
        /// </summary>
        public enum AnimationType {
            Move, Spawn, Remove
        }
        /// <summary>
        /// One step of a move, kept so that undo can play it backwards. In records built by
        /// AnimateChanges, boardXY is the destination shifted up by one in each coordinate, so
        /// destination (2, 0) is stored as (3, 1), while oldBoardXY is the start cell unshifted.
        /// haveReversedAlready stops a record from being reversed twice. fixedBlockAlready is set
        /// once a spawn's pop-in callback has run, and EnsureRightBlock uses it to decide whether a
        /// block stays active.
        /// </summary>
        public class AnimationInf {
            public AnimationType type;
            public Block block;
            public int blockId;
            public bool isMerge;
            public Node node;
            public Vector2Int boardXY, direction;
            public Vector2Int? oldBoardXY = null;
            public Block mergingBlock = null;
            public Node mergingBlockNode = null;
            public bool merging = false;
            public int value = -1;
            public bool haveReversedAlready = false;
            public bool fixedBlockAlready = false;

            /// <summary>
            /// Debug text for logs; mergingBlock is read only when merging is true, printing "1"
            /// and its value, otherwise "0 -".
            /// </summary>
            public override string ToString() {
                return
                    $"{type} (\n" +
                    $"\tblock: {blockId} {value}\n" + 
                    $"\tisMerge: {isMerge}\n" + 
                    $"\toldBoardXY: {oldBoardXY}\n" +
                    $"\tdirection: {direction}\n" +
                    $"\tboardXY: {boardXY}\n" +
                    $"\tmergingBlock: {(merging ? 1 + " " + mergingBlock.value : 0 + " -")}\n" +
                    $"\thaveReversedAlready: {haveReversedAlready}\n" +
                    $"\tfixedBlockAlready: {fixedBlockAlready}\n" +
                ")";
            }
        }
        /// <summary>
        /// Auto-kill is off, so the sequence survives completion and can still take inserted tweens
        /// and callbacks. It starts paused, so nothing runs until Play is called, as Shift does
        /// after queuing its end-of-move callback.
        /// </summary>
        private static Sequence CreateSequence() {
            Sequence s = DOTween.Sequence();
            s.SetAutoKill(false);
            s.Pause();
            return s;
        }
        /// <summary>
        /// Chains cb after any completion handler already set instead of replacing it, so each
        /// merge that AnimateChanges queues on the same sequence still gets its MergeBlocks call,
        /// in the order registered.
        /// </summary>
        private static void SeqOnComplete(Sequence seq, TweenCallback cb) {
            if (seq.onComplete == null) seq.onComplete = cb;
            else seq.onComplete = seq.onComplete + cb;
        }
        /// <summary>
        /// Update accepts a direction only in WaitingInput; Moving and SpawningBlocks hold input
        /// off until SpawnBlocks or DoUndo set WaitingInput again.
        /// </summary>
        public enum GameState {
            GenerateLevel, SpawningBlocks, WaitingInput, Moving, Win, Lose, 
        }
        /// <summary>
        /// Returns the first type whose value equals the tile's value; when none matches, the last
        /// type in _types is used, so tiles above the highest listed value share its look.
        /// </summary>
        private BlockType GetBlockTypeByValue(int value) {
            var result = _types.FirstOrDefault(t => t.value == value);
            return result.value == value ? result : _types.Last();
        }
        private GameState state;
        /// <summary>
        /// Every state change goes through here, so each one is logged with the old and the new
        /// state.
        /// </summary>
        private void ChangeState(GameState newState) {
            log.Log($"Changing state from {state} to {newState}");
            state = newState; 
        }
        /// <summary>
        /// Committed moves since the board was generated; CommitUndo increments it, and CanRestart
        /// needs at least 2.
        /// </summary>
        private int round = 0;

        /// <summary>
        /// Set to size * size (16 on a 4 by 4 board) when a board is generated, and stored by
        /// SaveCurrentState.
        /// </summary>
        private int previousHigh;

        public SwipeDetector swipeDetector;
        private float zoom;
        /// <summary>
        /// Node views indexed [x, y]; null until CreateGrid runs, and set back to null by
        /// ClearBlocksAndNodes and ResetValues so that the next GenerateGrid rebuilds the grid.
        /// </summary>
        private Grid2D<Node> nodes;
        /// <summary>
        /// Blocks counted as on the board; RemoveBlock takes a block out of this list, but
        /// DestroyBlock alone does not.
        /// </summary>
        private List<Block> blocks;
        /// <summary>
        /// Extra delay added to spawn pop-ins and travel steps; it grows by 1.5 each time a tile of
        /// 1024 or more pops in.
        /// </summary>
        private float lastAnimationSpeed;
        
        /// <summary>
        /// The field before the last committed move, or at generation; DoUndo restores it together
        /// with previousScore.
        /// </summary>
        private int[,] previousBoardState;
        private long previousScore;
        /// <summary>
        /// True only between a committed move made with undos left and the next undo, so there is
        /// at most one undo per committed move.
        /// </summary>
        private bool canUndo;
        private Z048GameModel gameState;
        private bool isFirstRun;
        /// <summary>
        /// Undos left in this game; GenerateGrid checks its range, and SaveState stores it under
        /// "undo".
        /// </summary>
        public int numUndosRemaining;
        /// <summary>
        /// Set after a swipe that moved nothing; the swipeAnotherDirToast condition bound in
        /// UpdateUndoButton reads it.
        /// </summary>
        private bool showingSwipeAnotherDirToast;
        /// <summary>
        /// Makes GenerateGrid log an out-of-range undo count only once per controller.
        /// </summary>
        private bool reportedBadAbValue;
        private SmartToast swipeToast, undoNotPossibleToast, notDiagonalSwipeToast, swipeAnotherDirToast;
        /// <summary>
        /// Blocks are reused through this pool; DestroyBlock hands them back here instead of
        /// destroying the object.
        /// </summary>
        private Pool<Block> blockPool;
        private ParticleSystemPool newHighPool;

        /// <summary>
        /// Starts a game: it picks a model, checks its undo allowance, builds or reuses the grid,
        /// shows the field, takes the undo snapshot and saves. When the saved score is below the
        /// medium winScore, the board comes from GetGameState(). Otherwise it is picked by weight
        /// from three candidates that have not been played before.
        /// </summary>
        private void GenerateGrid() {
            isFirstRun = false;
            
            long score;
            if (SaveGame.TryLoad("score", out score) == false) {
                score = 0;
            }

            if (score < mediumSettings.winScore) {
                gameState = GetGameState();
            }
            else {
                gameState = GetGameState(player: "player_play", 
                    firstRun: false,
                    aa: 3,
                    diff: diff => {
                        // Looks up the NPlayer for "player_play" in order to rate a candidate's
                        // difficulty value.
                        NPlayer player =
                            NGame.i.Players.Get<NPlayer>(GetGameState().GetPlayer("player_play"));
                        // The checks run in this order and the first one that holds sets the
                        // weight; a difficulty matching none of them gets 0.65.
                        if (player.IsMinimalDifficulty(diff)) return 1.0D;
                        if (player.IsTooSimple(diff)) return 0.75D;
                        if (player.IsTooComplicated(diff)) return 0.10D;
                        return 0.65D;
                    },
                    preventRepeat: state => {
                        // Candidates are told apart by this fingerprint with shuffling disabled;
                        // playedBoards keeps the fingerprints of the chosen boards.
                        ulong hash = state.FingerPrint(disableShuffling: true);
                        return hash;
                    });
            }

            score = 0;
            round = 0;
            // The model's AB1XP is the undo allowance and must lie between 0 and 1000.
            numUndosRemaining = gameState.AB1XP;
            // Outside that range, for example -1 or 5000, the difficulty's numUndos replaces the
            // count and is written back to the model, so later reads agree.
            if (numUndosRemaining < 0 || numUndosRemaining > 1e3) {
                if (reportedBadAbValue == false) {
                    log.LogError($"{gameState.ABExperimentName} -  {gameState.AB1XP}");
                    reportedBadAbValue = true;
                }
                gameState.AB1XP = GetSettings().numUndos;
                numUndosRemaining = gameState.AB1XP;
            }
            log.Log($"Generated level: {gameState} {gameState.AB1XP}");

            previousHigh = gameState.size * gameState.size;
            // The grid is built only once. A restart reuses the existing nodes, and because the
            // grid is not null, GetGameState also does not resume the saved game.
            if (nodes == null) CreateGrid(gameState.size);
            ApplyGameState(gameState.field);

            // Taken from a copy, so moves made on gameState.field leave the snapshot unchanged.
            previousBoardState = gameState.Copy().field;
            // Read before SaveState below overwrites "score" with the new model's score.
            previousScore = SaveGame.Load<long>("score", 0);
            SaveState();

            ChangeState(GameState.WaitingInput);
            SaveCurrentState();
            
            // DoUndo re-applies the snapshot just taken, through DoPrefixedAsyncCallDelayed with
            // 50, so the shown board settles on the generated field; this spends no undo and does
            // not change canUndo.
            this.DoPrefixedAsyncCallDelayed(50, DoUndo);
        }
        /// <summary>
        /// Returns every block to the pool and destroys every node, then sets nodes to null so the
        /// next GenerateGrid creates a new grid.
        /// </summary>
        private void ClearBlocksAndNodes() {
            foreach (var block in blocks) {
                DestroyBlock(block);
            }
            foreach (var node in nodes.values) {
                Destroy(node.gameObject);  
            }
            blocks.Clear();
            // This second pass also clears each node's block reference before destroying the node.
            nodes.ForEach(n => {
                n.block = null;
                Destroy(n.gameObject);
            });
            nodes = null;
        }
        /// <summary>
        /// Rebinds the two toast conditions, shows the remaining undo count, and shows or hides the
        /// undo button according to canUndo; doIncreaseAnimation is passed on to SetPresent.
        /// </summary>
        private void UpdateUndoButton(bool doIncreaseAnimation) {
            undoNotPossibleToast.condition = () => numUndosRemaining <= 0;
            swipeAnotherDirToast.condition = () => showingSwipeAnotherDirToast;
            this._undoButton.txtNumRemaining.text = numUndosRemaining.ToString();
            this._undoButton.SetPresent(canUndo, doIncreaseAnimation);
        }
        /// <summary>
        /// Destroys only the nodes, leaving the blocks in place, and sets nodes to null for the
        /// next CreateGrid.
        /// </summary>
        private void ResetValues() {
            foreach (var nodeRenderer in nodes.values) {
                nodeRenderer.block = null;
                Destroy(nodeRenderer.gameObject);
            }
            nodes = null;
        }
        /// <summary>
        /// Called when the restart popup is declined; turns off the delayed flag of the swipe hint
        /// toast.
        /// </summary>
        public void OnRestartPopupNo() {
            if (swipeToast != null) swipeToast.delayed = false;
        }
        /// <summary>
        /// A restart counts only after two committed moves.
        /// </summary>
        public override bool CanRestart() {
            bool result = round >= 2;
            return result;
        }
        /// <summary>
        /// Before two moves, a restart only builds a new board. After that, LevelTracker first
        /// hears that the old game was lost (in Lose) or abandoned (otherwise), then that a new
        /// game has started.
        /// </summary>
        protected override void Restart() {
            if (CanRestart()) {
                if (state == GameState.Lose) {
                    LevelTracker.OnLose();
                }
                else {
                    LevelTracker.OnAbandon();
                }

                LevelTracker.OnNewGameStart();
            }
            GenerateGrid();
        }

        private Node GetNodeAtPos(int x, int y) {
            return GetNodeAtPos(new Vector2Int(x, y));
        }
        private Node GetNodeAtPos(Vector2Int pos) {
            return nodes[pos.x, pos.y];
        }
        /// <summary>
        /// Puts up to amount new tiles on random empty nodes, with their pop-ins on sequence; if
        /// fewer nodes are free, only those get a tile. It ends by matching the view to the model's
        /// field, replacing the sequence and going back to WaitingInput.
        /// </summary>
        private void SpawnBlocks(int amount, Sequence sequence) {
            var freeNodes =
                from n in nodes.values 
                where n.block == null
                select n;
            
            // Sorting by a fresh random key per node shuffles the free nodes, and Take keeps the
            // first amount of them.
            freeNodes = freeNodes.OrderBy(_ => Random.value).Take(amount);

            foreach (var node in freeNodes) {
                float comparer = Random.value;
                // comparer is uniform between 0 and 1, so about 70 percent of new tiles are 2s and
                // the rest are 4s.
                int blockValue = comparer <= 0.7f ? 2 : 4;
                Block block = SpawnBlock(node, blockValue, sequence, false);
            }
            // The board shown is the model's: the spawns settle on the tile the model placed.
            ApplyGameState(gameState.field);
            // The sequence that just played is dropped, so the next move starts on an empty one.
            animationRunner = CreateSequence();
            ChangeState(GameState.WaitingInput);
        }
        /// <summary>
        /// Logic over a copy of the field, so working out destinations for the animation leaves the
        /// model untouched.
        /// </summary>
        private Z048GameLogic CreateGameLogic() {
            return new Z048GameLogic(gameState.Copy().field);
        }
        /// <summary>
        /// Takes a pooled block, sets its value and look, and parents it to the node's transform;
        /// it is not added to blocks here.
        /// </summary>
        private Block CreateBlock(Node node, int value) {
            Block block = blockPool.GetFromPool();
            block.SetValue(value, GetBlockTypeByValue(value));
            block.transform.SetParent(node.transform);
            return block;
        }
        /// <summary>
        /// Adds a tile view to blocks and shows it small (size 20), then queues its growth to size
        /// 60 at _newPiecePopInTime + lastAnimationSpeed on sequence; isMerge is copied into the
        /// spawn record.
        /// </summary>
        private Block SpawnBlock(Node node, int value, Sequence sequence, bool isMerge) {
            var block = CreateBlock(node, value);
            blocks.Add(block);
            
            block.size = 20f;
            block.gameObject.SetActive(true);

            var animation = new AnimationInf {
                type = AnimationType.Spawn, 
                block = block, 
                blockId = block.id.Value,
                isMerge = isMerge,
                node = node,
                boardXY = node.boardXY,
                value = value
            };
            
            // When the pop-in fires, a tile of 1024 or more also delays later steps by 1.5 more,
            // makes travel 1.1 times faster and plays a particle burst. For example, after two
            // such tiles, lastAnimationSpeed is 3.0 higher and the multiplier is 1.21 times its
            // starting value.
            sequence.InsertCallback(_newPiecePopInTime + lastAnimationSpeed, () => {
                animation.fixedBlockAlready = true;
                block.size = 60f;
                if (value >= 1024) {
                    lastAnimationSpeed += 1.5f;
                    _animSpeedMultiplier *= 1.1f;
                    PlayNewHighNumberParticle();
                }
            });
            return block;
        }
        /// <summary>
        /// Runs each frame: it shows the lose screen once state is Lose, then reads at most one
        /// direction and starts a move only in WaitingInput.
        /// </summary>
        private void Update() {
            if (state == GameState.Lose) {
                _loseScreen.SetActive(true);
                // Switching back to WaitingInput right away shows the screen once instead of every
                // frame; input is read again on the following frames.
                ChangeState(GameState.WaitingInput);
                return;
            }
            
            Vector2Int direction = Vector2Int.zero;

            // A swipe sets the direction first, and a key pressed this frame overrides it. Among
            // keys the later checks win, so right beats down, down beats left, and left beats up.
            var dir = swipeDetector.GetDirection();
            if (dir != null) {
                var d = dir.Value;
                direction = new Vector2Int(d.x, d.y);
            }

            if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow)) {
                direction = Vector2Int.up;
            }  
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
                direction = Vector2Int.left;
            }  
            if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow)) {
                direction = Vector2Int.down;
            }  
            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
                direction = Vector2Int.right;
            } 
            
            // Random play overrides any swipe or key.
            if(playAutomaticallyRandomMoves)
                direction = RandomEnumValues.GetRandomEnumValue<Vector2Int>();

            // A frame without input, or in any state other than WaitingInput, leaves the board
            // alone.
            if (state != GameState.WaitingInput || direction == Vector2Int.zero) return;
            
            ChangeState(GameState.Moving);

            // Shift returns 0 when the move changed nothing, otherwise the integer value of the
            // model's result; 1 is handled as a loss, and any other value moves on to spawning.
            int res = Shift(direction);
            switch (res) {
                case 0:
                    ChangeState(GameState.WaitingInput);
                    // The unchanged board needs no animation, so a fresh sequence replaces the one
                    // Shift built and played.
                    animationRunner = CreateSequence();
                    // Only swipes produce the hint: the direction is named for the log, and the
                    // two toast conditions become methods that show their toast when they are
                    // checked.
                    if (swipeDetector.Swiped) {
                        var swipedDir = new Dictionary<Vector2Int, string> {
                            {Vector2Int.up, "swipe_up"},
                            {Vector2Int.right, "swipe_right"},
                            {Vector2Int.down, "swipe_down"},
                            {Vector2Int.left, "swipe_left"},
                        };
                        // Only the four unit directions are keys in this lookup.
                        var key = swipedDir[direction];
                        
                        log.Log($"{key} failed as there was no effect: {gameState.ABPhrasKey}");
                        notDiagonalSwipeToast.condition = NotDiagonalSwipeCondition;
                        swipeAnotherDirToast.condition = SwipeAnotherDirCondition;
                        showingSwipeAnotherDirToast = true;
                    }
                    break;
                case 1:
                    ChangeState(GameState.Lose);
                    break;
                default:
                    ChangeState(GameState.SpawningBlocks);
                    break;
            }
        }

        /// <summary>
        /// Shows its toast as a side effect of being checked and returns true.
        /// </summary>
        private bool NotDiagonalSwipeCondition() {
            ShowNotDiagonalSwipeToast();
            return true;
        }
        private bool SwipeAnotherDirCondition() {
            ShowSwipeAnotherDirToast();
            return true;
        }
        /// <summary>
        /// The local named swipeAnotherDirToast holds notDiagonalSwipeToast; its text key is
        /// refreshed from the model before it is shown.
        /// </summary>
        private void ShowNotDiagonalSwipeToast() {
            var swipeAnotherDirToast = this.notDiagonalSwipeToast;
            swipeAnotherDirToast.msgKey = gameState.ABPhrasUX;
            swipeAnotherDirToast.STShow();
        }
        private void ShowSwipeAnotherDirToast() {
            var swipeAnotherDirToast = this.swipeAnotherDirToast;
            swipeAnotherDirToast.msgKey = gameState.ABPhrasUX;
            swipeAnotherDirToast.STShow();
        }
        /// <summary>
        /// Inserts a travel tween for every recorded move, all at diffN * (_travelTime +
        /// lastAnimationSpeed); for example, diffN 2 with _travelTime 0.1 and no extra delay gives
        /// 0.2. Each tween lasts _travelTime / _animSpeedMultiplier and runs from the old node
        /// position offset by -100 on both axes to the destination node; the start time is
        /// returned.
        /// </summary>
        private float GetTravelTime(int diffN) {
            var diff = diffN * (_travelTime + lastAnimationSpeed);
            foreach (var anim in lastMoveAnimations) {
                animationRunner.Insert(diff, anim.block.transform.DOMove(anim.node.transform.position, 
                    _travelTime/_animSpeedMultiplier)
                    .From(anim.oldBoardXY.Value.ToNodePosition(nodes) - Vector2.one * 100)
                    .SetEase(Ease.InCirc));
            }
            return diff;
        }

        /// <summary>
        /// Move records since the last undo; Shift adds to it without clearing it, and
        /// IncUndosAndDoUndo replays it and then clears it.
        /// </summary>
        [ReadOnly]
        public List<AnimationInf> lastMoveAnimations;
        /// <summary>
        /// The order matters: destinations and animations are worked out on the board before the
        /// move, then CommitUndo snapshots the model, and only after that does Act change the
        /// model. The end-of-move callback is queued at totalDiff + 0.1 seconds, and the sequence
        /// is played.
        /// </summary>
        private int Shift(Vector2Int direction) {
            // Right (1, 0) and up (0, 1) give 1, which reverses the order so blocks at the far
            // edge come first; left and down give 0.
            var orderedBlocks = GetBlocksInOrder(Mathf.Max(direction.x, direction.y));
            var boardB4 = CreateGameLogic();

            var totalDiff = AnimateChanges(orderedBlocks, boardB4, direction);
            
            // Holds the model: inside the callback below, state means gameState, not the
            // controller's GameState field.
            var state = gameState;
            log.Log(state + " save state 12");
            CommitUndo();
            var result = gameState.Act(direction);
            animationRunner.InsertCallback(totalDiff + .1f, () => {
                switch (result.state) {
                    case NGame.Result.Ongoing:
                        // A game that continues gets one new tile on scripted boards and two
                        // otherwise.
                        SpawnBlocks(gameState.scripted != ScriptedFlags.None ? 1 : 2, animationRunner);
                        break;
                    case NGame.Result.Draw:
                        break;
                    case NGame.Result.Solved:
                        _winScreen.SetActive(true);
                        state.IWin(firstRun: false);
                        break;
                    case NGame.Result.Loser:
                        // On a loss, the final field and score are handed to ILose as getters.
                        result.data.UncapVirtualCache();
                        state.ILose(() => result.data.field, () => result.data.score);
                        break;
                }
            }).Play();
            
            // Notmatching, a move with no effect, maps to 0 for Update.
            return result.state == NGame.Result.Notmatching ? 0 : (int) result.state;
        }

        /// <summary>
        /// Walks the blocks in move order, finds each one's destination on boardB4, records a Move
        /// in lastMoveAnimations and reassigns block.node. For a merge, it also spawns the doubled
        /// tile on the destination node, queues MergeBlocks for when animationRunner completes, and
        /// gives both blocks the moving block's id. It returns totalDiff, the longest distance in
        /// cells that any block travels.
        /// </summary>
        private int AnimateChanges(List<Block> orderedBlocks, Z048GameLogic boardB4,
            Vector2Int direction, bool undoing=false) {
            log.Log($"Animate changes for direction: {direction}");
            int totalDiff = 0;
            // Gathers this move's wait: one _travelTime per merge, plus totalDiff * _travelTime
            // after the loop.
            ScopedKillable animationRunnerTmp = new ScopedKillable();
            foreach (var block in orderedBlocks) {
                log.Log("block " + block.id + " " + block.value);
                var boardXY = new Vector2Int(block.node.boardXY.x, block.node.boardXY.y);     
                log.Log("curBoardXY " + boardXY);               
                
                var destination = boardB4.CalcDestinationOf(boardXY, direction);
                log.Log("calculated destination: " + destination);               
                if (boardB4.MatchesOf(boardXY, destination)) {
                    animationRunnerTmp.AddSecondsUntilComplete(_travelTime);
                    log.Log("dest: match");
                    // Merge!
                    var mergingBlockNode = GetNodeAtPos(destination);
                    var mergingBlock = mergingBlockNode.block;

                    // The doubled tile is a new view, and undoing is passed on as its isMerge
                    // flag.
                    SpawnBlock(mergingBlockNode,
                    mergingBlock.value * 2, animationRunner, undoing);
                    
                    var animation = new AnimationInf() {
                        type = AnimationType.Move,
                        block = block,
                        blockId = block.id.Value,
                        value = block.value,
                        isMerge = undoing,
                        boardXY = new Vector2Int(destination.x+1, destination.y+1),
                        direction = direction,
                        mergingBlock = mergingBlock,
                        oldBoardXY = new Vector2Int(boardXY.x, boardXY.y),
                        mergingBlockNode = destination.ToNode(nodes)
                    };
                    log.Log("animation 1: " + animation);
                    // Distance in cells from the block's cell to its destination; the largest one
                    // sets the length of the move.
                    int diffN = boardB4.DiffnOf(boardXY, destination);
                    totalDiff = Mathf.Max(totalDiff, diffN);

                    lastMoveAnimations.Add(animation);
                    // The two blocks take one id below, so their records no longer find their own block on
                    // undo; the snapshot DoUndo applies last puts a merge back.
                    lastMoveAnimations.RemoveAll(a => a.block == block || a.block == mergingBlock);

                    int blockId = block.id.Value;
                    // Runs when animationRunner completes: the block waiting at the destination
                    // goes back to the pool, and the moving block bulges and adds its value to the
                    // score.
                    SeqOnComplete(animationRunner, () => {
                        log.Log($"animation 3: {blockId}. {animation}");
                        MergeBlocks(mergingBlock, block, animationRunner);
                    });

                    block.id = mergingBlock.id = blockId; 
                    // mergingBlock now carries the merged value, so two 8s leave it at 16, which
                    // ReverseMove compares against twice the mover's value.
                    mergingBlock.value = block.value * 2;
                    // From here on, the mover belongs to the destination node.
                    block.node = mergingBlockNode;
                }
                else {
                    log.Log("dest: no match");
                    var destNode = GetNodeAtPos(destination);
                    var block1 = block;
                    var node = block1.node;
                    // A block without a node is not moved; only an error is logged.
                    if (block1 != null && node != null) {
                        int diffN = boardB4.DiffnOf(boardXY, destination);
                        Vector2Int destinationNodeBoardXY = destNode.boardXY;
                        var animation = new AnimationInf() {
                            type = AnimationType.Move,
                            block = block1,
                            blockId = block1.id.Value,
                            node = destNode,
                            value = block1.value,
                            boardXY = new Vector2Int(destinationNodeBoardXY.x+1, destinationNodeBoardXY.y+1),
                            direction = direction,
                            oldBoardXY = new Vector2Int(boardXY.x, boardXY.y)
                        };
                        lastMoveAnimations.Add(animation);

                        log.Log("animation 2: " + animation);
                        totalDiff = Mathf.Max(totalDiff, diffN);

                        // Reassigned only after the record has captured the old cell in
                        // oldBoardXY.
                        block1.node = destNode;
                    }
                    else {
                        if(block1 == null) {
                            Debug.LogError("B is null");
                        }
                        if(node == null) {
                            Debug.LogError("node is null");
                        }
                    }
                }
            }
            // For example, two merges and a longest travel of 3 cells with _travelTime 0.1 add 0.2
            // + 0.3 seconds.
            animationRunnerTmp.AddSecondsUntilComplete(totalDiff * _travelTime);
            // animationRunner becomes what Append and AsSequence return, with the existing
            // sequence passed to Append on the wait; that sequence holds the spawns and merge
            // handlers queued above.
            animationRunner = animationRunnerTmp.Append(animationRunner).AsSequence();
            return totalDiff;
        }
        /// <summary>
        /// Entry point of the undo button. Without canUndo it only shows the no-more-undos toast;
        /// with canUndo but no undos left, it logs an error and stops.
        /// </summary>
        public void UndoLastMove() {
            if (!canUndo) {
                undoNotPossibleToast.STShow();
                undoNotPossibleToast.delayed = false;
                return;
            }
            
            if (numUndosRemaining <= 0) {
                log.LogError("Un action when cannot undo?");
                return;
            }

            IncUndosAndDoUndo();
            log.Log("save ab undo state", false);
        }

        /// <summary>
        /// Spends one undo and disables undo until the next committed move. It then repairs each
        /// record's block, and later reverses the records on a fresh sequence that ends with
        /// DoUndo.
        /// </summary>
        private void IncUndosAndDoUndo() {
            numUndosRemaining--;
            canUndo = false;
            UpdateUndoButton(false);

            // A fresh sequence, so the reversal tweens do not join the last move's tweens.
            animationRunner = CreateSequence();
            
            //Fix corrupted blocks
            for (int i = 0; i < lastMoveAnimations.Count; i++) {
                var a = lastMoveAnimations[i];
                // Runs on every record before any reversal, so the reversals find each block
                // already on its recorded node.
                EnsureRightBlock(log, a);
            }

            // The reversal itself runs later, through DoPrefixedAsyncCall.
            this.DoPrefixedAsyncCall(() => {
                for (int i = 0; i < lastMoveAnimations.Count; i++) {
                    var a = lastMoveAnimations[i];
                    ReverseMove(log, a, animationRunner);
                }
                // DoUndo is handed to the sequence; it sets the board, the score and the state
                // from the snapshot, whatever the reversal tweens left behind.
                animationRunner.AlsoDo(DoUndo);
                // Cleared in the same call, so the next move records from scratch.
                lastMoveAnimations.Clear();
            });
        }

        /// <summary>
        /// Makes animation.block the block with the recorded id, placed on animation.node with the
        /// recorded value, and throws if the record's block no longer carries that id. When blocks
        /// has no block with that id, a new one is created on the node; otherwise the block found
        /// leaves its old node and moves there. Its active state follows fixedBlockAlready.
        /// </summary>
        private void EnsureRightBlock(PrefixedLog log, AnimationInf animation) {
            var name = $"EnsureRightBlock {animation}";
            log.Log($"start {name}");
            var curBlock = animation.block;
            if (curBlock.id.Value != animation.blockId) 
                throw new Exception("Should never happen");
            var block = blocks.FirstOrDefault(block1 => block1.id.Value == animation.blockId);
            if (block == null) {
                // The new block is set on the node but is not added to blocks.
                var block1 = CreateBlock(animation.node, animation.value);
                block1.gameObject.SetActive(animation.fixedBlockAlready);
                animation.block = block1;
                log.Log($"node {animation.node.boardXY} contains {animation.node.block.id} at {animation.node.block.transform.position.xy()} ");
                animation.node.block = block1;
                log.Log($"node {animation.node.boardXY} contains {animation.node.block.id} at {animation.node.block.transform.position.xy()} ");
                log.Log($"end   {name}");
                return;
            }

            log.Log($"ALREADY EXIST BLOCK {block} - block is " + ( block.id == curBlock.id ? "SAME" :"DIFF" ));
            block.gameObject.SetActive(animation.fixedBlockAlready);
            if (block.node != null) {
                log.Log($"node {block.node.boardXY} contains {block.node.block?.id} at {block.node.block?.transform.position.xy()} ");
                log.Log($"node {animation.node.boardXY} contains {animation.node.block?.id} at {animation.node.block?.transform.position.xy()} ");
                // The old node forgets the block before the block is put on the recorded node.
                block.node.block = null;
                log.Log($"node {block.node.boardXY} contains {block.node.block?.id} at {block.node.block?.transform.position.xy()} ");
                log.Log($"node {animation.node.boardXY} contains {animation.node.block?.id} at {animation.node.block?.transform.position.xy()} ");
                log.Log($"node {animation.node.boardXY} contains {animation.node.block?.id} at {animation.node.block?.transform.position.xy()} ");
            }
            animation.block = block;
            block.node = animation.node;
            block.value = animation.value;
            block.gameObject.SetActive(animation.fixedBlockAlready);
            if (block.node != null) {
                log.Log(
                    $"pop {block.id} {(block.name == curBlock.name ? " are same" : "are " + block.name + "|" + curBlock.name)}");
                block.node.block = block;
            }

            // Snaps the transform to the node with no tween.
            block.transform.position = block.node.transform.position;
            log.Log($"end   {name}");
        }

        /// <summary>
        /// Reverses one unreversed record onto seq2. A Move sends its block back to the node at
        /// oldBoardXY with a travel tween starting at time 0; a merge record first checks that the
        /// merged value is twice the mover's and unlinks both blocks from their nodes. A Spawn
        /// removes its block, either at once or through a callback at time 0.
        /// </summary>
        private void ReverseMove(PrefixedLog log, AnimationInf animation, Sequence seq2) {
            if (animation.type == AnimationType.Move && !animation.haveReversedAlready) {
                if (animation.mergingBlock != null) {
                    // old is oldBoardXY shifted down by one in each coordinate, so (2, 1) gives
                    // (1, 0).
                    var old = new Vector2Int(animation.oldBoardXY.Value.x-1, animation.oldBoardXY.Value.y-1);
                    // Both blocks carrying the same id while boardXY differs from oldBoardXY
                    // counts as corrupted and throws.
                    if (animation.mergingBlock.id == animation.block.id &&
                        animation.boardXY != new Vector2Int(old.x+1, old.y+1)) {
                        log.LogError($"Corrupted animation: {animation}");
                        log.Log($"Should be: {old}");
                        throw new Exception($"Corrupted animation: {animation}");
                    }
                    else {
                        //ensure correct blocks
                        EnsureRightBlock(log, animation);
                        
                        // A merge must leave exactly double: an 8 moving onto an 8 must leave 16,
                        // otherwise this throws.
                        if (animation.mergingBlock.value != animation.block.value*2) {
                            log.LogError("UNDOING - Mismatch merging blocks:\n" +
                                         animation + "\n" +
                                         $"mergingBlock={animation.mergingBlock}\n" +
                                         $"                            curBlock={animation.block}");
                            throw new Exception($"UNDOING - Mismatch merging blocks: {animation}");
                        }

                        animation.block.gameObject.SetActive(true); 
                        animation.mergingBlock.gameObject.SetActive(true);
                        
                        var newBlock = animation.mergingBlock;
                        var curBlock = animation.block;
                        log.Log($"EnsureRightBlock {newBlock.name} {newBlock.value} " 
                                + $"< {curBlock.name} {curBlock.value}");
                        
                        // Evaluated only when called, because the node links change below.
                        Func<bool> mergingNode = () => animation.mergingBlock.node.boardXY == old;
                        Func<bool> curNode = () => animation.block.node.boardXY == animation.oldBoardXY;
                        log.Log($"All these must be true: \n " +
                                $" > {mergingNode()}: {animation.mergingBlock.node.boardXY} == {old}\n" +
                                $" > {curNode()}: {animation.block.node.boardXY} == {animation.oldBoardXY}");
                        log.Log($"node {animation.node.boardXY} contains {animation.node.block.id} at {animation.node.block.transform.position.xy()} ");
                        log.Log($"{mergingNode()} " +
                                $"|| fixes to node {old} contained {animation.block.node.block?.id}(exp={animation.block.id}) at {animation.block.node.block?.transform.position.xy()} (exp={animation.block.node.transform.position.xy()})");
                        log.Log($" {curNode()} " +
                                $"|| node {animation.oldBoardXY} contained {animation.mergingBlock.node.block?.id}(exp={animation.mergingBlock.id}) " +
                                $"at {animation.mergingBlock.node.block?.transform.position.xy()} (exp={animation.mergingBlock.node.transform.position.xy()})");

                        // The destination node is emptied before the blocks are unlinked.
                        animation.node.block = null;
                        log.Log($"node {animation.node.boardXY} contains {animation.node.block?.id} at {animation.node.block?.transform.position.xy()} ");

                        if (mergingNode()) {
                            log.Log("No animation needed for merging node");
                        }
                        else {
                            // A merging block found on another node is detached from that node.
                            animation.mergingBlock.node.block.node = null;
                            animation.mergingBlock.node.block = null;
                            log.Log($"Removing {animation.mergingBlock.node.boardXY} since animation mismatch");
                            log.Log($"node {(animation.mergingBlock.node.boardXY == old ? "DO MATCH" : "DO NOT MATCH")}");
                        }
                        log.Log("NOT MATCH FIX: " +
                                $"node {old} contained {animation.block.node.block?.id}(exp={animation.block.id}) at {animation.block.node.block?.transform.position.xy()} (exp={animation.block.node.transform.position.xy()})");
                        animation.block.node = null;
                        log.Log("NOT MATCH FIX: " +
                                $"node {animation.oldBoardXY} contained {animation.mergingBlock.node.block?.id}(exp={animation.mergingBlock.id}) at {animation.mergingBlock.node.block?.transform.position.xy()} (exp={animation.mergingBlock.node.transform.position.xy()})");
                        animation.mergingBlock.node = null;

                        log.Log($"{newBlock.name}/{curBlock.name} must be == {animation.mergingBlock.name}/{animation.block.name}");
                        log.Log("  " + newBlock.node + " = " + animation.node + " = " + "some old node");
                        // The record now points at the start cell, so the check after this branch
                        // clears that node only if the mover still sits there.
                        animation.node = animation.oldBoardXY.Value.ToNode(nodes);
                        log.Log("  " + newBlock.node + " = " + animation.node + " = " + "some old node");
                        log.Log($"{newBlock.name}/{curBlock.name} must be == {animation.mergingBlock.name}/{animation.block.name}");
                    }
                }
                else {
                    log.Log("ANIMATION HAS NO MERGING");
                }

                if (animation.mergingBlock != null) {
                    Vector2Int mergingBlockNodeBoardXY = animation.mergingBlockNode.boardXY;
                    log.Log($"Merging block at {animation.node.boardXY.x}), {animation.node.boardXY.y}), " +
                            $"{animation.boardXY.x - 1}), {animation.boardXY.y - 1}): " 
                            + $"{animation.block.value} + {animation.mergingBlock.value}" 
                            + $" {mergingBlockNodeBoardXY} - "
                            + $" {animation.mergingBlock.node.boardXY} / {animation.node.boardXY}");
                    var old = new Vector2Int(animation.oldBoardXY.Value.x-1, animation.oldBoardXY.Value.y-1);
                    log.Log($"merging blocks {animation.mergingBlock.name}({animation.mergingBlock.value})<-"
                            + $"{animation.block.name}({animation.block.value})"
                            + $" on node {animation.mergingBlock.node.boardXY} should be back at {old}" + $" for {animation}");
                }

                // ToNode takes the unshifted oldBoardXY, the start cell the record captured.
                animation.block.node = animation.oldBoardXY.Value.ToNode(nodes);
                // Marking the record here stops a second pass from moving the block again.
                animation.haveReversedAlready = true;
                if (animation.node != null && animation.node.block == animation.block) {
                    log.Log("clear node since block is there");
                    animation.node.block = null;
                }
                log.Log($"block {animation.block.name}({animation.block.value})"  
                               + $" should move back to node {animation.block.node.boardXY}" + $" for {animation}");

                // Inserted at time 0, so all reversal tweens of one undo play together.
                seq2.Insert(0, 
                    animation.block.transform.DOMove(animation.block.node.transform.position, 
                        _travelTime/_animSpeedMultiplier)
                        .SetEase(Ease.InCirc));
            }
            else if (animation.type == AnimationType.Spawn && !animation.haveReversedAlready) {
                log.Log($"SADKJASDJ THIS IS A GOOD EXAMPLE {animation.block.id}");
                bool ok = true;
                // Compares against every non-merge record whose block carries this spawn's id; a
                // mismatch between either node and the spawn's boardXY clears ok.
                foreach (var a1 in lastMoveAnimations.Where(a => !a.isMerge)) {
                    if (a1.block.id == animation.blockId) {
                        var old = new Vector2Int(a1.oldBoardXY.Value.x-1, a1.oldBoardXY.Value.y-1);
                        log.Log($"+ NODE OXY: {a1.oldBoardXY}->{old} // NXY: {a1.node.boardXY} ");
                        if (animation.block.node.boardXY != animation.boardXY || a1.node.boardXY != animation.boardXY) {
                            ok = false;
                            log.Log($"  != {animation.boardXY}");
                        }
                    }
                }
                
                // Spawns that belong to a merge, and mismatched ones, go back to the pool at once,
                // outside the sequence.
                if (!ok || animation.isMerge) {
                    log.Log("CMON HOH OH OH KOH OHH ");
                    log.Log("REMOVING BLOCK OUTSIDE OF UNDO PIPELINE");
                    log.Log($"BASED ON {animation.block} {animation.blockId} {animation.boardXY}");
                    lastMoveAnimations.ForEach(a => {
                        log.Log(a + $" {a.block.value}/{a.mergingBlock?.value}");
                        log.Log(blocks.Select(b => Tuple.Create(b, b.id)) + $" from {blocks.Count} blocks");
                    });
                    //Block is removed when needed, no animation needed
                    DestroyBlock(blocks.FirstOrDefault(block => block.id == animation.blockId));
                }
                else {
                    log.Log("REMOVING BLOCK IN UNDO PIPELINE");
                    // Otherwise the removal waits for the sequence to play, and it also drops the
                    // block from blocks.
                    seq2.InsertCallback(0, () => RemoveBlock(animation.block));
                }
                animation.haveReversedAlready = true;
                
            }
            else if (animation.type == AnimationType.Remove && !animation.haveReversedAlready) {
                // Remove records cannot be reversed.
                throw new ArgumentException();
            }
            else
                Assert.IsTrue(animation.type == AnimationType.Move);
        }

        /// <summary>
        /// Applies the snapshot from CommitUndo, or from generation, to the view and then to the
        /// model together with its score, and returns to WaitingInput.
        /// </summary>
        private void DoUndo() {
            log.Log($"undoing board {gameState.ABPhrasKey}");
            ApplyGameState(previousBoardState);
            // Cloned, so the next move on the model cannot change the snapshot, which a second
            // DoUndo would apply again.
            gameState.field = (int[,])previousBoardState.Clone();

            gameState.SetScore(previousScore);
            // The next move builds its animations on a fresh sequence, not on this one that ends in DoUndo.
            animationRunner = CreateSequence();

            // The log parses the "Undos" text resource as an integer; text that is not a number
            // throws here, before the state is set back to WaitingInput.
            Debug.Log($"saved={SaveGame.Load<int>("undo", 0)} " +
                      $"=> {int.Parse(Resources.Load<TextAsset>("Undos").text)}");
            ChangeState(GameState.WaitingInput);
        }
        /// <summary>
        /// Makes the shown blocks match state. The first pass sends to the pool every active Block
        /// in the scene that is not on the node of a cell holding its value; the second gives each
        /// non-empty cell without such a block a new one. For example, if cell (1, 2) holds 8 and a
        /// 4 sits on nodes[1, 2], the 4 is removed and an 8 is created.
        /// </summary>
        private void ApplyGameState(int[,] state) {
            foreach (var btoRem in GameObject.FindObjectsOfType(typeof(Block))) {
                var b = (Block) btoRem;
                bool shouldRemove = true;
                for (int x = 0; x < state.GetLength(0) && shouldRemove; x++) {
                    for (int y = 0; y < state.GetLength(1) && shouldRemove; y++) {
                        // One block with the matching value on the matching node is enough to keep
                        // it; clearing shouldRemove also ends the outer loop.
                        if (state[x,y] == b.value && b.node == nodes[x, y]) {
                            shouldRemove = false;
                            break;                            
                        }
                    }
                }
                if(shouldRemove)
                    RemoveBlock(b);
            }
            // The scene is searched once per cell, 16 times on a 4 by 4 board.
            for (int x = 0; x < state.GetLength(0); x++) {
                for (int y = 0; y < state.GetLength(1); y++) {
                    log.Log($"node {x}, {y} contains {nodes[x, y].block} "
                            + $"at {nodes[x, y].block?.transform.position.xy()} (exp={nodes[x, y].transform.position.xy()})");
                    Block find = GameObject.FindObjectsOfType(typeof(Block)).Select(b => (Block) b)
                        .FirstOrDefault(b => b.value == state[x,y] && b.node == nodes[x, y]);
                    if (find == null) {
                        if(state[x,y] != 0)
                            blocks.Add(CreateBlock(nodes[x, y], state[x, y]));
                    }
                    else if (find.gameObject.activeSelf == false) {
                        find.gameObject.SetActive(true);
                    }
                    log.Log($"node {x}, {y} contains {nodes[x, y].block} "
                            + $"{nodes[x, y].block?.transform.position.xy()} (exp={nodes[x, y].transform.position.xy()})");
                }
            }
        }

        /// <summary>
        /// Ends a merge: baseBlock goes back to the pool, mergingBlock's value is added to
        /// GameManager.score, and mergingBlock bulges up and back on animationRunner, with the
        /// merge sound at the peak.
        /// </summary>
        private void MergeBlocks(Block baseBlock, Block mergingBlock, Sequence sequence) {
            GameManager.score += mergingBlock.value;
            RemoveBlock(baseBlock);
            // The bulge size reuses _bulgeOnMergeTime: 0.2 scales the block to 1.2 over
            // _travelTime, then back to 1 over 0.2.
            float bulge = _bulgeOnMergeTime;
            animationRunner.InsertCallback(0, () => {
                // whileMoving is true during the growing half of the bulge.
                whileMoving = true;
            });
            animationRunner.Insert(0, mergingBlock.transform.DOScale(1 + bulge, _travelTime)
                .SetEase(Ease.OutBack));
            animationRunner.InsertCallback(_travelTime, () => {
                whileMoving = false;
                GameManager.i.soundSource.PlayOneShot(mergeSound);
            });
            animationRunner.Insert(_travelTime, mergingBlock.transform.DOScale(1, _bulgeOnMergeTime).SetEase(Ease.InBack));
        }
        /// <summary>
        /// Returns the block to the pool and removes it from blocks; used when a block leaves the
        /// board for good.
        /// </summary>
        private void RemoveBlock(Block block) {
            DestroyBlock(block);
            blocks.Remove(block);
        }

        /// <summary>
        /// Only returns the block to the pool; blocks still lists it.
        /// </summary>
        private void DestroyBlock(Block block) {
            blockPool.ReturnToPool(block);
        }
        /// <summary>
        /// Writes the keys that GetGameState reads back on the next opening: "grid", "undo" and
        /// "score".
        /// </summary>
        private void SaveState() {
            SaveGame.Save("score", gameState.Score);
            SaveGame.Save("undo", numUndosRemaining);            
            SaveGame.Save("grid", gameState.field);
        }
        /// <summary>
        /// Saving on exit lets the next opening resume this board.
        /// </summary>
        protected override void GameIsAboutToExit() {
            SaveState();
        }

        /// <summary>
        /// Saving on pause keeps the stored board current in case the game does not come back.
        /// </summary>
        protected override void GameIsAboutToPause() {
            SaveState();            
        }

        /// <summary>
        /// Registers a phrase handler before the base Awake runs: objects whose name contains
        /// "Possible" get ABPhrasUX, and all others get ABPhrasKey.
        /// </summary>
        protected override void Awake() {
            this.OnSetPhrase(e => {
                Debug.Log("Un2");
                transform.SetPhrases((object o) => ((Object)o).name.Contains("Possible") ?
                    gameState.ABPhrasUX : gameState.ABPhrasKey);
            });
            base.Awake();
        }
        /// <summary>
        /// Builds the pools, the blocks list and the four toasts, wires the undo button, then
        /// generates the first board; all of these must exist before GenerateGrid and Update run.
        /// </summary>
        public override void Start() {
            Debug.Log("PANAPANA THE AB NUMBER IS " + gameState?.AB1XP);
            // Pool parents come from GameManager when it exists, otherwise this transform; each
            // new block is initialised with its own log and drawn at canvas sorting order 130.
            blockPool = new Pool<Block>(GameManager.i?.blocksRootPool ?? this.transform, ()=> {
                var block = Instantiate(_blockPrefab);
                block.Init(new PrefixedLog("Block"), log);
                block.GetComponent<Canvas>().sortingOrder = 130;
                return block;
            });
            newHighPool = new ParticleSystemPool(GameManager.i?.particlesRootPool ?? this.transform, 
                () => Instantiate(_newHighNumber));
            blocks = new List<Block>();
            
            // Hint toast shown while isFirstRun holds.
            swipeToast = new SmartToast {
                txt = GameManager.ReplaceAllButtons("swipe_for_free_hint"),
                txtOver = GameManager.ReplaceAllButtons("swipe_for_undo_hint"),
                parent = GameManager.i.uiPool.transform,
                instance = null,
                delayed = true,
                swipeToast = true,
                shareSpot = false,
                condition = () => isFirstRun,
                priority = -1
            };
            undoNotPossibleToast = new SmartToast {
                msgKey = "no_more_undos",
                parent = GameManager.i.uiPool.transform,
                instance = null,
                delayed = false,
                swipeToast = false,
                shareSpot = false,
                enabled = false
            };
            // gameState is assigned only by GenerateGrid, which is called below, so this msgKey
            // starts null until ShowNotDiagonalSwipeToast sets it.
            notDiagonalSwipeToast = new SmartToast {
                msgKey = gameState?.ABPhrasUX,
                parent = GameManager.i.uiPool.transform,
                instance = null,
                delayed = false,
                swipeToast = false,
                shareSpot = false,
                enabled = false
            };
            swipeAnotherDirToast = new SmartToast {
                msgKey = gameState?.ABPhrasUX,
                parent = GameManager.i.uiPool.transform,
                instance = null,
                delayed = false,
                swipeToast = false,
                shareSpot = false,
                enabled = false
            };
            swipeToast.STShow();
            _undoButton.buttonScript.onClick.AddListener(UndoLastMove);
            GenerateGrid();
            ChangeState(GameState.WaitingInput);
            // The shared restart arguments are created on first use; shouldResume follows the
            // WorkingUndo remote flag and is true when the flag has no value.
            RestartLevelArguments a = (RestartLevelArguments) Defer.Arguments.GetOrAdd("reLevelArgs", new RestartLevelArguments());
            a.shouldResume = JF.RemoteFlags.GetOrDefault(JF.RemoteFlag.WorkingUndo, defaultValue: true);
        }
        /// <summary>
        /// Created with the controller, so a sequence exists before the first move; most steps
        /// replace it rather than reuse it.
        /// </summary>
        private Sequence animationRunner = CreateSequence();
        /// <summary>
        /// True while a merge bulge is growing.
        /// </summary>
        private bool whileMoving;

        /// <summary>
        /// Lays out the size-by-size nodes, (0, 0) at the bottom left, each a block's width apart.
        /// </summary>
        private void CreateGrid(int size) {
            nodes = new Grid2D<Node>(size, size);
            // Node spacing is the width of the block prefab.
            float step = _blockPrefab.GetComponent<RectTransform>().sizeDelta.x;
            for (int x = 0; x < size; x++) {
                for (int y = 0; y < size; y++) {
                    Node node = Instantiate(_nodePrefab, transform);
                    node.name = $"Node {x},{y}";
                    node.boardXY = new Vector2Int(x, y);
                    // Centres the grid on the controller: with size 4 and a step of 100, x runs
                    // from -150 to 150.
                    node.transform.localPosition = new Vector3((x - (size - 1) / 2f) * step, (y - (size - 1) / 2f) * step);
                    nodes[x, y] = node;
                }
            }
        }

        /// <summary>
        /// The model for a new game: two tiles of 2 or 4 on an empty board, with the undo allowance
        /// of the difficulty. When the level opens, the game SaveState kept ("grid", "undo", "score")
        /// comes back instead while it has a move left, so saving it again at once keeps its score.
        /// Its score and its end reach the level.
        /// </summary>
        private Z048GameModel GetGameState() {
            int[,] saved = null;
            // Resumes only on this controller's first board, when no grid exists yet, and only
            // from a saved grid that still has a move; a finished saved game starts fresh.
            bool resume = nodes == null && SaveGame.TryLoad("grid", out saved) && Z048GameLogic.IsAnyMovePossible(saved);
            int[,] field = resume ? saved : new int[4, 4];
            for (int i = 0; i < 2 && !resume; i++) {
                // Cells are numbered 0 to 15 with x = c % 4 and y = c / 4, so 6 is (2, 1); the new
                // board here is always 4 by 4.
                List<int> free = Enumerable.Range(0, 16).Where(c => field[c % 4, c / 4] == 0).ToList();
                int cell = free[Random.Range(0, free.Count)];
                // The same split as SpawnBlocks: 70 percent 2s, otherwise 4s.
                field[cell % 4, cell / 4] = Random.value <= 0.7f ? 2 : 4;
            }
            // A resumed game keeps its saved undos and score; a new one starts with the
            // difficulty's allowance and a score of 0.
            Z048GameModel model = new Z048GameModel(field) { AB1XP = resume ? SaveGame.Load("undo", GetSettings().numUndos) : GetSettings().numUndos, score = resume ? SaveGame.Load<long>("score", 0) : 0 };
            // Score changes in the model are forwarded to the level's score.
            model.onScore = s => score = (int)s;
            // At the end of a game, the view is synced to the final field before Ended runs and
            // the state is saved.
            model.onEnd = won => {
                ApplyGameState(gameState.field);
                Ended(won);
                SaveCurrentState();
            };
            return model;
        }

        /// <summary>
        /// Fingerprints of the boards chosen by the weighted GetGameState; kept for the
        /// controller's lifetime.
        /// </summary>
        private readonly HashSet<ulong> playedBoards = new HashSet<ulong>();

        /// <summary>
        /// Draws aa candidate boards and picks one by the weight diff gives its difficulty (0 for
        /// the plainest board, 1 for the hardest), leaving out boards played already.
        /// </summary>
        private Z048GameModel GetGameState(string player, bool firstRun, int aa, Func<double, double> diff,
            Func<Z048GameModel, ulong> preventRepeat) {
            List<(Z048GameModel model, double weight)> candidates = new List<(Z048GameModel, double)>();
            for (int i = 0; i < aa; i++) {
                Z048GameModel candidate = GetGameState();
                // A candidate already played is skipped, so fewer than aa candidates may remain.
                if (playedBoards.Contains(preventRepeat(candidate))) continue;
                // Grid quality 16 maps to 0 and 28 maps to 1, so 22 gives 0.5; qualities outside
                // that range give values outside 0 to 1.
                double d = (Z048GameLogic.CalcGridQuality(candidate.field) - 16) / 12.0;
                candidates.Add((candidate, diff(d)));
            }
            // If every candidate was played already, a plain board is used and is not recorded.
            if (candidates.Count == 0) return GetGameState();
            // A roulette pick: weights 1.0, 0.65 and 0.1 sum to 1.75, so a pick of 1.2 passes the
            // first (leaving 0.2) and lands on the second.
            double pick = Random.value * candidates.Sum(c => c.weight);
            // The last candidate is the fallback if rounding leaves pick above zero.
            Z048GameModel chosen = candidates.Last().model;
            foreach (var c in candidates) {
                if ((pick -= c.weight) <= 0) { chosen = c.model; break; }
            }
            playedBoards.Add(preventRepeat(chosen));
            return chosen;
        }

        /// <summary>
        /// The blocks on the board by x, then y; with a positive direction the order is reversed,
        /// so blocks nearest the far edge come first.
        /// </summary>
        private List<Block> GetBlocksInOrder(int positiveComponent) {
            // Only nodes that hold a block are listed.
            List<Block> ordered = nodes.values.Where(n => n.block != null).Select(n => n.block)
                .OrderBy(b => b.node.boardXY.x).ThenBy(b => b.node.boardXY.y).ToList();
            if (positiveComponent > 0) ordered.Reverse();
            return ordered;
        }

        /// <summary>
        /// Keeps the board and score before the move about to be made, so one undo can restore
        /// them; a committed move is a round.
        /// </summary>
        private void CommitUndo() {
            // A copy, so the model's later changes leave the snapshot as it is.
            previousBoardState = gameState.Copy().field;
            previousScore = gameState.Score;
            round++;
            // Undo is offered only while the allowance lasts.
            canUndo = numUndosRemaining > 0;
            UpdateUndoButton(true);
        }

        private void PlayNewHighNumberParticle() {
            newHighPool.PlayEffect(transform.position, 1f);
        }

        /// <summary>
        /// Saves the game as the state for its difficulty: tiles, score, finished flag, highest
        /// marker and undos left.
        /// </summary>
        private void SaveCurrentState() {
            StateForDiff saved = new StateForDiff {
                score = gameState.Score,
                blocks = new List<StateForDiff.BlockInf>(),
                gameIsFinished = ended,
                previousHigh = previousHigh,
                numUndosRemaining = numUndosRemaining
            };
            // Only non-empty cells are written, each as its value with x and y.
            for (int x = 0; x < gameState.size; x++)
                for (int y = 0; y < gameState.size; y++)
                    if (gameState.field[x, y] != 0)
                        saved.blocks.Add(new StateForDiff.BlockInf { value = gameState.field[x, y], x = x, y = y });
            // One save per difficultySetting, so games of different difficulties do not overwrite
            // each other.
            SaveGame.Save("state_" + difficultySetting, saved);
        }

        /// <summary>
        /// The record list exists from construction, before Start or any move.
        /// </summary>
        public Z048Controller() {
            lastMoveAnimations = new List<AnimationInf>();
        }
    }
}
