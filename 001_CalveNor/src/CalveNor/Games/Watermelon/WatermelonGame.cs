using System;
using System.Collections;
using System.Collections.Generic;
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
    /// Unity adds a BoxCollider2D to the object if one is missing and won't let it be removed while
    /// this component is attached.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class WatermelonGame: LevelControllerExt {
        [SerializeField] private Settings easySettings;
        [SerializeField] private Settings mediumSettings;
        [SerializeField] private Settings hardSettings;
        
        [Header("UI")]
        [Tooltip("the next-preview fruit will be centered at the center of this object")]
        [SerializeField] private GameObject nextPreviewFruitParent;
        [SerializeField] private GameObject nextPreviewFruitParent2;
        [SerializeField] private GameObject nextPreviewFruitParent3;
        [Tooltip("the SpriteRenderer is used for determining bounds, AND to get the center position for placing the preview fruits")]
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer;
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer2;
        [SerializeField] private SpriteRenderer nextPreviewFruitParentSpriteRenderer3;
        [SerializeField] private PowerButton sweepButton;
        [SerializeField] private PowerButton undoButton;
        [SerializeField] private PowerButton redoButton;
        [SerializeField] private JButton reportIssueButton;
        [SerializeField] private JTransition watermelonCreated;
        private TimerExcludingAppPauses timeSinceLastWatermelonCreatedShowing = new();
        private int numWatermelonsCreated;
        
        [SerializeField] private float allFruitY;
        [SerializeField] private float initialFruitPosYOff;
        [Tooltip("This just sets how much each fruit is _downscaled_ when drawing allFruit")]
        [FormerlySerializedAs("scaleIncreasePerFruit")] [SerializeField] private float allFruitDownscaleIncreasePerFruit;
        /// <summary>
        /// Fruit sizes now come from modelFruitSizes, according to the tooltip.
        /// </summary>
        [Tooltip("Deprecated - now using modelFruitSizes to set fruit sizes")]
        [SerializeField] private float globalFruitScaleMultiplier;
        [SerializeField] private List<float> modelFruitSizes;
        [SerializeField] private float allFruitRowWidth;
        [SerializeField] private float minVelocityForFruitCollideHaptic;
        [SerializeField] private float minVelocityForWallCollideHaptic;
        [SerializeField] private float sweepFruitsDelayPerFruit;
        [SerializeField] private float previewFruitSpacing;
        [SerializeField] private float outOfBoundsBaseTimeLimit;
        [SerializeField] private float outOfBoundsLeniency;
        [SerializeField] private float outOfBoundsOffset;
        [SerializeField] private float showMovingToDropPointFrom;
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
        [SerializeField] private int maxSweepsPerGame;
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
        /// <summary>
        /// For example, 2 makes weight grow with area, so doubling the size gives four times the
        /// weight; 0 gives every size the same weight.
        /// </summary>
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
        /// <summary>
        /// 0 places the merge at the moving fruit, 1 at the stationary fruit, and 0.5 halfway
        /// between them.
        /// </summary>
        [Tooltip("0 = moving ball point, 0.5 = mid point, 1 = stationary ball point")]
        [SerializeField] private float mergePointX;
        [Tooltip("0 = moving ball point, 0.5 = mid point, 1 = stationary ball point")]
        [SerializeField] private float mergePointY;
        [Tooltip("Delay before physics is enabled for a newly merged ball, e.g. before it can chain-merge")]
        [SerializeField] private float mergeDelay;
        /// <summary>
        /// A value of 0 means the merged fruit appears at full size immediately.
        /// </summary>
        [Tooltip("Time to take to scale-up newly merged fruit to full size (0 means no zoom-in)")]
        [SerializeField] private float mergeZoomInTime;
        [SerializeField] private bool showUndoRedoButtons;
        [SerializeField] private bool showUndoButton;
        [SerializeField] private bool showReportIssueButton;
        
        [Header("Objects")]
        [SerializeField] private Camera mainCamera;
        [SerializeField] private GameObject mainParent;
        [SerializeField] private SpriteRenderer linePreviewingDrop;
        [SerializeField] private List<Fruit> fruits;
        [SerializeField] private Collider2D leftWall;
        [SerializeField] private Collider2D rightWall;
        [SerializeField] private Collider2D bottomWall;
        [SerializeField] private GameObject lineShowingTop;
        [SerializeField] private SpriteRenderer outOfBoundsWarningCircle;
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
        private Fruit currentFruit;
        private List<Fruit> nextPreviewFruits;
        /// <summary>
        /// A HashSet, so a fruit can be in the set at most once, and adding the same fruit again
        /// has no effect.
        /// </summary>
        private HashSet<Fruit> allBalls = new();
        private List<Fruit> allFruit;
        private List<Fruit> newlySpawnedFruits = new();
        /// <summary>
        /// Hash-set counterpart of newlySpawnedFruits for membership tests. It holds a fruit once
        /// even if the list contains it twice.
        /// </summary>
        private HashSet<Fruit> newlySpawnedFruitsHash = new();
        private TimerExcludingAppPauses timeSinceLastSpawn = new();
        
        private PersistentInfo persistentInfo;
        
        private bool sweeping;
        
        /// <summary>
        /// fullHistory and futureHistory are separate lists of the same entry type, which is what
        /// the undo and redo buttons work from.
        /// </summary>
        private List<StateInf> fullHistory = new();
        private List<StateInf> futureHistory = new();
        /// <summary>
        /// Nullable so that null can mean the starting alpha of the drop line has not been captured
        /// yet, as distinct from a captured value of zero.
        /// </summary>
        private float? linePreviewingDropInitialAlpha;
        private float lastDropFruitXPos;
        private int nMergesSinceLastDropFruitCollision;
        private int lastDroppedFruitId;
        private SpriteRenderer activeNextPreviewFruitParentSpriteRenderer;
        private Dictionary<int, Bounds> boundsByIndex;
        private List<MergeInf> queuedMerges = new();
        private int numMoves;
        private int numUndos;
        private int numSweeps;
        private int ballN;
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
        
        private TimerExAppPauses timeSinceLastDropOrMerge = new();
        private TimerExAppPauses timeSinceLastPush = new();
        private TimerExAppPauses timeSinceLastSomethingOutOfBounds = new();
        private TimerExAppPauses timeSinceLastPotentialJiggle = new();
        private TimerExAppPauses timeSinceLastShuffle = new();
        private TimerExAppPauses timeSinceLastSweep = new();
        private TimerExAppPauses timeSinceNoShuffle = new();
        
        private int timesMadeLowerBallsHeavier;
        private bool madeLowerBallsHeavierSinceLastDropOrMerge;
        
        private bool asleep;
        
        private int chainPushCount;
        
        private bool changeBannerRandomly;
        
        private int nBallsToDrop;
        
        private float secondsBetweenDrops;
        
        private StateLoader stateLoader;
        private bool gameIsFinished;
        private bool physicsDisabled;
        /// <summary>
        /// Keyed by Fruit instance, so each entry refers to one specific live object and not to a
        /// fruit type.
        /// </summary>
        private Dictionary<Fruit, VelocityInf> loadedVelocities;
        /// <summary>
        /// These StringBuilders are created once as fields and kept for later serialization calls.
        /// </summary>
        private StringBuilder serializeStateCoreSb = new();
        private StringBuilder serializeStateExtraSb = new();
        private AdType adType;
        /// <summary>
        /// NonSerialized keeps Unity from saving this value into the scene, so it starts at zero in
        /// every session.
        /// </summary>
        [NonSerialized] private int testingBannerHeight;
        private bool doingVirtualPlaying;
        private bool haveTemporarilyMadeLowerBallsHeavier;
        private Dictionary<int, float> fruitSizes;

        /// <summary>
        /// With OptOut, every public field is written to JSON unless it is marked to be ignored.
        /// Renaming a field changes its JSON key, so saves written before the rename lose that
        /// value when they are read back.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        private class SaveStateInf {
            public string mainState;
            public string extraState;
            /// <summary>
            /// Only two earlier states go into this record, so a restored game can step back at
            /// most two moves from the saved data.
            /// </summary>
            public StateInf prevState;
            public StateInf prevPrevState;
            public int numWatermelonsCreated;
        }
        
        /// <summary>
        /// Also OptOut, so every public field here is part of the saved format, including when it
        /// is nested inside SaveStateInf.
        /// </summary>
        [JsonObject(MemberSerialization.OptOut)]
        private class StateInf {
            public string state;

            public float dropX;
            public int newNextPreviewIndex;
        }
        
        /// <summary>
        /// A pending merge of two fruits, held in queuedMerges.
        /// </summary>
        private class MergeInf {
            public Fruit fruit1;
            public Fruit fruit2;
        }

        /// <summary>
        /// Serializable so Unity shows it in the inspector and stores it in the scene. There is one
        /// instance per difficulty level.
        /// </summary>
        [Serializable]
        public class Settings {
            [SerializeField]
            public float outOfBoundsTopY;
            [SerializeField]
            public int numPreviewFruits;
        }

        /// <summary>
        /// Holds angular velocity per fruit, in loadedVelocities.
        /// </summary>
        private class VelocityInf {
            public float angularVelocity;
        }

        private float? averageVelocity;
        private float lineXPos;
        private bool justDropped;
        /// <summary>
        /// A const, so it is fixed at compile time and cannot be tuned in the inspector like the
        /// serialized fields.
        /// </summary>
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
        private NullableTimerExAppPauses timeSinceLastGameFinishCheck;
        private int jumpingCount;
        private int mediumOverlappingCount;
        private int largeOverlappingCount;
        private WeightedAverage avJiggles;
        private bool alreadyFailedDeletedFruitInAllBallsCheck;
        /// <summary>
        /// Readonly, so it can only be assigned in a constructor or initializer. No initializer is
        /// shown, so it keeps its default value.
        /// </summary>
        private readonly Timer ttt;
        private float prevBannerHeight;
        private float? cameraOrigOrthographicSize;
        private float? cameraLastOrthographicSize;
        private float lastBannerOffset;
        private bool justMovedThings;
        private float? buttonsOffRelativeToPreview;
            
        /// <summary>
        /// Kinds of ad the layout can account for. None means no ad.
        /// </summary>
        private enum AdType {
            Banner,
            InGameInterstitial,
            None,
        }
        
        private void ApplyAbSettings() { }

        private void DoAbSettingsInit() { }

        /// <summary>
        /// Reads always return false and assignments are discarded.
        /// </summary>
        private bool DoSecondaryMergeEffect {
            get => false;
            set { }
        }

        private void AddAbSettingsToDebugOptions(DebugOptions.Category settings) { }

        private Settings GetSettings() => null;

        private Settings GetSettings(NPlayers.Difficulty diff) => null;

        protected override void Awake() { }
        
        public void SaveState() { }

        private bool LoadState() => false;

        private void SerializeFruit(Base64Writer w, Fruit f) { }

        private bool DeserializeFruit(Base64Reader r, out Fruit f, bool enablePhysics, bool isNextPreview = false) {
            f = null;
            return false;
        }

        private bool DeserializeStateCore(string serializedStateString) => false;

        private bool DeserializeStateExtra(string serializedStateString) => false;

        private bool DeserializeState(string serializedStateString) => false;
        
        private string SerializeStateCore() => null;
        private string SerializeStateExtra() => null;
        
        private string SerializeState() => null;

        private void ApplyAbSettingsAndUpdateUI() { }

        public override void Start() { }

        private void ShowBanner() { }

        private void DOKillTest() { }

        private IEnumerable<Fruit> AllFruits => null;

        private void UpdateFruitWeights() { }
        
        private void EnableDisableAllFruitColliders() { }

        private void EnableDisableWallColliders() { }

        private void ReloadAllFruitPhysics() { }

        private void ScaleNextPreviewParent() { }

        private void EnablePhysics() { }

        private void DisablePhysics() { }

        public override void OnResumeYes() { }

        public float OutOfBoundsTopY => 0f;

        public float InitialFruitPosY => 0f;

        private void SetTopLinePos() { }

        private void TemporarilyMakeLowerBallsHeavier() { }
        
        /// <summary>
        /// Conditional on USING_SR_DEBUGGER: when that symbol is not defined, calls to this method
        /// are removed at compile time, arguments included. The method must therefore stay void.
        /// </summary>
        [Conditional("USING_SR_DEBUGGER")]
        private void AutoDropBalls(int nToDrop) { }

        /// <summary>
        /// Also compiled out without USING_SR_DEBUGGER. It defaults to 90 drops repeated 3 times.
        /// </summary>
        [Conditional("USING_SR_DEBUGGER")]
        private void AutoPlayPerfTest(int nToDrop = 90, int nRepeats = 3) { }

        /// <summary>
        /// Also compiled out without USING_SR_DEBUGGER. Passing -1 for valueForWeightIncrease is
        /// the default.
        /// </summary>
        [Conditional("USING_SR_DEBUGGER")]
        private void AutoPlayTillJiggle(int nRepeats = 50, float valueForWeightIncrease = -1f, bool restartFirstRepeat = true) { }

        private void SetupPhysics(Fruit fruit) { }

        /// <summary>
        /// Because position is marked Optional, C# callers may leave it out and receive
        /// default(Vector3), which is the origin. fruitIndex defaults to -1.
        /// </summary>
        private Fruit CreateFruit([System.Runtime.InteropServices.Optional] Vector3 position, int fruitIndex = -1, bool isNextPreview = false, bool deserializing = false) => null;

        private void SetupCollider(Fruit f) { }
        
        private float GetFruitSize(int fruitIndex) => 0f;

        /// <summary>
        /// size defaults to -1, and the result defaults to a multiplier of 1 and an add of 0.
        /// </summary>
        private float CalcFruitWeight(Fruit f, float size = -1f, float multiplier = 1f, float add = 0f) => 0f;

        private void SetFruitScale(Fruit fruit, bool isNextPreview, bool areDropping, bool justSetMass = false) { }
        
        public float GetModelFruitSize(int index) => 0f;
        
        private void WatermelonCreated(Fruit newFruit) { }

        private Vector2? GetNormal(Collision2D collision) => null;

        private void OnCollision(Fruit fruit1, Collision2D collision) { }

        private void CheckFruitWeight(Fruit f, float duration = 1f) { }

        private void DidDropOrMerge() { }

        private void DeleteFruit(Fruit f) { }
        
        /// <summary>
        /// timeSinceLastS defaults to -1 when the caller does not pass it.
        /// </summary>
        private void DoDeleteEffect(Fruit fruit, bool areSweeping, float timeSinceLastS = -1f) { }

        private void SetLineXPos(float x) { }
        
        private void CreateAllFruit() { }
        
        private void StartCommon() { }
        
        private void InitNewGame() { }
        
        private Vector3 GetPositionForNextPreviewFruit(int i) => new ();
        
        private void PositionNextPreviewFruit(int i) { }

        private void PositionNextPreviewFruits() { }
        
        private Vector3 GetLocalPos(Vector3 worldPos) => default;

        private void CreateNextPreviewFruit() { }

        private void SetDropFruitPos(float touchXPos) { }
        
        private void CheckHaveBounds() { }

        private void DropFruit(float touchXPos) { }
        
        private void DestroyFruit(Fruit f) { }

        public override bool CanRestart() => false;
        
        protected override void Restart() { }

        private void ClearObjects(bool undoing = false) { }

        private Vector2 GetClampedPos(Fruit fruit, bool verbose = false) => default;

        /// <summary>
        /// Overload that clamps an explicit position. The other overload takes only the fruit.
        /// </summary>
        private Vector2 GetClampedPos(Fruit fruit, Vector2 pos, bool verbose = false, bool useBoundsFromCache = false) => default;

        /// <summary>
        /// canChainPush defaults to 1, and sourceFruit defaults to null.
        /// </summary>
        private int PushAwayNeighbours(Fruit f, bool isNewlySpawned, bool requireMoreOverlap = false, int canChainPush = 1, Fruit sourceFruit = null) => 0;

        private void MoveFruit(Fruit f, Vector2 dir, int nthTime) { }

        private bool PushAwayFromWall(Fruit f) => false;

        private void StopPushing(float duration) { }

        private void ResetOutOfBoundsTimers() { }

        private void UpdateSweepButton(bool justGotAHint = false) { }

        private IEnumerator SweepSmallFruitsCo() => null;

        private void SweepSmallFruits() { }

        private bool CanSweep => false;

        public void OnSweepSmallFruitsClick() { }

        public void UpdateButtons() { }
        
        private bool CanTakeInput(bool verbose = false) => false;

        private void DoUndo() { }

        private void IncUndosAndDoUndo() { }

        public void OnUndoButtonClick() { }

        public void OnRedoButtonClick() { }

        private void AddToHistory(float dropX) { }

        public void OnReportIssueButtonClick() { }

        private void LateUpdate() { }
        
        private void Update() { }

        private void UpdateDottedLine() { }

        private Color? CheckOutOfBounds(Fruit f, float topThreshold, float reduceOutOfBoundsTimeBy) => null;

        private void FixedUpdate() { }

        protected override void GameIsAboutToExit() { }

        protected override void GameIsAboutToPause() { }

        protected override void FillTrackingInf(Dictionary<string, object> inf) { }

        private void MoveThingsUpBy(float off) { }

        private void CheckForGameScalerChange() { }

        protected override void OnBannerHeightChanged(float height) { }

        private void DoAdjustments(float height) { }

        private void AdjustForBanner(float height, bool gameScalerChanged, bool isRandomTest = false) { }
    }
}
