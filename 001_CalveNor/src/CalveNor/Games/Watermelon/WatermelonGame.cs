/*
 * Runs a fruit-merging drop game on 2D physics: the player drags a fruit along the top of a walled
 * box and releases it to fall, and two touching fruits of one size become one fruit of the next
 * size. Update reads the pointer, moves and drops the fruit at the drop point, and ends the game
 * when a fruit stays above the top line too long. OnCollision only queues merges; FixedUpdate
 * carries them out, keeps fruits inside the walls and saves. Fruits come from per-size pools and
 * live in allBalls (in play), nextPreviewFruits (the queue) or currentFruit (the drop point). The
 * board is stored as Base64 strings inside JSON, saved after each drop, merge, sweep, undo, pause
 * and exit, and undo and redo swap those strings between two history lists. StartCommon must run
 * before LoadState or InitNewGame, because it creates the preview list, the wall bounds and the
 * state loader that they use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NaughtyAttributes;
using Newtonsoft.Json;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Random = UnityEngine.Random;
using Rect = UnityEngine.Rect;
using SerializeField = UnityEngine.SerializeField;
using Vector2 = UnityEngine.Vector2;
using Vector3 = UnityEngine.Vector3;
using Application = UnityEngine.Application;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.Shared;
using UnityEngine.Scripting;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CalveNor.Games.Watermelon {
    /// <summary>
    /// The required BoxCollider2D is the play area: Update ignores a whole press whose first point
    /// falls outside it.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class WatermelonGame: LevelControllerExt {
        /// <summary>
        /// One Settings per difficulty; GetSettings picks Hard or Medium by name and gives
        /// easySettings for any other difficulty.
        /// </summary>
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;
        
        [Header("UI")]
        [Tooltip("the next-preview fruit will be centered at the center of this object")]
        [SerializeField] private GameObject nextPreviewFruitParent;
        /// <summary>
        /// Up to three preview slots; StartCommon activates only the first numPreviewFruits of
        /// them.
        /// </summary>
        [SerializeField] private GameObject nextPreviewFruitParent2;
        [SerializeField] private GameObject nextPreviewFruitParent3;
        [Tooltip("the SpriteRenderer is used for determining bounds, AND to get the center position for placing the preview fruits")]
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer;
        /// <summary>
        /// Preview fruits are placed at these renderers' transform positions, matched by list index
        /// in GetPositionForNextPreviewFruit.
        /// </summary>
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer2;
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer3;
        [SerializeField] private PowerButton sweepButton;
        [SerializeField] private PowerButton undoButton;
        [SerializeField] private PowerButton redoButton;
        [SerializeField] private JButton reportIssueButton;
        /// <summary>
        /// Played each time a fruit of the largest size is made by a merge.
        /// </summary>
        [SerializeField] private JTransition watermelonCreated;
        private TimerExcludingAppPauses timeSinceLastWatermelonCreatedShowing = new();
        /// <summary>
        /// Saved with the game and reset to zero by InitNewGame.
        /// </summary>
        private int numWatermelonsCreated;
        
        [SerializeField] private float allFruitY;
        [SerializeField] private float initialFruitPosYOff;
        [Tooltip("This just sets how much each fruit is _downscaled_ when drawing allFruit")]
        [FormerlySerializedAs("scaleIncreasePerFruit")] [SerializeField] private float allFruitDownscaleIncreasePerFruit;
        [Tooltip("Deprecated - now using modelFruitSizes to set fruit sizes")]
        [SerializeField] private float globalFruitScaleMultiplier;
        /// <summary>
        /// Indexed by fruit size index: the scale of a full-size fruit, twice the radius used for
        /// wall clamping and the base of its weight. Needs an entry for every prefab in fruits.
        /// </summary>
        [SerializeField] private List<float> modelFruitSizes;
        [SerializeField] private float allFruitRowWidth;
        [SerializeField] private float minVelocityForFruitCollideHaptic;
        [SerializeField] private float minVelocityForWallCollideHaptic;
        /// <summary>
        /// Seconds SweepSmallFruitsCo waits after removing each fruit.
        /// </summary>
        [SerializeField] private float sweepFruitsDelayPerFruit;
        [SerializeField] private float previewFruitSpacing;
        /// <summary>
        /// Seconds a fruit may stay above the top line before the game ends; also the scale of the
        /// warning circle's alpha.
        /// </summary>
        [SerializeField] private float outOfBoundsBaseTimeLimit;
        /// <summary>
        /// Seconds after a fruit is dropped or made by a merge during which it is not checked
        /// against the top line.
        /// </summary>
        [SerializeField] private float outOfBoundsLeniency;
        /// <summary>
        /// Taken off a fruit's top edge before comparing it with the top line, so a fruit may poke
        /// this far above it.
        /// </summary>
        [SerializeField] private float outOfBoundsOffset;
        [SerializeField] private float showMovingToDropPointFrom;
        /// <summary>
        /// New random fruits are sizes 0 to this value inclusive; it is also the starting
        /// currentHighestIndex of a new game.
        /// </summary>
        [SerializeField] private int initialHighestIndex;
        [SerializeField] private float newPreviewFruitDelay;
        [SerializeField] private float shufflePreviewFruitDelay;
        [SerializeField] private float newPreviewFruitScaleInTime;
        [SerializeField] private float previewToDropPointMoveTime;
        [SerializeField] private float verticalDottedLineEndY;
        [SerializeField] private float pushAwayMinOverlap;
        [SerializeField] private int maxChainPush;
        [SerializeField] private float undoDuration;
        [SerializeField] private bool recenterAfterEachDrop;
        /// <summary>
        /// Copied into persistentInfo.numSweepsRemaining when a game starts.
        /// </summary>
        [SerializeField] private int maxSweepsPerGame;
        /// <summary>
        /// When set, a game allows one undo; otherwise int.MaxValue.
        /// </summary>
        [SerializeField] private bool limitUndosToOne;
        [SerializeField] private bool mergePointOnlyForDroppedFruit;

        private float fruitScale;
        
        [Tooltip("Minimum space (in world units) to have between power buttons and top bar when compressing things to allow for ad banner")]
        [SerializeField] private float minSpaceAtTop;
        [Tooltip("Maximum amount to reduce space at the bottom when showing an ad banner")]
        [SerializeField] private float minSpaceAtBottom;
        private float largeFruitOverlapThreshold;
        private float largeWallOverlapThreshold;
        private float minTimeBetweenMoves;
        [ReadOnly] private bool haveBounds;
        /// <summary>
        /// minX, maxX and bottomY are the inner faces of the walls, read once by CheckHaveBounds.
        /// </summary>
        [ReadOnly] private float minX;
        [ReadOnly] private float maxX;
        [ReadOnly] private float bottomY;
        
        [Header("Physics")]
        [Tooltip("Initial speed when drop a ball (negative means downwards, positive means upwards")]
        [SerializeField] private float initialDropSpeed;
        [Tooltip("Default gravity is 1, set lower for less gravity, higher for stronger gravity")]
        [SerializeField] private float gravity;
        [Tooltip("Set this higher to apply more drag against gravity (+ bouncing forever), thus giving a more linear drop speed")]
        [SerializeField] private float linearDrag;
        [Tooltip("Set this higher to apply more drag against spinning, so spinning slows faster")]
        [SerializeField] private float angularDrag;
        [Tooltip("Probably meaningless...?")]
        [SerializeField] private float baseWeight;
        [Tooltip("Setting to 2 makes weight increase with the area, 0 for all sizes the same weight")]
        [SerializeField] private float weightIncreasePower;
        [SerializeField] private PhysicsMaterial2D fruitPhysicsMaterial;
        [SerializeField] private PhysicsMaterial2D wallPhysicsMaterial;
        [SerializeField] private bool useOnlyCircleColliders;
        [SerializeField] private bool alwaysUseCircleForRaspberry;
        [SerializeField] private bool alwaysUseCircleForPeach;
        [SerializeField] private float extraWeightFirstDropMultiplier;
        [SerializeField] private float extraWeightFirstDropAdd;
        
        [Header("Merge")]
        [Tooltip("Initial vertical momentum of newly merged balls - positive means upwards, negative means downwards")]
        [SerializeField] private float initialMergedDropSpeed;
        [Tooltip("0 = moving ball point, 0.5 = mid point, 1 = stationary ball point")]
        [SerializeField] private float mergePointX;
        [Tooltip("0 = moving ball point, 0.5 = mid point, 1 = stationary ball point")]
        [SerializeField] private float mergePointY;
        [Tooltip("Delay before physics is enabled for a newly merged ball, e.g. before it can chain-merge")]
        [SerializeField] private float mergeDelay;
        [Tooltip("Time to take to scale-up newly merged fruit to full size (0 means no zoom-in)")]
        [SerializeField] private float mergeZoomInTime;
        [SerializeField] private bool showUndoRedoButtons;
        [SerializeField] private bool showUndoButton;
        [SerializeField] private bool showReportIssueButton;
        
        [Header("Objects")]
        [SerializeField] private Camera mainCamera;
        [SerializeField] private GameObject mainParent;
        [SerializeField] private SpriteRenderer linePreviewingDrop;
        /// <summary>
        /// Fruit prefabs ordered by size; a fruit's index is its position here, each has one pool,
        /// and the last, largest size never merges.
        /// </summary>
        [SerializeField] private List<Fruit> fruits;
        [SerializeField] private Collider2D leftWall;
        [SerializeField] private Collider2D rightWall;
        [SerializeField] private Collider2D bottomWall;
        [SerializeField] private GameObject lineShowingTop;
        /// <summary>
        /// Shown over the fruit that has been above the top line longest, its red deepening as time
        /// runs out.
        /// </summary>
        [SerializeField] private SpriteRenderer outOfBoundsWarningCircle;
        /// <summary>
        /// Shown when a game ends from a fruit staying above the top line.
        /// </summary>
        [SerializeField] private GameObject boardFull;
        [SerializeField] private VerticalDottedLine verticalDottedLine;
        [SerializeField] private SpriteRenderer bottomEvolutionBar;
        
        [Header("Audio")]
        [SerializeField] private AudioClip newBallSound;
        [SerializeField] private AudioClip ballDropSound;
        [SerializeField] private AudioClip mergeSound;
        [SerializeField] private AudioClip deleteFruitSound;
        [SerializeField] private AudioClip rewardedSweepSound;
        [SerializeField] private AudioClip newHighSound;
        [SerializeField] private AudioClip undoSound;
        [Tooltip("Not using, except sometimes I use it when testing on desktop when would do haptic (for testing haptics logic).")]
        [SerializeField] private AudioClip collisionSound;
        
        [Header("Effects")]
        [SerializeField] private List<ParticleSystem> mergeEffects;
        [SerializeField] private List<ParticleSystem> mergeSequenceEffects;
        
        private Collider2D gridAreaCollider;
        /// <summary>
        /// The fruit at the drop point; it joins allBalls only when dropped, and is null between
        /// ClearObjects and the next load or new game.
        /// </summary>
        private Fruit currentFruit;
        /// <summary>
        /// Queue of upcoming fruits, shown at half size; element 0 moves to the drop point next.
        /// </summary>
        private List<Fruit> nextPreviewFruits;
        /// <summary>
        /// Fruits in play with physics; this is what is saved and checked for merges, sweeps and
        /// the top line.
        /// </summary>
        private HashSet<Fruit> allBalls = new();
        /// <summary>
        /// The row of every size along the evolution bar; ClearObjects leaves it alone, so it lasts
        /// across restarts.
        /// </summary>
        private List<Fruit> allFruit;
        private List<Fruit> newlySpawnedFruits = new();
        private HashSet<Fruit> newlySpawnedFruitsHash = new();
        private TimerExcludingAppPauses timeSinceLastSpawn = new();
        
        private PersistentInfo persistentInfo;
        
        private bool sweeping;
        
        /// <summary>
        /// Core states from before each drop, newest last; only the last two are saved.
        /// futureHistory holds undone states for redo and is cleared by each new drop.
        /// </summary>
        private List<StateInf> fullHistory = new();
        private List<StateInf> futureHistory = new();
        private float? linePreviewingDropInitialAlpha;
        /// <summary>
        /// Zero means no drop yet, and the next fruit is centred between the walls.
        /// </summary>
        private float lastDropFruitXPos;
        private int nMergesSinceLastDropFruitCollision;
        private int lastDroppedFruitId;
        private SpriteRenderer activeNextPreviewFruitParentSpriteRenderer;
        private Dictionary<int, Bounds> boundsByIndex;
        /// <summary>
        /// Filled by OnCollision and drained once per FixedUpdate.
        /// </summary>
        private List<MergeInf> queuedMerges = new();
        private int numMoves;
        private int numUndos;
        private int numSweeps;
        /// <summary>
        /// Counter behind ballId; it is not saved and so restarts from zero each run.
        /// </summary>
        private int ballN;
        /// <summary>
        /// Largest size index reached in this game, saved with the board.
        /// </summary>
        private int currentHighestIndex;
        private int numUndosRemaining;
        
        private TimerExcludingAppPauses timeSoFarOnThisGame = new();
        
        // Pools
        private List<Pool<Fruit>> fruitPools = new();
        private List<Pool<ParticleSystem>> mergeEffectPools = new();
        private List<Pool<ParticleSystem>> mergeSequenceEffectPools = new();
        private Pool<SpriteRenderer> outOfBoundsEffectPool;
        
        private SmartToast sweepNotPossibleToast;
        private SmartToast undoNotPossibleToast;
        private SmartToast sweepSuggestToast;
        private Toast noPointSweepingToast;
        
        private TimerExcludingAppPauses timeSinceLastDropOrMerge = new();
        private TimerExcludingAppPauses timeSinceLastPush = new();
        private TimerExcludingAppPauses timeSinceLastSomethingOutOfBounds = new();
        private TimerExcludingAppPauses timeSinceLastPotentialJiggle = new();
        private TimerExcludingAppPauses timeSinceLastShuffle = new();
        private TimerExcludingAppPauses timeSinceLastSweep = new();
        private TimerExcludingAppPauses timeSinceNoShuffle = new();
        
        private int timesMadeLowerBallsHeavier;
        private bool madeLowerBallsHeavierSinceLastDropOrMerge;
        
        private bool asleep;
        
        private int chainPushCount;
        
        private bool changeBannerRandomly;
        
        private int nBallsToDrop;
        
        private float secondsBetweenDrops;
        
        private StateLoader stateLoader;
        /// <summary>
        /// Set when a fruit stays above the top line too long; blocks input, sweeps, undo, redo and
        /// further top-line checks.
        /// </summary>
        private bool gameIsFinished;
        private bool physicsDisabled;
        private Dictionary<Fruit, VelocityInf> loadedVelocities;
        private StringBuilder serializeStateCoreSb = new();
        private StringBuilder serializeStateExtraSb = new();
        private AdType adType;
        [NonSerialized] private int testingBannerHeight;
        private bool doingVirtualPlaying;
        private bool haveTemporarilyMadeLowerBallsHeavier;
        private Dictionary<int, float> fruitSizes;

        [JsonObject(MemberSerialization.OptOut)]
        private class SaveStateInf {
            public string mainState;
            public string extraState;
            public StateInf prevState;
            public StateInf prevPrevState;
            public int numWatermelonsCreated;
        }
        
        [JsonObject(MemberSerialization.OptOut)]
        private class StateInf {
            public string state;

            public float dropX;
            public int newNextPreviewIndex;
        }
        
        private class MergeInf {
            public Fruit fruit1;
            public Fruit fruit2;
        }

        [Serializable]
        public class Settings {
            [SerializeField]
            public float outOfBoundsTopY;
            [SerializeField]
            public int numPreviewFruits;
        }

        private class VelocityInf {
            public float angularVelocity;
        }

        private float? averageVelocity;
        private float lineXPos;
        private bool justDropped;
        private const float overlapFixAmountPerFrame = 0.1f;
        private Collider2D[] overlappingResults;
        private bool failedEnforceAlready;
        private bool pushingDisabledTillNextDropOrMerge;
        private int nPushingDisables;
        private CountdownTimer<TimerExcludingAppPauses> stopPushing;
        private bool doingUndo;
        private bool ignoringTouch;
        private CountdownTimer<TimerExcludingAppPauses> stuckCheckTimer;
        private Timer changeBannerRandomlyTimer;
        private float? spaceAtTop;
        private int updateN;
        private TimerExcludingAppPauses timeSinceLastGameFinishCheck;
        private int jumpingCount;
        private int mediumOverlappingCount;
        private int largeOverlappingCount;
        private WeightedAverage avJiggles;
        private bool alreadyFailedDeletedFruitInAllBallsCheck;
        private readonly Timer ttt;
        private float prevBannerHeight;
        private float? cameraOrigOrthographicSize;
        private float? cameraLastOrthographicSize;
        private float lastBannerOffset;
        private bool justMovedThings;
        private float? buttonsOffRelativeToPreview;
            
        private enum AdType {
            Banner,
            InGameInterstitial,
            None,
        }
        
        private void ApplyAbSettings() { }

        private void DoAbSettingsInit() { }

        private bool DoSecondaryMergeEffect {
            get => false;
            set { }
        }

        private void AddAbSettingsToDebugOptions(DebugOptions.Category settings) { }

        private Settings GetSettings() => GetSettings(Difficulty);

        /// <summary>
        /// Any difficulty other than Hard or Medium gets the easy settings.
        /// </summary>
        private Settings GetSettings(Shared.NPlayers.Difficulty diff) =>
            diff == Shared.NPlayers.Difficulty.Hard ? hardSettings : diff == Shared.NPlayers.Difficulty.Medium ? mediumSettings : easySettings;

        protected override void Awake() {
            base.Awake();
            gridAreaCollider = GetComponent<BoxCollider2D>();
            // A touch begun before the game (the tap that started it) is not the game's.
            ignoringTouch = true;
            // Pools are added in list order, so the pool at index i serves size i and the effect
            // pool at i serves merges of size i.
            foreach (Fruit f in fruits)
                fruitPools.Add(new Pool<Fruit>(f, mainParent.transform));
            foreach (ParticleSystem e in mergeEffects)
                mergeEffectPools.Add(new Pool<ParticleSystem>(e, mainParent.transform));
        }
        
        // The game in progress, kept per difficulty; a finished game is saved as finished.
        public void SaveState() {
            stateLoader.SaveState(SerializeState, gameIsFinished, persistentInfo);
        }

        /// <summary>
        /// Start begins a new game when this returns false.
        /// </summary>
        private bool LoadState() => stateLoader.LoadState(DeserializeState, out persistentInfo);

        // A fruit as its size and place, in hundredths.
        private void SerializeFruit(Base64Writer w, Fruit f) {
            // Positions are stored as whole hundredths: (1.234, -2.5) becomes 123 and -250, and
            // reloads as (1.23, -2.5). Rotation and velocity are not stored.
            w.Write(f.index);
            w.Write(Mathf.RoundToInt(f.Pos.x * 100));
            w.Write(Mathf.RoundToInt(f.Pos.y * 100));
        }

        /// <summary>
        /// Reads size, x and y in the order SerializeFruit writes them; the result says whether the
        /// size index is below fruits.Count.
        /// </summary>
        private bool DeserializeFruit(Base64Reader r, out Fruit f, bool enablePhysics, bool isNextPreview = false) {
            int index = r.ReadInt();
            f = CreateFruit(new Vector3(r.ReadInt() / 100f, r.ReadInt() / 100f), index, isNextPreview, true);
            // Fruits in play get a solid collider, physics and a fresh drop timer (so the top-line
            // leniency applies after loading) and join allBalls; previews and the drop-point fruit
            // do not.
            if (enablePhysics) {
                f.Collider.isTrigger = false;
                f.EnablePhysics();
                f.timeSinceDropped = new();
                allBalls.Add(f);
            }
            return index < fruits.Count;
        }

        // Score, highest size, the fruits in play, the previews and the fruit at the drop point.
        private bool DeserializeStateCore(string serializedStateString) {
            // Fields are read in exactly the order SerializeStateCore writes them; any change to
            // one must be mirrored in the other.
            Base64Reader r = new Base64Reader(serializedStateString);
            score = r.ReadInt();
            currentHighestIndex = r.ReadInt();
            bool ok = true;
            // Each list is preceded by its count; ok stays true only if every fruit's size index
            // was valid.
            for (int i = r.ReadInt(); i > 0; i--)
                ok &= DeserializeFruit(r, out _, true);
            for (int i = r.ReadInt(); i > 0; i--) {
                ok &= DeserializeFruit(r, out Fruit f, false, true);
                nextPreviewFruits.Add(f);
            }
            // The drop-point fruit is read last and is not flagged as a preview, so it is created
            // at full size.
            ok &= DeserializeFruit(r, out currentFruit, false);
            return ok;
        }

        private bool DeserializeStateExtra(string serializedStateString) {
            Base64Reader r = new Base64Reader(serializedStateString);
            numMoves = r.ReadInt();
            numUndos = r.ReadInt();
            numSweeps = r.ReadInt();
            numUndosRemaining = r.ReadInt();
            return true;
        }

        private bool DeserializeState(string serializedStateString) {
            SaveStateInf inf = JsonConvert.DeserializeObject<SaveStateInf>(serializedStateString);
            // The board is emptied first so loaded fruits do not join old ones.
            ClearObjects();
            numWatermelonsCreated = inf.numWatermelonsCreated;
            // prevPrevState goes first so that fullHistory[^1] is the most recent; missing entries
            // are dropped, leaving zero to two. futureHistory is not restored.
            fullHistory = new List<StateInf> { inf.prevPrevState, inf.prevState }.FindAll(h => h != null);
            return DeserializeStateCore(inf.mainState) && DeserializeStateExtra(inf.extraState);
        }
        
        private string SerializeStateCore() {
            Base64Writer w = new Base64Writer();
            w.Write(score);
            w.Write(currentHighestIndex);
            // The count goes first so the reader knows how many fruit records follow.
            w.Write(allBalls.Count);
            foreach (Fruit f in allBalls)
                SerializeFruit(w, f);
            w.Write(nextPreviewFruits.Count);
            foreach (Fruit f in nextPreviewFruits)
                SerializeFruit(w, f);
            // Requires a fruit at the drop point; it is always written last.
            SerializeFruit(w, currentFruit);
            return w.GetBase64String();
        }

        private string SerializeStateExtra() {
            Base64Writer w = new Base64Writer();
            w.Write(numMoves);
            w.Write(numUndos);
            w.Write(numSweeps);
            w.Write(numUndosRemaining);
            return w.GetBase64String();
        }
        
        /// <summary>
        /// fullHistory[^1] is saved as prevState and [^2] as prevPrevState, so a reload keeps at
        /// most two undos.
        /// </summary>
        private string SerializeState() => JsonConvert.SerializeObject(new SaveStateInf {
            mainState = SerializeStateCore(),
            extraState = SerializeStateExtra(),
            prevState = fullHistory.Count > 0 ? fullHistory[^1] : null,
            prevPrevState = fullHistory.Count > 1 ? fullHistory[^2] : null,
            numWatermelonsCreated = numWatermelonsCreated,
        });

        private void ApplyAbSettingsAndUpdateUI() { }

        /// <summary>
        /// StartCommon sets up what both LoadState and InitNewGame rely on, so it must come first.
        /// </summary>
        public override void Start() {
            base.Start();
            StartCommon();
            if (!LoadState())
                InitNewGame();
            UpdateButtons();
        }

        private void ShowBanner() { }

        private void DOKillTest() { }

        private IEnumerable<Fruit> AllFruits => allBalls;

        private void UpdateFruitWeights() { }
        
        private void EnableDisableAllFruitColliders() { }

        private void EnableDisableWallColliders() { }

        private void ReloadAllFruitPhysics() { }

        private void ScaleNextPreviewParent() { }

        /// <summary>
        /// Only fruits in play are affected; the physicsDisabled flag records which call came last.
        /// </summary>
        private void EnablePhysics() {
            physicsDisabled = false;
            foreach (Fruit f in AllFruits)
                f.EnablePhysics();
        }

        private void DisablePhysics() {
            physicsDisabled = true;
            foreach (Fruit f in AllFruits)
                f.DisablePhysics();
        }

        public override void OnResumeYes() { }

        /// <summary>
        /// The y a fruit's top may not stay above, taken from the current difficulty's settings.
        /// </summary>
        public float OutOfBoundsTopY => GetSettings().outOfBoundsTopY;

        /// <summary>
        /// New fruits at the drop point sit this offset from the top line.
        /// </summary>
        public float InitialFruitPosY => OutOfBoundsTopY + initialFruitPosYOff;

        private void SetTopLinePos() {
            lineShowingTop.transform.position = new Vector3(lineShowingTop.transform.position.x, OutOfBoundsTopY);
        }

        private void TemporarilyMakeLowerBallsHeavier() { }
        
        [Conditional("USING_SR_DEBUGGER")]
        private void AutoDropBalls(int nToDrop) { }

        [Conditional("USING_SR_DEBUGGER")]
        private void AutoPlayPerfTest(int nToDrop = 90, int nRepeats = 3) { }

        [Conditional("USING_SR_DEBUGGER")]
        private void AutoPlayTillJiggle(int nRepeats = 50, float valueForWeightIncrease = -1f, bool restartFirstRepeat = true) { }

        private void SetupPhysics(Fruit fruit) {
            fruit.rigidBody.gravityScale = gravity;
            fruit.rigidBody.drag = linearDrag;
            fruit.rigidBody.angularDrag = angularDrag;
        }

        /// <summary>
        /// With no index a random size from 0 to initialHighestIndex is chosen (the int
        /// Random.Range excludes its max, hence + 1; with 4 the result is 0 to 4). The fruit comes
        /// from that size's pool and gets a fresh ballId, the collision callback, physics settings,
        /// collider and scale; position defaults to the origin.
        /// </summary>
        private Fruit CreateFruit([System.Runtime.InteropServices.Optional] Vector3 position, int fruitIndex = -1, bool isNextPreview = false, bool deserializing = false) {
            if (fruitIndex < 0)
                fruitIndex = Random.Range(0, initialHighestIndex + 1);
            Fruit f = fruitPools[fruitIndex].Get(mainParent.transform);
            f.Reset();
            f.index = fruitIndex;
            f.ballId = ++ballN;
            f.name = fruits[fruitIndex].name + f.ballId;
            f.deleted = false;
            f.onCollision = OnCollision;
            f.Pos = position;
            SetupPhysics(f);
            SetupCollider(f);
            SetFruitScale(f, isNextPreview, false);
            return f;
        }

        private void SetupCollider(Fruit f) {
            f.SetCollider(!useOnlyCircleColliders);
            f.SetMaterial(fruitPhysicsMaterial);
        }
        
        private float GetFruitSize(int fruitIndex) => GetModelFruitSize(fruitIndex);

        /// <summary>
        /// Weight is baseWeight × size^weightIncreasePower × multiplier + add; baseWeight 2, size
        /// 0.8 and power 2 give 2 × 0.64 = 1.28.
        /// </summary>
        private float CalcFruitWeight(Fruit f, float size = -1f, float multiplier = 1f, float add = 0f) =>
            baseWeight * Mathf.Pow(size < 0 ? GetFruitSize(f.index) : size, weightIncreasePower) * multiplier + add;

        // A preview fruit is shown smaller; the mass follows the fruit's full size.
        private void SetFruitScale(Fruit fruit, bool isNextPreview, bool areDropping, bool justSetMass = false) {
            // With justSetMass only the mass is recomputed and the current scale is kept.
            if (!justSetMass)
                fruit.NormalizedScale = Vector3.one * GetFruitSize(fruit.index) * (isNextPreview ? 0.5f : 1f);
            fruit.rigidBody.mass = CalcFruitWeight(fruit);
        }
        
        public float GetModelFruitSize(int index) => modelFruitSizes[index];
        
        private void WatermelonCreated(Fruit newFruit) {
            numWatermelonsCreated++;
            // Restarts the timer measuring how long the notice has been showing.
            timeSinceLastWatermelonCreatedShowing = new();
            watermelonCreated.Move(DirectionTrs.Start, true);
        }

        private Vector2? GetNormal(Collision2D collision) => null;

        // Two fruits of one size that touch are queued to merge, each fruit in one merge at most; the largest do not merge.
        private void OnCollision(Fruit fruit1, Collision2D collision) {
            Fruit fruit2 = collision.collider.GetComponent<Fruit>();
            // Fruits without physics enabled (previews and the drop-point fruit) never merge. Both
            // fruits of a contact report it, and the Exists check stops the second report, or any
            // other contact of a fruit already queued, from adding a second merge.
            if (fruit2 == null || fruit2.index != fruit1.index || fruit1.index >= fruits.Count - 1 || !fruit1.physicsEnabled || !fruit2.physicsEnabled
                || queuedMerges.Exists(m => m.fruit1 == fruit1 || m.fruit2 == fruit1 || m.fruit1 == fruit2 || m.fruit2 == fruit2))
                return;
            queuedMerges.Add(new MergeInf { fruit1 = fruit1, fruit2 = fruit2 });
        }

        private void CheckFruitWeight(Fruit f, float duration = 1f) { }

        /// <summary>
        /// A drop or merge restarts every fruit's time above the top line.
        /// </summary>
        private void DidDropOrMerge() {
            timeSinceLastDropOrMerge = new();
            ResetOutOfBoundsTimers();
        }

        /// <summary>
        /// Unlike DestroyFruit, this also removes the fruit from allBalls, so it is used for fruits
        /// in play; previews and the drop-point fruit go straight to DestroyFruit.
        /// </summary>
        private void DeleteFruit(Fruit f) {
            allBalls.Remove(f);
            DestroyFruit(f);
        }
        
        private void DoDeleteEffect(Fruit fruit, bool areSweeping, float timeSinceLastS = -1f) {
            // The effect pool index is capped at the last pool: with three effects, a fruit of
            // size 7 uses effect 2.
            mergeEffectPools[Mathf.Min(fruit.index, mergeEffectPools.Count - 1)].Instantiate(fruit.Pos, 1f).Play();
            AudioManager.Instance.Play(areSweeping ? deleteFruitSound : mergeSound);
        }

        private void SetLineXPos(float x) {
            lineXPos = x;
            linePreviewingDrop.transform.position = new Vector3(x, linePreviewingDrop.transform.position.y);
        }
        
        // Every size in a row along the evolution bar, each bigger one drawn more scaled down.
        private void CreateAllFruit() {
            allFruit = new List<Fruit>();
            for (int i = 0; i < fruits.Count; i++) {
                // Fruits are spread evenly across allFruitRowWidth and centred on the bar: with 11
                // fruits and width 5.5 the spacing is 0.5, so size 0 sits 2.5 left of the bar's
                // centre and size 10 sits 2.5 right. They are made as previews, so they have no
                // physics and stay out of allBalls.
                Fruit f = CreateFruit(new Vector3(bottomEvolutionBar.transform.position.x + (i - (fruits.Count - 1) / 2f) * allFruitRowWidth / fruits.Count, allFruitY), i, true);
                f.NormalizedScale = Vector3.one * GetFruitSize(i) / (1f + allFruitDownscaleIncreasePerFruit * i);
                allFruit.Add(f);
            }
        }
        
        private void StartCommon() {
            stateLoader = new LevelControllerExtStateLoader(this);
            nextPreviewFruits = new List<Fruit>();
            CheckHaveBounds();
            SetTopLinePos();
            CreateAllFruit();
            // The three slots are switched on in order, only as many as the difficulty uses.
            for (int i = 0; i < 3; i++)
                new[] { nextPreviewFruitParent, nextPreviewFruitParent2, nextPreviewFruitParent3 }[i].SetActive(i < GetSettings().numPreviewFruits);
        }
        
        // An empty board, the score at zero, the sweeps of a game, a fruit at the drop point and the previews after it.
        private void InitNewGame() {
            ClearObjects();
            score = 0;
            gameIsFinished = false;
            // These counters are all reset, while the undo allowance depends on limitUndosToOne.
            numMoves = numUndos = numSweeps = numWatermelonsCreated = 0;
            numUndosRemaining = limitUndosToOne ? 1 : int.MaxValue;
            currentHighestIndex = initialHighestIndex;
            // A fresh PersistentInfo, so each new game starts with maxSweepsPerGame sweeps.
            persistentInfo = new PersistentInfo { numSweepsRemaining = maxSweepsPerGame };
            // Needs at least one preview, as NextFruitToDropPoint takes element 0; it then adds a
            // replacement, so the queue keeps numPreviewFruits entries.
            for (int i = 0; i < GetSettings().numPreviewFruits; i++)
                CreateNextPreviewFruit();
            NextFruitToDropPoint();
            SaveState();
        }

        // The first preview goes to the drop point and a new one joins the previews.
        private void NextFruitToDropPoint() {
            currentFruit = nextPreviewFruits[0];
            nextPreviewFruits.RemoveAt(0);
            // The preview was half size; it now takes its full size before its position is
            // clamped.
            SetFruitScale(currentFruit, false, false);
            // Uses the last drop's x, or the centre when there was none: with minX -3 and maxX 3
            // that is 0. The result is clamped so the fruit fits between the walls.
            currentFruit.Pos = GetClampedPos(currentFruit, new Vector2(lastDropFruitXPos == 0 ? (minX + maxX) / 2 : lastDropFruitXPos, InitialFruitPosY));
            CreateNextPreviewFruit();
            PositionNextPreviewFruits();
            SetLineXPos(currentFruit.Pos.x);
        }
        
        private Vector3 GetPositionForNextPreviewFruit(int i) =>
            new[] { nextPreviewFruitParentSpriteRenderer, nextPreviewFruitParentSpriteRenderer2, nextPreviewFruitParentSpriteRenderer3 }[i].transform.position;
        
        private void PositionNextPreviewFruit(int i) {
            nextPreviewFruits[i].Pos = GetPositionForNextPreviewFruit(i);
        }

        private void PositionNextPreviewFruits() {
            for (int i = 0; i < nextPreviewFruits.Count; i++)
                PositionNextPreviewFruit(i);
        }
        
        private Vector3 GetLocalPos(Vector3 worldPos) => default;

        private void CreateNextPreviewFruit() {
            // A random size, placed at the origin until PositionNextPreviewFruits moves it to its
            // slot.
            nextPreviewFruits.Add(CreateFruit(Vector3.zero, -1, true));
        }

        // The fruit at the drop point follows the touch, kept between the walls.
        private void SetDropFruitPos(float touchXPos) {
            // The y stays fixed at the drop height; only x follows the touch.
            currentFruit.Pos = GetClampedPos(currentFruit, new Vector2(touchXPos, InitialFruitPosY));
            SetLineXPos(currentFruit.Pos.x);
        }
        
        private void CheckHaveBounds() {
            if (haveBounds)
                return;
            // Uses the facing sides of the walls, so the area between them is the open width of
            // the box.
            minX = leftWall.bounds.max.x;
            maxX = rightWall.bounds.min.x;
            bottomY = bottomWall.bounds.max.y;
            haveBounds = true;
        }

        // Lets the fruit at the drop point fall at the touch's x, and brings up the next.
        private void DropFruit(float touchXPos) {
            SetDropFruitPos(touchXPos);
            // The history entry is made before the fruit joins allBalls, so undo returns to a
            // board with this fruit back at the drop point.
            AddToHistory(currentFruit.Pos.x);
            Fruit f = currentFruit;
            f.Collider.isTrigger = false;
            f.EnablePhysics();
            f.Velocity = new Vector2(0, initialDropSpeed);
            f.timeSinceDropped = new();
            allBalls.Add(f);
            // Set before NextFruitToDropPoint so the next fruit appears at the same x.
            lastDropFruitXPos = f.Pos.x;
            lastDroppedFruitId = f.ballId;
            numMoves++;
            timeSinceLastSpawn = new();
            AudioManager.Instance.Play(ballDropSound);
            DidDropOrMerge();
            NextFruitToDropPoint();
            SaveState();
        }
        
        private void DestroyFruit(Fruit f) {
            // The deleted flag makes FixedUpdate skip any merge still queued with this fruit, and
            // clearing onCollision stops it queuing new ones while pooled.
            f.deleted = true;
            f.onCollision = null;
            f.DisablePhysics();
            fruitPools[f.index].Destroy(f);
        }

        public override bool CanRestart() => true;
        
        protected override void Restart() {
            base.Restart();
            InitNewGame();
            UpdateButtons();
        }

        private void ClearObjects(bool undoing = false) {
            // Iterates a copy because DeleteFruit removes from allBalls.
            foreach (Fruit f in new List<Fruit>(allBalls))
                DeleteFruit(f);
            foreach (Fruit f in nextPreviewFruits)
                DestroyFruit(f);
            nextPreviewFruits.Clear();
            if (currentFruit != null)
                DestroyFruit(currentFruit);
            currentFruit = null;
            queuedMerges.Clear();
            boardFull.SetActive(false);
            outOfBoundsWarningCircle.gameObject.SetActive(false);
        }

        private Vector2 GetClampedPos(Fruit fruit, bool verbose = false) => GetClampedPos(fruit, fruit.Pos, verbose);

        private Vector2 GetClampedPos(Fruit fruit, Vector2 pos, bool verbose = false, bool useBoundsFromCache = false) {
            float r = GetFruitSize(fruit.index) / 2;
            // Only x is clamped, by the fruit's radius: with size 1, minX -3 and maxX 3, x is kept
            // between -2.5 and 2.5.
            return new Vector2(Mathf.Clamp(pos.x, minX + r, maxX - r), pos.y);
        }

        private int PushAwayNeighbours(Fruit f, bool isNewlySpawned, bool requireMoreOverlap = false, int canChainPush = 1, Fruit sourceFruit = null) => 0;

        private void MoveFruit(Fruit f, Vector2 dir, int nthTime) { }

        // A fruit pressed through a wall or the floor is put back inside, no longer moving outwards.
        private bool PushAwayFromWall(Fruit f) {
            // With bottomY -4 and size 1, a fruit at y -4.7 is lifted to -3.5 and any downward
            // speed becomes 0; horizontal speed is zeroed only if x had to be clamped.
            float r = GetFruitSize(f.index) / 2;
            Vector2 inside = GetClampedPos(f);
            inside.y = Mathf.Max(inside.y, bottomY + r);
            // A fruit already inside keeps its position and velocity.
            if (inside == (Vector2)f.Pos)
                return false;
            f.Velocity = new Vector2(inside.x == f.Pos.x ? f.Velocity.x : 0f, Mathf.Max(f.Velocity.y, 0f));
            f.Pos = inside;
            return true;
        }

        private void StopPushing(float duration) { }

        private void ResetOutOfBoundsTimers() {
            foreach (Fruit f in allBalls)
                f.timeOutOfBounds = null;
        }

        private void UpdateSweepButton(bool justGotAHint = false) {
            // Shows the remaining sweeps, and greys the button whenever CanSweep is false.
            sweepButton.SetNumber(persistentInfo.numSweepsRemaining, justGotAHint);
            sweepButton.SetInactive(!CanSweep);
        }

        // The two smallest sizes leave the board one by one.
        private IEnumerator SweepSmallFruitsCo() {
            // The sweeping flag blocks input and another sweep until every small fruit is gone.
            sweeping = true;
            // Sizes 0 and 1 are picked from a copy first, so removing fruits during the waits does
            // not disturb the loop.
            foreach (Fruit f in new List<Fruit>(allBalls).FindAll(f => f.index <= 1)) {
                DoDeleteEffect(f, true);
                DeleteFruit(f);
                yield return new WaitForSeconds(sweepFruitsDelayPerFruit);
            }
            sweeping = false;
            timeSinceLastSweep = new();
            UpdateButtons();
            // The board is saved once, after the last fruit is gone.
            SaveState();
        }

        private void SweepSmallFruits() {
            // The count and remaining sweeps change before the coroutine runs, so a second tap
            // sees the sweep as spent.
            numSweeps++;
            persistentInfo.numSweepsRemaining--;
            AudioManager.Instance.Play(rewardedSweepSound);
            StartCoroutine(SweepSmallFruitsCo());
        }

        /// <summary>
        /// Sweeping needs a sweep left, no sweep running, a game in progress and at least one fruit
        /// of size 0 or 1 in play.
        /// </summary>
        private bool CanSweep => persistentInfo.numSweepsRemaining > 0 && !sweeping && !gameIsFinished && allBalls.Any(f => f.index <= 1);

        public void OnSweepSmallFruitsClick() {
            if (CanSweep)
                SweepSmallFruits();
        }

        public void UpdateButtons() {
            UpdateSweepButton();
            undoButton.gameObject.SetActive(showUndoButton || showUndoRedoButtons);
            redoButton.gameObject.SetActive(showUndoRedoButtons);
            // Undo is greyed with no history, no undos left or the game over; redo with nothing
            // undone or the game over.
            undoButton.SetInactive(fullHistory.Count == 0 || numUndosRemaining <= 0 || gameIsFinished);
            redoButton.SetInactive(futureHistory.Count == 0 || gameIsFinished);
            reportIssueButton.gameObject.SetActive(showReportIssueButton);
        }
        
        /// <summary>
        /// canTap and ended come from the base level controller; a running sweep or undo, or no
        /// fruit at the drop point, also blocks input.
        /// </summary>
        private bool CanTakeInput(bool verbose = false) => canTap && !ended && !gameIsFinished && !sweeping && !doingUndo && currentFruit != null;

        // Back to the board before the last drop, that fruit at the drop point again.
        private void DoUndo() {
            StateInf last = fullHistory[^1];
            fullHistory.RemoveAt(fullHistory.Count - 1);
            // The current board goes onto futureHistory so redo can return to it.
            futureHistory.Add(new StateInf { state = SerializeStateCore(), dropX = last.dropX });
            ClearObjects(true);
            // Only the core is restored (score, highest size, fruits, previews, drop-point fruit);
            // the move, undo and sweep counters keep their current values.
            DeserializeStateCore(last.state);
            AudioManager.Instance.Play(undoSound);
            UpdateButtons();
            SaveState();
        }

        private void IncUndosAndDoUndo() {
            numUndos++;
            numUndosRemaining--;
            DoUndo();
        }

        public void OnUndoButtonClick() {
            // Both the history and the remaining-undo count are checked here as well as by the
            // greyed button.
            if (CanTakeInput() && fullHistory.Count > 0 && numUndosRemaining > 0)
                IncUndosAndDoUndo();
        }

        public void OnRedoButtonClick() {
            if (!CanTakeInput() || futureHistory.Count == 0)
                return;
            StateInf next = futureHistory[^1];
            futureHistory.RemoveAt(futureHistory.Count - 1);
            // Mirrors DoUndo in the other direction, without the sound or a save.
            fullHistory.Add(new StateInf { state = SerializeStateCore(), dropX = next.dropX });
            ClearObjects(true);
            DeserializeStateCore(next.state);
            UpdateButtons();
        }

        private void AddToHistory(float dropX) {
            // A new drop makes earlier undone states unreachable, so redo history is cleared.
            fullHistory.Add(new StateInf { state = SerializeStateCore(), dropX = dropX, newNextPreviewIndex = nextPreviewFruits[0].index });
            futureHistory.Clear();
        }

        public void OnReportIssueButtonClick() { }

        private void LateUpdate() {
            // Runs after Update so the line matches the drop point's final position for this
            // frame.
            UpdateDottedLine();
        }
        
        // A touch begun in the play area moves the fruit at the drop point and drops it on release;
        // a fruit too long above the top line ends the game.
        private void Update() {
            // The mouse API also follows a single touch, so one code path serves both.
            Vector3 p = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
                ignoringTouch = !gridAreaCollider.OverlapPoint(p) || !CanTakeInput();
            if (!ignoringTouch && CanTakeInput() && Input.GetMouseButton(0))
                SetDropFruitPos(p.x);
            if (!ignoringTouch && CanTakeInput() && Input.GetMouseButtonUp(0))
                DropFruit(p.x);
            // After the game ends no fruit is checked against the top line again.
            if (gameIsFinished)
                return;
            Fruit worst = null;
            Color? warning = null;
            foreach (Fruit f in allBalls) {
                Color? c = CheckOutOfBounds(f, OutOfBoundsTopY, 0f);
                // The fruit with the highest alpha has been above the line longest, so it is the
                // one closest to ending the game.
                if (c != null && (warning == null || c.Value.a > warning.Value.a)) {
                    warning = c;
                    worst = f;
                }
            }
            outOfBoundsWarningCircle.gameObject.SetActive(worst != null);
            if (worst == null)
                return;
            outOfBoundsWarningCircle.transform.position = worst.Pos;
            outOfBoundsWarningCircle.color = warning.Value;
            // The worst fruit's timer is set, as CheckOutOfBounds has just started it.
            if (worst.timeOutOfBounds.Seconds >= outOfBoundsBaseTimeLimit) {
                gameIsFinished = true;
                boardFull.SetActive(true);
                DisablePhysics();
                SaveState();
                UpdateButtons();
                Loser();
            }
        }

        private void UpdateDottedLine() {
            verticalDottedLine.Alpha = CanTakeInput() ? 1f : -1f;
            if (currentFruit != null)
                verticalDottedLine.DoUpdate(currentFruit.dotColor, lineXPos, currentFruit.Pos.y, bottomY);
        }

        // Null while the fruit is below the top line (or just dropped); else a red that deepens as its time there runs out.
        private Color? CheckOutOfBounds(Fruit f, float topThreshold, float reduceOutOfBoundsTimeBy) {
            if (f.timeSinceDropped.Seconds < outOfBoundsLeniency || f.Pos.y + GetFruitSize(f.index) / 2 - outOfBoundsOffset <= topThreshold) {
                f.timeOutOfBounds = null;
                return null;
            }
            // The timer starts on the first frame above the line and keeps running while the fruit
            // stays there.
            f.timeOutOfBounds ??= new();
            f.timeOutOfBounds.Subtract(reduceOutOfBoundsTimeBy);
            // Alpha is the share of the limit used: 1.5 s of a 3 s limit gives 0.5, capped at 1.
            return new Color(1f, 0f, 0f, Mathf.Clamp01(f.timeOutOfBounds.Seconds / outOfBoundsBaseTimeLimit));
        }

        // Queued merges: both fruits leave and one of the next size appears between them, scoring its triangular number.
        private void FixedUpdate() {
            // Fruits are put back inside the walls before merges are made.
            foreach (Fruit f in allBalls)
                PushAwayFromWall(f);
            foreach (MergeInf m in queuedMerges) {
                // A fruit removed since its merge was queued, for example by a sweep, cancels the
                // merge.
                if (m.fruit1.deleted || m.fruit2.deleted)
                    continue;
                int index = m.fruit1.index + 1;
                Vector3 pos = new Vector3(Mathf.Lerp(m.fruit1.Pos.x, m.fruit2.Pos.x, mergePointX), Mathf.Lerp(m.fruit1.Pos.y, m.fruit2.Pos.y, mergePointY));
                DoDeleteEffect(m.fruit1, false);
                // The effect and sound play at fruit1's position only, for the pair.
                DeleteFruit(m.fruit1);
                DeleteFruit(m.fruit2);
                Fruit f = CreateFruit(pos, index);
                f.Collider.isTrigger = false;
                f.EnablePhysics();
                // The new fruit gets physics at once and a fresh drop timer, so it too gets the
                // top-line leniency.
                f.Velocity = new Vector2(0, initialMergedDropSpeed);
                f.timeSinceDropped = new();
                allBalls.Add(f);
                // Making size index n scores the triangular number n(n+1)/2: size 3 gives 6, size
                // 10 gives 55.
                score += index * (index + 1) / 2;
                currentHighestIndex = Mathf.Max(currentHighestIndex, index);
                // Only the last size in fruits counts as a watermelon.
                if (index == fruits.Count - 1)
                    WatermelonCreated(f);
                DidDropOrMerge();
            }
            // One save per physics step, however many merges it held.
            if (queuedMerges.Count > 0)
                SaveState();
            queuedMerges.Clear();
        }

        protected override void GameIsAboutToExit() {
            SaveState();
        }

        protected override void GameIsAboutToPause() {
            SaveState();
        }

        protected override void FillTrackingInf(Dictionary<string, object> inf) { }

        private void MoveThingsUpBy(float off) { }

        private void CheckForGameScalerChange() { }

        protected override void OnBannerHeightChanged(float height) { }

        private void DoAdjustments(float height) { }

        private void AdjustForBanner(float height, bool gameScalerChanged, bool isRandomTest = false) { }
    }
}
