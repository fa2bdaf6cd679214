using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire {
	public class SolitaireController : CalveNor.SyviRex.LevelControllerExt {
		/// <summary>
		/// Set from the running controller so piles and cards can reach it without a reference;
		/// only one controller is expected per scene.
		/// </summary>
		public static SolitaireController instance;
		public UnityEngine.Camera myCamera;
		[Header("Prefabs")]
		public UnityEngine.GameObject cardPrefab;
		public Card cardPrefabAsCard;
		[Header("References")]
		[SerializeField] private BigPile bigPile;
		public GamePile[] gamePiles;
		public TargetPile[] targetPiles;
		public UnityEngine.GameObject winParticle;
		[Header("Settings")]
		[SerializeField] private float verticalDistance;
		[SerializeField] private float hiddenDistance;
		[UnityEngine.Tooltip("Vertical offset for the dragged card to stop highlighting game piles")] public float verticalOffset;
		[UnityEngine.Tooltip("Horizontal distance for the dragged card to be able to highlight game piles")] public float horizontalDistance;
		[Header("Animations")]
		public float moveDuration;
		public float bigPileDuration;
		public float bigPileReturnDuration;
		public UnityEngine.AnimationCurve accelerationCurve;
		public float winAnimationDelay;
		[Header("Score")]
		public int reachGamePile;
		public int reachTargetPile;
		public int revealCard;
		/// <summary>
		/// One score entry per reset of the big pile rather than a single value.
		/// </summary>
		public int[] resetBigPile;
		public int score;
		[Header("Sounds")]
		public UnityEngine.AudioClip moveCardSound;
		public UnityEngine.AudioClip flipCardSound;
		public UnityEngine.AudioClip moveToTargetSound;
		public UnityEngine.AudioClip returnToBigPileSound;
		public UnityEngine.AudioClip winGameSound;
		public float[] pitches;
		/// <summary>
		/// Maps each card's data to its scene object, so a move recorded by card data can find the
		/// object to animate.
		/// </summary>
		public System.Collections.Generic.Dictionary<CardInfo, Card> cardObjects;
		public bool isEnding;
		public float maxSpaceAtTopOfScreen;
		[UnityEngine.Tooltip("Using this in offlinegames to adjust the position of everything like do in Freecell with chosenLayout")]
		public UnityEngine.GameObject layoutParent;
		/// <summary>
		/// Key under which the recently played level numbers are stored between sessions.
		/// </summary>
		private const string recentLevelsKey = "recentLevels";
		private const string levelsSinceSuccessKey = "levelsSinceSuccess";
		/// <summary>
		/// -1 means no level has been loaded yet.
		/// </summary>
		private int loadedLevel = -1;
		private int loadedLevelSuccessRate = -1;
		public CalveNor.SyviRex.SmartToast onlyAcesToast;
		public CalveNor.SyviRex.SmartToast onlyKingsToast;
		public CalveNor.SyviRex.SmartToast moveAcesToTarget;
		public CalveNor.SyviRex.SmartToast cantMoveCard;
		public bool showingMoveAcesToTarget = false;
		public bool showingCantMoveCard = false;
		private CalveNor.SyviRex.Model model;
		private System.Collections.Generic.List<int> recentLevels = new System.Collections.Generic.List<int>();
		private int levelsSinceSuccess;
		public Move lastMove;
		public int numMoves = 0;
		private int numUndosRemaining;
		public bool isUndoing;
		[SerializeField] public CalveNor.SyviRex.PowerButton undoButton;
		[SerializeField] private UnityEngine.AudioClip undoSound; // the sound for the undo button
		/// <summary>
		/// -1 means the spacing has not yet been adjusted to the screen, so the serialized values
		/// are used as the starting point.
		/// </summary>
		private float adjustedVerticalDistance = -1f;
		private float adjustedHiddenDistance = -1f;
		/// <summary>
		/// Left null until the first layout pass records these positions, so later passes can tell
		/// a missing measurement from a real zero.
		/// </summary>
		System.Nullable<float> initialTopTargetPileY = null;
		System.Nullable<float> lastCloseBottomY = null;
		System.Nullable<float> initialLayoutPosY = null;
	}
} //end of namespace CalveNor.TwoPlayers.Solitaire
