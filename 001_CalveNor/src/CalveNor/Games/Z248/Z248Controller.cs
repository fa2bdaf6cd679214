/*
 * Runs one level of a number-merging grid game in Unity: it builds a board of pooled blocks sized
 * by the current difficulty, lets the player drag a chain of blocks, and on release doubles the
 * chain, removes the joined units, then drops and respawns blocks in a DOTween sequence. Block
 * selection callbacks lead into OnTouchEnded. The sequence it starts ends in CheckForNewHigh,
 * which calls ChangeState. Entering WaitingInput there decides win or loss and saves the board.
 * Start either rebuilds a saved, unfinished board or makes a new one, and wires an undo button
 * that trims high blocks and refills the board. The shared state is the blocks list, state,
 * highestBlockNumber, numUndosRemaining and round, all changed by these paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CalveNor.Games.Z248
{
    /// <summary>
    /// Holds the block list, the current GameState and the undo count. It is driven by block
    /// callbacks, DOTween sequences and the overridden level hooks: Awake, Start, Restart, pause
    /// and exit.
    /// </summary>
    public class Z248Controller : LevelControllerExt
    {
        /// <summary>
        /// Maps each block value to its colour, sprite and score factor. GetBlockTypeByValue throws
        /// for a value with no entry, and Start takes the first entry's value as minBlockNumber.
        /// </summary>
        [SerializeField] private List<BlockType> _types;
        /// <summary>
        /// One Settings per difficulty. GetSettings picks among them on every call, so grid size,
        /// undos and win score follow GameController's current Difficulty.
        /// </summary>
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;
        [Header("Prefabs")]
        [SerializeField] private Z248Grid grid;
        [SerializeField] private BlockSequencer blockSequencer;
        [SerializeField] private Block blockPrefab;

        /// <summary>
        /// Its click handler is wired in Start and its badge is set by UpdateUndoButton. Update
        /// shows it only while waiting for input with nothing selected.
        /// </summary>
        [SerializeField] [Tooltip("Not using currently")]
        private PowerButton undoButton;

        [Header("TopPreview")]
        public GameObject topPreview;
        /// <summary>
        /// Set in GenerateGrid to the grid node at (cols/2, 0); with 5 columns that is x 2.
        /// </summary>
        public Node topNode;
        private Block topBlock;

        [Header("Animations")]
        [SerializeField] private float fallTimePerSq;
        [SerializeField] private Scheme darkScheme;
        [SerializeField] private Scheme lightScheme;
        /// <summary>
        /// Chosen in Start from the dark-mode flag. The undo handler moves and emits its
        /// clearEffect.
        /// </summary>
        private Scheme scheme;

        [Header("Audio")]
        [SerializeField] private AudioClip pianoSound;
        [SerializeField] private AudioClip newHighSound;
        [SerializeField] private AudioClip eliminationSound;

        /// <summary>
        /// Per-difficulty numbers: grid size, undos at the start, and the block value that wins.
        /// </summary>
        [Serializable]
        public class Settings
        {
            public int rows;
            public int columns;
            public int numUndos;
            public int winScore;
        }

        /// <summary>
        /// Effect objects for one colour scheme. Start builds pools from clearEffect and
        /// mergedBlockEffect.
        /// </summary>
        [Serializable]
        public class Scheme
        {
            public GameObject newHighNumber;
            public GameObject eliminationEffect;
            public ParticleSystem mergedBlockEffect;
            public ParticleSystem clearEffect;
        }

        /// <summary>
        /// Reads the difficulty on each call rather than caching it.
        /// </summary>
        private Settings GetSettings()
        {
            return GetSettings(GameController.instance.Difficulty);
        }

        private Settings GetSettings(Difficulty diff)
        {
            switch (diff)
            {
                // Any difficulty not listed falls through to the easy settings.
                default:
                case Difficulty.Easy:
                    return easySettings;
                case Difficulty.Medium:
                    return mediumSettings;
                case Difficulty.Hard:
                    return hardSettings;
            }
        }

        private void PlayPianoSound(float pitch) {
            SoundController.instance.PlaySound(pianoSound, 1, pitch);
        }

        private ParticleSystemPool clearEffectPool;
        private ParticleSystemPool mergedBlockEffectPool;
        private Pool<Block> blocksPool;
        /// <summary>
        /// Set in Awake, and only when a GameController exists: true on any run but the first.
        /// </summary>
        private bool eliminateEveryNewHigh;

        /// <summary>
        /// Per-difficulty persisted state. SaveState and ChangeState write to it, and the pause and
        /// exit hooks call Save.
        /// </summary>
        private GameState<StateForDiff> gameState;

        private List<Block> blocks;
        private GameState state;
        private int round;
        /// <summary>
        /// Largest block number seen. UpdateHighestMarkings raises it, undo lowers it by 24 (not
        /// below 0), and GetNewTileValue reads it to pick 2 or 4.
        /// </summary>
        private double highestBlockNumber;
        private bool havePositionedTop;
        /// <summary>
        /// ResetValues restores it from Settings.numUndos, and each undo takes one. At zero,
        /// ChangeState can declare a loss on a stuck board.
        /// </summary>
        public int numUndosRemaining;
        private bool isFirstRun;
        [ReadOnly] private double minBlockNumber;
        private SmartToast dragToast;
        private SmartToast canSwipeDiagonallyToast;
        private SmartToast canDoubleNumberToast;
        private float initialBlockScale;
        /// <summary>
        /// Counts selections that joined diagonally to the previous unit. Zero after three rounds
        /// triggers the diagonal hint. Above zero, CheckForNewHigh also counts heads equal to the
        /// highest.
        /// </summary>
        private int numDiagonalConnectionsMadeThisSession;
        // The reward ad is shared, so its handlers are added once, at the first new high.
        private bool rewardHandlersAdded;

        /// <summary>
        /// state starts as GenerateLevel, the default. This class only ever sets WaitingInput,
        /// Moving, Win and Lose.
        /// </summary>
        public enum GameState
        {
            GenerateLevel,
            SpawningBlocks,
            WaitingInput,
            Moving,
            Win,
            Lose
        }

        /// <summary>
        /// Fresh sequence at timeScale 1, so its own speed is not scaled.
        /// </summary>
        private static Sequence CreateSequence() {
            var s = DOTween.Sequence();
            s.timeScale = 1;
            return s;
        }

        /// <summary>
        /// Removing before adding means repeated calls made through this method leave one copy of
        /// cb attached.
        /// </summary>
        private static void SeqOnComplete(Sequence seq, TweenCallback cb) {
            seq.onComplete -= cb;
            seq.onComplete += cb;
        }

        /// <summary>
        /// Linear search by exact value. Every number put on a block must appear in _types, or this
        /// throws.
        /// </summary>
        private BlockType GetBlockTypeByValue(double value) {
            foreach (var t in _types)
                if (t.value == value)
                    return t;

            throw new Exception("Value out of range");
        }

        /// <summary>
        /// Any state but WaitingInput is only recorded. On entering WaitingInput, the state may
        /// turn into Win or Lose. Either end disables touch on all blocks, persists a completed
        /// marker and reports the result.
        /// </summary>
        private void ChangeState(GameState newState) {
            state = newState;

            var startedWaitingForInput = state == GameState.WaitingInput;

            // A block of the winning value wins; a board with no chain left and no undo loses.
            if (startedWaitingForInput && blocks.Exists(b => b.number >= GetSettings().winScore))
                state = GameState.Win;
            else if (startedWaitingForInput && numUndosRemaining <= 0 && AreWeStuck())
                state = GameState.Lose;
            if (state == GameState.Win || state == GameState.Lose) {
                blocks.ForEach(b => b.SetTouchable(false));
                gameState.PersistState(diff => new StateForDiff { completed = true });
                Ended(state == GameState.Win);
            }

            // Saving comes after the end checks, and SaveState skips Win and Lose, so a finished
            // board keeps its completed marker.
            if (startedWaitingForInput)
                SaveState();
        }

        private void GenerateGrid() {
            // A rebuild deactivates old blocks and drops them from the list back to front, then
            // destroys the old preview.
            if (blocks != null) {
                for (var i = blocks.Count - 1; i >= 0; i--) {
                    var block = blocks[i];
                    block.gameObject.SetActive(false);
                    blocks.RemoveAt(i);
                }

                Destroy(topPreview);
                topBlock = null;
            }

            var settings = GetSettings();

            var rows = settings.rows;
            var cols = settings.columns;

            grid.rows = rows;
            grid.cols = cols;

            blocks = new List<Block>();
            grid.CreateGrid(node => {
                // With 6 rows, a node made at row 2 reports row 8. SpawnBlocksInternal treats row
                // >= rows as a board row, and Start subtracts rows again when restoring saved
                // rows.
                node.row += GetSettings().rows; //have room for the topNode
                var b = CreateBlock(node, GetNewTileValue());
                b.DoAppearAnimation(0.2f, Random.value * 0.5f);
            });

            Debug.Log($"DevLog GenerateGrid: rows=[{rows}], cols=[{cols}], blocks.Count=[{blocks.Count}]" );

            var xSpray = 1f;
            var ySpray = 1f;

            topNode = grid.GetNodeAtPos(cols/2, 0); //middle column
            // First preview value: 2 while the highest block is under 24, else 4. Update and
            // UpdateTopPreview later overwrite it from GetNewTileValue.
            var value = highestBlockNumber < 24 ? 2 : 4;
            topPreview = new GameObject("Preview");
            topPreview.transform.position = Vector3.zero;
            topPreview.transform.localScale = Vector3.one * 1.5f;
            topPreview.transform.SetParent(transform);
            topBlock = ObjectPool.instance.Get(blockPrefab);
            topBlock.name = "TopBlock";
            topBlock.transform.SetParent(topPreview.transform);
            topBlock.transform.localPosition = Vector3.zero;
            // Starts at zero scale. UpdateTopPreview grows it to 1 and HideTopBlock shrinks it
            // back.
            topBlock.transform.localScale = Vector3.zero;
            topBlock.text.text = "" + value;
            // White in the tutorial at first. Update recolours it every frame from the block type.
            topBlock.body.color = GameController.instance.levelChecker.doTutorial ? Color.white : GetBlockTypeByValue(value).color;
            topBlock.onSelected = OnSelected;
            topBlock.onDeselected = OnDeselected;
            topBlock.textComponent = topPreview.GetComponentInChildren<TMP_Text>();
            topBlock.body.sprite = GetBlockTypeByValue(value).sprite;
            // Tweens the container's y scale to its own x scale, 1.5, over half a second.
            var yScale = GetPreviewBlockScaleY();
            topPreview.transform.DOScaleY(yScale, 0.5f);
        }

        /// <summary>
        /// Works on a copy, because RemoveBlock's sequence later removes each block from blocks.
        /// </summary>
        private void ClearBlocksAndNodes() {
            foreach (var b in blocks.ToArray())
                RemoveBlock(b);
        }

        /// <summary>
        /// Skipped in the tutorial. Otherwise the badge shows numUndosRemaining, animating an
        /// increase when asked.
        /// </summary>
        private void UpdateUndoButton(bool doIncreaseAnimation) {
            if (GameController.instance.levelChecker.doTutorial)
                return;

            var source = "Game";

            if (undoButton)
                undoButton.SetBadgeValue(numUndosRemaining, doIncreaseAnimation, source);
        }

        /// <summary>
        /// Called from Start before the board is built. It restores the undo count, zeroes round
        /// and the diagonal counter, and forgets shown hint toasts so they can appear again.
        /// </summary>
        private void ResetValues() {
            StopCoroutine(ShowToast(null));

            numUndosRemaining = GetSettings().numUndos;
            round = 0;

            dragToast = null;
            canSwipeDiagonallyToast = null;
            canDoubleNumberToast = null;
            numDiagonalConnectionsMadeThisSession = 0;
        }

        public override bool CanRestart() {
            return true;
        }

        protected override void Restart() {
            GameController.instance.RestartLevel();
        }

        private Node GetNodeAtPos(int x, int y) {
            return GetNodeAtPos(new Vector2Int(x, y));
        }

        private Node GetNodeAtPos(Vector2Int pos) {
            return grid.GetNodeAtPos(pos);
        }

        private bool AreWeStuck() {
            var res = grid.AreWeStuck();
            return res;
        }

        private void SpawnBlocks(Sequence seq) {
            SpawnBlocksInternal(seq);
        }

        /// <summary>
        /// Fills every empty node with a block of the current tile value, animated from the
        /// sequence start. On a full board with no undos left, it can add a one-second pause. It
        /// always ends by appending CheckForNewHigh(true), which brings the game back to
        /// WaitingInput.
        /// </summary>
        private void SpawnBlocksInternal(Sequence seq) {
            var createdNew = false;

            foreach (var node in grid.GetInverseNodeList()) {
                if (node.IsEmpty()) {
                    var b = CreateBlock(node, GetNewTileValue());
                    createdNew = true;

                    var appearDelay = 0.2f;
                    var opacityDelayFactor = 0.8f;
                    seq.Insert(0, b.DoAppearAnimation(0.2f, Random.value * opacityDelayFactor, appearDelay));

                    //don't move the node if it wasn't created below the visible block area
                    var firstVisibleRow = node.row >= GetSettings().rows;
                    // Only blocks placed on board rows get a Move to their node, inserted at time
                    // 0 alongside their appear animation.
                    if (firstVisibleRow) {
                        var moveDelay = appearDelay * (1 - opacityDelayFactor);
                        seq.Insert(0, b.Move(blockSequencer, node.x, node.y, appearDelay));
                    }
                }
            }

            //small optimization, since off screen doesn't need to be cleared in-game
            var doShowAboutToClear = true;
            // Full means one block per cell: 5 columns by 6 rows needs 30 blocks in the list.
            var mayBeStuck = blocks.Count >= GetSettings().columns * GetSettings().rows;
            if (mayBeStuck) {
                foreach (var b in grid.GetInverseList<Block>()) {
                    if (b.IsGood()) {
                        // A grid group of three or more for this block's number leads to the
                        // pause, but only when no undo remains.
                        var e = grid.GetGroupGreaterOrEqual<Block>(b.number, 1, null, group: true);
                        if (e.Count > 2) {
                            if (numUndosRemaining <= 0) {
                                seq.AppendInterval(1);

                                seq.AppendCallback(() => {
                                    if (doShowAboutToClear) {
                                        doShowAboutToClear = false;
                                    }
                                });
                                // Stops the scan after the first qualifying block.
                                break; // one pause, not one per block
                            }
                        }
                    }
                }
            }

            // Appended, so it runs after every inserted appear, move and drop tween has finished.
            seq.AppendCallback(() => CheckForNewHigh(true));
        }

        /// <summary>
        /// Finds blocks whose connection head value is above highestBlockNumber, or equal to it
        /// once a diagonal join was made. On the first hit it subscribes the reward-ad handlers,
        /// and the reward doubles every block.
        /// </summary>
        private void CheckForNewHigh(bool setToWaitingInputWhenDone = false) {
            var e = grid.GetGroup<Block>(c => c.connection.GetHeadValue() > highestBlockNumber
                                              || (numDiagonalConnectionsMadeThisSession > 0 &&
                                                  c.connection.GetHeadValue() >= highestBlockNumber));

            // rewardHandlersAdded is never reset in this class, so later calls go straight to the
            // state change.
            if (e.Count > 0 && !rewardHandlersAdded) {
                rewardHandlersAdded = true;
                string msgId = null;

                if (GameController.instance.levelChecker.doTutorial && canSwipeDiagonallyToast != null)
                    msgId = canSwipeDiagonallyToast.GetId();
                else if (!AdManager.instance.canRewardAdExist.Value && canDoubleNumberToast != null)
                    msgId = canDoubleNumberToast.GetId();

                var reward = AdManager.instance.rewardAd;
                var source = "Game (Z248)";
                reward.onAdWillShow += amount => Analytics.instance.StartNewDisplaySequence(source);
                reward.onUserWasRewarded += amount => {
                    Analytics.instance.AddSpentToDisplaySequence("User was rewarded");
                    MultiplyAllBlocksBy(2);
                };
                reward.onAdClosed += amount =>
                    Analytics.instance.AddSpentToDisplaySequence(AdManager.CloseMessage);
            }

            // The spawn sequence passes true, so ChangeState then runs the win, loss and save
            // checks.
            if (setToWaitingInputWhenDone)
                ChangeState(GameState.WaitingInput);
        }

        private void UpdateHighestMarking(Block b) {
            if (b.number == highestBlockNumber)
                b.ShowHighlight();
        }

        /// <summary>
        /// First raises highestBlockNumber to the largest number on the board, never lowering it,
        /// then highlights every block equal to it. With blocks 8, 16 and 16 and a stored 12, it
        /// becomes 16 and both 16s are highlighted.
        /// </summary>
        private void UpdateHighestMarkings() {
            foreach (var b in blocks)
                if (b.number > highestBlockNumber)
                    highestBlockNumber = b.number;

            foreach (var b in blocks)
                UpdateHighestMarking(b);
        }

        /// <summary>
        /// Removes blocks whose number equals value and whose connection head is below
        /// upToExcludingValue. It iterates a copy because removal edits the list.
        /// </summary>
        private void RemoveBlocksWithValue(double value, double upToExcludingValue) {
            foreach (var block in blocks.ToArray()) {
                if (block.number == value) {
                    if (block.connection.GetHeadValue() < upToExcludingValue)
                        RemoveBlock(block);
                }
            }
        }

        /// <summary> Everything is "created below" the visible board, so the the appearance animations can be hidden by other blocks </summary>
        private Block CreateBlock(Node node, double value) {
            //The reason that we wait to assign it is because then if they have 2+1+1+1, my picking method would then be able to group it with the 1 at the top.
            //this has to run before we create the block, so that we get the latest list of created numbers, and athen with the pool, we return the object to the pool and create it to be reused (the same)
            var numberBlocks = grid.GetGroup<Block>(c => c.number == value);
            // Flags same-valued blocks while the new one is set up; the last step clears the flag.
            numberBlocks.ForEach(c => c.IsWaitingAssignment = true);

            var b = ObjectPool.instance.Get(blockPrefab);
            blocks.Add(b);

            var scaleStart = 0;
            // zero is number, one is opacity, two is connection, three is spells
            b.transform.SetParent(transform);
            // Moves it to the first place among the controller's children.
            b.transform.SetSiblingIndex(scaleStart);

            b.isCounted = false;
            b.isAttached = false;
            b.canTapUntouch = false;
            b.connection.Reset();
            b.body.transform.localScale = Vector3.one;
            // Uses the scale Awake chose by difficulty: 0.4, 0.3 or 0.24.
            b.transform.localScale = Vector3.one * initialBlockScale;

            b.transform.position = transform.TransformPoint(node.transform.localPosition) - Vector3.up * 100;

            b.shouldReturnToHolder = false;
            // True whenever the difficulty grants at least one undo.
            b.onlyConnectToActivateGroup = GetSettings().numUndos != 0;
            b.number = value;
            // Throws if value has no entry in _types.
            b.block.BlockType = GetBlockTypeByValue(value);
            b.onSelected = OnSelected;
            b.onDeselected = OnDeselected;
            b.node = node;
            b.UpdateBlock();
            b.SetTouchable(true);

            b.Reset();
            numberBlocks.ForEach(c => c.IsWaitingAssignment = false);

            return b;
        }

        /// <summary>
        /// Recomputed from the grid on each read, so OnTouchEnded sees the selection as it changes
        /// during its own steps.
        /// </summary>
        List<Block> SelectedBlocks => grid.GetGroup<Block>(p => p.isAttached);

        /// <summary>
        /// Each frame it toggles the undo button and refreshes the preview's text, colour and
        /// sprite from GetNewTileValue.
        /// </summary>
        private void Update() {
            if (undoButton)
                undoButton.gameObject.SetActive(SelectedBlocks.Count == 0 && state == GameState.WaitingInput);

            if (topBlock != null) {
                topBlock.text.text = "" + GetNewTileValue();
                topBlock.body.color = GetBlockTypeByValue(GetNewTileValue()).color;
                topBlock.body.sprite = GetBlockTypeByValue(GetNewTileValue()).sprite;
            }
        }

        /// <summary>
        /// 2 until the highest block reaches 18, then 4. For example, highest 16 gives 2 and
        /// highest 32 gives 4.
        /// </summary>
        private double GetNewTileValue() {
            var res = highestBlockNumber >= 18 ? 4 : 2;
            return res;
        }

        /// <summary>
        /// Counts diagonal joins, shows the drag tutorial toast on the first good touch of a
        /// tutorial game, and always hides the preview.
        /// </summary>
        private void OnSelected(Block b) {
            var hasToast = FindObjectOfType<Toast.VistaToast>() != null;

            // units[^1] is the last unit. From (2,3) to (3,4) both coordinates differ, so it
            // counts; (2,3) to (2,4) does not.
            if (b.connection.units.Count > 0 && b.node.x != b.connection.units[^1].node.x && b.node.y != b.connection.units[^1].node.y)
                numDiagonalConnectionsMadeThisSession++;

            var isFirstTouchInGame = b.IsGood() && SelectedBlocks.Count == 0 && dragToast == null && GameController.instance.levelChecker.doTutorial;

            if (isFirstTouchInGame) {
                dragToast = GameController.instance.levelChecker.ShowToast<ToastT02BCascadeTutorial.Model>(
                    new ToastT02BCascadeTutorial.Model(GameController.instance.levelChecker.doTutorial));

                // Clearing dragToast when the toast completes lets the first-touch check fire
                // again.
                dragToast.onComplete += (success, shouldKeepAd) => { dragToast = null; };
            }

            HideTopBlock();
        }

        private void HideTopBlock() {
            if (topBlock.isActiveAndEnabled) {
                topBlock.transform.DOScale(0, 0.1f);
            }
        }

        /// <summary>
        /// Runs when a touch ends with nothing attached: refreshes the value and grows the preview
        /// back to full scale.
        /// </summary>
        private void UpdateTopPreview() {
            if (topBlock == null)
                return;

            var value = GetNewTileValue();
            topBlock.text.text = "" + value;
            topBlock.body.color = GetBlockTypeByValue(value).color;
            topBlock.body.sprite = GetBlockTypeByValue(value).sprite;
            topBlock.transform.DOScale(1, 0.1f);
        }

        private void OnDeselected(Block b, bool isTouchEnd) {
            if (isTouchEnd)
                OnTouchEnded();
        }

        /// <summary>
        /// An attached block always counts. Otherwise this is a square test centred on the block,
        /// with a half-width of scale times the distance to its first child. With distance 0.5 and
        /// scale 2, delta is 1, so a point at (x+0.8, y-0.3) hits.
        /// </summary>
        private bool IsTouching(Block b, Vector2 pos, float scale) {
            bool res;
            if (b.isAttached)
                res = true;
            else {
                //x-Scale
                var d = b.transform.GetChild(0).position - b.transform.position;
                var delta = scale * d.magnitude;
                res =
                    pos.x.IsGreaterOrEqual(b.transform.position.x - delta).And(
                        pos.x.IsLessOrEqual(b.transform.position.x + delta).And(
                            pos.y.IsGreaterOrEqual(b.transform.position.y - delta).And(
                                pos.y.IsLessOrEqual(b.transform.position.y + delta))));
            }

            return res;
        }

        /// <summary>
        /// Square root of the chain length times 80 times the scoreInc of SelectedBlocks[0]. Four
        /// blocks with scoreInc 1 give 2 * 80 = 160. It needs at least one selected block.
        /// </summary>
        private float GetScoreInc() {
            return Mathf.Pow(SelectedBlocks.Count, 0.5f) * (80 * GetBlockTypeByValue(SelectedBlocks[0].number).scoreInc);
        }

        // After a few joins with none across a corner, or none onto a double, the player is told they can.
        private void CheckToastMetrics() {
            // The diagonal hint needs three rounds without a diagonal join. The doubling hint
            // needs five rounds with the highest block at most four times the smallest type, e.g.
            // 8 when the smallest is 2. Each toast field is set when shown, so each shows at most
            // once until ResetValues.
            if (round >= 3 && numDiagonalConnectionsMadeThisSession == 0 && canSwipeDiagonallyToast == null)
                StartCoroutine(ShowToast(canSwipeDiagonallyToast = new SmartToast(new Toast(new ToastModel(), "canSwipeDiagonally", "Blocks join across corners too"), this)));
            else if (round >= 5 && highestBlockNumber <= minBlockNumber * 4 && canDoubleNumberToast == null)
                StartCoroutine(ShowToast(canDoubleNumberToast = new SmartToast(new Toast(new ToastModel(), "canDoubleNumber", "A chain goes on to a block of twice its value"), this)));
        }

        /// <summary>
        /// Waits half a second, then shows the wrapped toast.
        /// </summary>
        private IEnumerator ShowToast(SmartToast toast) {
            yield return new WaitForSeconds(0.5f);
            toast.Toast.Show();
        }

        private IEnumerator HidePowerButtonTip() {
            yield return new WaitForSeconds(3f);
            undoButton.HideTip();
        }

        /// <summary>
        /// The x scale is the y target, so the preview ends with equal x and y scales.
        /// </summary>
        private float GetPreviewBlockScaleY() {
            return topPreview.transform.localScale.x;
        }

        // Blocks fall into the empty places below them, from the bottom row up.
        private void DropBlocks(Sequence seq) {
            // For each node, the loop walks toward row 0 from the row above while node.IsEmpty()
            // holds, and moves the first occupied block it finds into the node. The block's node
            // is reassigned at once, and fall time grows with distance: 2 rows at 0.1 take 0.2
            // seconds.
            foreach (var node in grid.GetInverseNodeList()) {
                for (var y = node.y - 1; y >= 0 && node.IsEmpty(); y--) {
                    var above = grid.GetNodeAtPos(node.x, y);
                    if (above.IsEmpty())
                        continue;
                    var b = above.OccupiedBlock;
                    b.node = node;
                    seq.Insert(0, b.Move(blockSequencer, node.x, node.y, fallTimePerSq * (node.y - y)));
                }
            }
        }

        private void OnTouchEnded() {
            
            // A release with nothing attached only restores the preview.
            if (SelectedBlocks.Count == 0) {
                UpdateTopPreview();
                return;
            }

            // Computed before blocks change, since GetScoreInc reads the current selection.
            var addScore = GetScoreInc();

            SoundController.instance.PlaySoundFromProfile("bubble_salida");
            // Each selected block's addNumber becomes its own number, doubling it through its
            // connection.
            MultiplyBlocksBy(2, SelectedBlocks);
            // The chain joins into its last block: the others leave and the board fills again from above.
            var head = SelectedBlocks.Find(b => b.connection.units.Count == SelectedBlocks.Count - 1);
            // Removal is animated, and the units leave the list in a later callback.
            head.connection.units.ForEach(RemoveBlock);
            GameController.instance.score += addScore;
            // round feeds the hint thresholds and is saved with the board.
            round++;
            //update blocks
            foreach (var block in SelectedBlocks) {
                // Each still-selected block pops from zero back to its scale over 0.3 seconds.
                Vector3 end = block.transform.localScale;
                block.transform.localScale = new Vector3(0, 0, 1);
                block.transform.DOScale(end, 0.3f);
            }
            UpdateHighestMarkings();
            
            List<Block> sameBlocks = SelectedBlocks.FindAll((Block block) => block.number == highestBlockNumber);
            // A single match is dropped, since UpdateHighestMarkings already highlighted it.
            if (sameBlocks.Count == 1) {
                sameBlocks.Clear();
            }
            //highlight 2nd and subsequent highest value block(s)
            foreach (var block in sameBlocks) {
                block.ShowHighlight();
            }
            

            HideTopBlock();

            CheckToastMetrics();

            UpdateUndoButton(false);

            // Moving holds until CheckForNewHigh, at the end of the sequence, restores
            // WaitingInput.
            ChangeState(GameState.Moving);
            var seq = CreateSequence();
            // The interval gives the sequence at least half a second. Drops and spawns are
            // inserted at time 0, so they run alongside it, and the final callback is appended
            // after them all.
            seq.AppendInterval(0.5f);
            DropBlocks(seq);
            SpawnBlocks(seq);
        }

        /// <summary>
        /// Resets the block for the pool, spins it and shrinks it over half a second. Only in the
        /// sequence callback is it returned to the pool and removed from blocks, so until then it
        /// still counts in the list.
        /// </summary>
        private void RemoveBlock(Block block) {
            block.ResetToPool();

            const float backDuration = 0.2f;

            block.transform.DOPunchRotation(new Vector3(0, 0, 360), 0.5f, 10, 0);

            var seq = CreateSequence();
            seq.Join(block.transform.DOScale(0.0f, 0.5f));
            seq.AppendCallback(() => {
                ObjectPool.instance.ReturnObject(block);
                blocks.Remove(block);
            });
        }

        /// <summary>
        /// The blocks parameter shadows the field, so only the passed list changes. Each block's
        /// addNumber becomes number*(v-1): 8 with v 2 gives 8, which doubles it.
        /// </summary>
        private void MultiplyBlocksBy(int v, List<Block> blocks) {
            int additivePer = blocks.Count == 0 ? 1 : 4 / blocks.Count;

            foreach (var b in blocks) {
                b.connection.addNumber = b.number * (v - 1);

                // When the punch ends, the body's scale is reset to one.
                b.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.25f).OnComplete(() => b.body.transform.localScale = Vector3.one);

                b.UpdateBlock();
            }

            UpdateUndoButton(false);
        }

        /// <summary>
        /// Used by the reward-ad handler to double every block on the board.
        /// </summary>
        private void MultiplyAllBlocksBy(int v) {
            MultiplyBlocksBy(v, blocks);
        }

        protected override void Awake() {
            base.Awake();
            int d = (int)GameController.instance.Difficulty;
            // Difficulty index 0 gives 0.4, index 1 gives 0.3, and anything else 0.24.
            initialBlockScale = d == 0 ? 0.4f : d == 1 ? 0.3f : 0.24f;

            // Pool of 15 blocks parented to this controller.
            blocksPool = new Pool<Block>(15, blockPrefab, transform);

            if (GameController.HasInstance)
                eliminateEveryNewHigh = !GameController.instance.isFirstRun;
        }

        /// <summary>
        /// minBlockNumber, the scheme, its pools and ResetValues come first, because the board
        /// build and restore read the undo count and settings.
        /// </summary>
        public override void Start() {
            base.Start();
            minBlockNumber = _types[0].value;
            scheme = MMS_DarkMode.darkMode ? darkScheme : lightScheme;
            clearEffectPool = new ParticleSystemPool(scheme.clearEffect.gameObject);
            mergedBlockEffectPool = new ParticleSystemPool(scheme.mergedBlockEffect.gameObject);

            ResetValues();

            bool savedLevelPlaying = GameController.instance.savedLevelPlaying;

            // The state lives under the persistent data path. The last function names a file from
            // the level image, a difficulty letter (e, m, h or x) and a timestamp, ending in
            // .2048.
            gameState = new GameState<StateForDiff>(Application.persistentDataPath + "/state.json", savedLevelPlaying,
                (diff) => null,
                () => {
                    var lvls = GameController.instance.levels;
                    var lvl = GameController.instance.levelId;
                    var fileName = lvls[lvl].showcasedImage.name;

                    var timestamp = System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
                    var diffix = GameController.instance.Difficulty switch {
                        Difficulty.Easy => "e",
                        Difficulty.Medium => "m",
                        Difficulty.Hard => "h",
                        _ => "x",
                    };

                    var stateFileName = $"{fileName}.{diffix}.{timestamp}.2048";
                    return "Games/Z248/SerializedStates/" + stateFileName;
                }
            );

            // A saved entry with no block list counts as no save.
            if (savedLevelPlaying && gameState.GetState().blocks == null) {
                savedLevelPlaying = false;
            }

            // Only an unfinished save is restored; otherwise a fresh board is built.
            if (savedLevelPlaying && !gameState.GetState().completed) {
                // A fresh grid is built first, then each saved block replaces the block the grid
                // put at its node.
                GenerateGrid();

                var gridState = gameState.GetState();
                var protoBlocks = new Dictionary<double, Block>(gridState.blocks.Count);
                var connections = new Dictionary<Block, double[]>();
                foreach (var block in gridState.blocks) {
                    var blockObj = ObjectPool.instance.Get(blockPrefab);
                    blockObj.number = block.num;
                    // Saved rows include the rows offset, so with 6 rows a saved row 8 reads node
                    // (col, 2).
                    var node = grid.GetNodeAtPos(block.col, block.row - GetSettings().rows);
                    blockObj.gameObject.SetActive(true);
                    // the saved block takes the place of the one the new grid put there
                    RemoveBlock(node.OccupiedBlock);
                    ObjectPool.instance.ReturnObject(blockObj);
                    var result = CreateBlock(node, block.num);
                    result.DoAppearAnimation(0.2f, 0f);
                    // Keyed by number, so when two saved blocks share a number the later one is
                    // kept, and joins resolve through it.
                    protoBlocks[block.num] = result;
                    connections[result] = block.joins;
                }

                // Links are made only after every block exists, since a join can name a block
                // restored later.
                foreach (var p in connections) {
                    p.Key.connection.units = p.Value.Select(u => protoBlocks[u]).ToList();
                    p.Key.UpdateBlock();
                }

                GameController.instance.score = gridState.score;

                round = gridState.round;
                var seq = CreateSequence();
                seq.AppendInterval(0.6f);
                // Fills any gaps after a short pause and ends in WaitingInput through
                // CheckForNewHigh.
                SpawnBlocksInternal(seq);
            }
            else {
                // New board: build, spawn, save the starting board, then mark the level as opened.
                GenerateGrid();
                isFirstRun = GameController.instance.isFirstRun;
                SpawnBlocksInternal(CreateSequence());

                SaveState();

                GameController.instance.MarkOpenLevel(GetComponent<ILevelInfo>().ItemId);
            }

            undoButton.SetTip(GameController.instance.GetTip(Factory.TutorialTip.Undo));
            undoButton.onClick.AddListener(() => {
                if (numUndosRemaining <= 0)
                    return; // none left: the button only offers more
                StopCoroutine(nameof(HidePowerButtonTip));
                undoButton.HideTip();

                GameController.instance.GetComponent<MessagesController>().floatingMessages.NeedsToUse(2,
                    GameController.instance.levelChecker.doTutorial ? "Undo" : null);

                // Moving is set directly. A callback two seconds later sets WaitingInput directly
                // too, without ChangeState's checks.
                state = GameState.Moving;
                numUndosRemaining -= 1;

                Vibrate.Light();

                // Takes a pooled effect, emits 50 particles from the scheme's clear effect, and
                // bobs it up 0.55 and back over one second. The target object is hidden after the
                // particle lifetime.
                var targetGo = scheme.clearEffect.gameObject;
                var effect = clearEffectPool.Get();
                effect.Get().transform.position = scheme.clearEffect.transform.position;
                effect.Get().SetActive(true);
                effect.Get().transform.SetParent(transform);
                scheme.clearEffect.Emit(50);

                Sequence clearTargetEffect = CreateSequence();
                var lifetime = scheme.clearEffect.main.startLifetime.constant;
                targetGo.SetActive(true);
                var yCenter = scheme.clearEffect.transform.localPosition.y;
                clearTargetEffect.Append(scheme.clearEffect.transform.DOLocalMoveY(yCenter + 0.55f, 0.5f));
                clearTargetEffect.Append(scheme.clearEffect.transform.DOLocalMoveY(yCenter, 0.5f));
                clearTargetEffect.onComplete +=
                    () => { clearEffectPool.ReturnObject(scheme.clearEffect.gameObject); };
                DOTween.Sequence().InsertCallback(2f, () => state = GameState.WaitingInput);
                DOTween.Sequence().InsertCallback(lifetime, () => targetGo.SetActive(false));

                // 16 becomes 0 and 64 becomes 40.
                highestBlockNumber -= 24;

                if (highestBlockNumber < 0)
                    highestBlockNumber = 0;

                // Works on the selected blocks, or on all blocks when none are selected.
                var backs = new List<Block>(SelectedBlocks);

                if (backs.Count == 0)
                    backs = new List<Block>(blocks);

                var highest = grid.GetHighest(backs, p => p.number);

                if (highest != null) {
                    //don't allow no 1024's to exist on the board, and no game is won
                    var doBlockNotExistGuarantee = GetSettings().winScore <= 1024;
                    if (doBlockNotExistGuarantee) {
                        // With winScore 1024, candidates of 1024 or more are removed one by one
                        // until the highest is below it or none is left.
                        while (highest != null && GetSettings().winScore <= highest.number) {
                            RemoveBlock(highest);
                            backs.Remove(highest);
                            highest = grid.GetHighest(backs, p => p.number);
                        }
                    }

                    if (highest != null && highest.IsGood()) {
                        // Picks a random block with the highest number, falling back to the
                        // highest block itself.
                        var random = grid.GetGroup<Block>(p => p.number == highest.number);

                        if (random.Count == 0)
                            random.Add(highest);

                        var selection = random.Random();

                        // The chosen block takes the parent's last child's position, scale and
                        // node, and that child moves to the front of the sibling order.
                        var parent = selection.transform.parent;
                        var lChild = parent.GetChild(parent.childCount - 1);
                        selection.transform.localPosition = lChild.localPosition;
                        selection.transform.localScale = lChild.localScale;
                        selection.node = lChild.GetComponent<Node>();
                        lChild.SetAsFirstSibling();

                        // A head value v gives the steps v/16, v/8, v/4, v/2 and v; v 64 gives 4,
                        // 8, 16, 32 and 64.
                        double value = highest.connection.GetHeadValue();

                        double[] values = {
                            value / 16, value / 8, value / 4, value / 2, value
                        };

                        // Each call removes blocks of one step whose head is below the next step.
                        // The last call removes blocks of v whose head is below 2v.
                        RemoveBlocksWithValue(values[0], values[1]);
                        RemoveBlocksWithValue(values[1], values[2]);
                        RemoveBlocksWithValue(values[2], values[3]);
                        RemoveBlocksWithValue(values[3], value);
                        RemoveBlocksWithValue(value, value * 2);

                        // Every remaining connection is cleared and redrawn.
                        foreach (var lBlock in blocks) {
                            lBlock.connection.Reset();
                            lBlock.UpdateBlock();
                        }

                        // Every other candidate is removed, leaving only the chosen block.
                        foreach (var b in backs.ToArray())
                            if (b != selection)
                                RemoveBlock(b);
                    }
                }
                else
                    Debug.LogError("No high: " + (highest != null || state != GameState.WaitingInput));

                UpdateUndoButton(true);
                UpdateHighestMarkings();

                // Refills the board; its sequence ends in CheckForNewHigh(true).
                SpawnBlocks(DOTween.Sequence());
                ChangeState(GameState.Moving);
            });

            // isFirstRun is set only for a new board, so a restored game shows the badge without
            // the increase animation.
            UpdateUndoButton(isFirstRun);
        }

        /// <summary>
        /// Snapshots each block's number, column, offset row and the numbers of its connection
        /// units, sorted by column and then by row descending, plus round and score. Start matches
        /// joins back by number. Nothing is written once the game is won or lost.
        /// </summary>
        private void SaveState() {
            StateForDiff GetState(Difficulty diff) {
                return new StateForDiff {
                    blocks = blocks
                        .Select(b => new StateForDiff.BlockInf {
                            joins = b.connection.units.Select(u => u.number).ToArray(),
                            num = b.number,
                            col = b.node.col,
                            row = b.node.row
                        })
                        .OrderBy(p => p.col).ThenByDescending(p => p.row)
                        .ToList(),
                    round = round,
                    score = GameController.instance.score,
                    completed = false
                };
            }

            if (state != GameState.Win && state != GameState.Lose)
                gameState.PersistState(GetState);
        }

        /// <summary>
        /// Calls Save on the persisted state as the app exits.
        /// </summary>
        protected override void GameIsAboutToExit() {
            gameState.Save();
        }

        /// <summary>
        /// Calls Save on the persisted state as the app pauses.
        /// </summary>
        protected override void GameIsAboutToPause() {
            gameState.Save();
        }

        internal static Vector3 GetSprayOffset(Block b) {
            // Random point on the unit sphere scaled by the block's scaleSpray.
            return Random.onUnitSphere * b.scaleSpray;
        }

        internal static void NotifyPoolGameOver() {
            ObjectPool.instance.GameOver();
        }

        /// <summary>
        /// The count, then each number on its own line: blocks 2 and 4 give "2 block(s):\n2\n4".
        /// </summary>
        internal static string DescribeBlocks(List<Block> blocks) {
            return "" + blocks.Count + " block(s):" + blocks.Aggregate("", (acc, current) => acc + "\n" + current.number);
        }

        /// <summary>
        /// Hands both particle pools to the shared ObjectPool.
        /// </summary>
        private void ReturnEffectPools() {
            ObjectPool.instance.ReturnObject(mergedBlockEffectPool);
            ObjectPool.instance.ReturnObject(clearEffectPool);
        }
    }
}
