using System;
using System.Collections.Generic;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using TMPro;
using UnityEngine;

namespace CalveNor.NPlayers.Ludo {
    public class LudoController : LevelControllerExt {
        public static LudoController instance;
        [Foldout("Start Slots")]
        public Slot redStart;
        [Foldout("Start Slots")]
        public Slot blueStart;
        [Foldout("Start Slots")]
        public Slot greenStart;
        [Foldout("Start Slots")]
        public Slot yellowStart;
        private Player currentPlayer;
        private Bottone currentButton;
        private Transform currentDicePlace;
        [BoxGroup("Information")]
        public int redPlayersLocked;
        [BoxGroup("Information")]
        public int bluePlayersLocked;
        [BoxGroup("Information")]
        public int greenPlayersLocked;
        [BoxGroup("Information")]
        public int yellowPlayersLocked;
        [Foldout("References")]
        public Camera mainCamera;
        [Foldout("References")]
        public Piece[] redPieces;
        [Foldout("References")]
        public Piece[] bluePieces;
        [Foldout("References")]
        public Piece[] greenPieces;
        [Foldout("References")]
        public Piece[] yellowPieces;
        [Foldout("References")]
        public Transform redDice;
        [Foldout("References")]
        public Transform blueDice;
        [Foldout("References")]
        public Transform greenDice;
        [Foldout("References")]
        public Transform yellowDice;
        [Foldout("References")]
        public Slot redLocked;
        [Foldout("References")]
        public Slot blueLocked;
        [Foldout("References")]
        public Slot greenLocked;
        [Foldout("References")]
        public Slot yellowLocked;
        [Foldout("References")]
        public GameObject redDiceEffect;
        [Foldout("References")]
        public GameObject blueDiceEffect;
        [Foldout("References")]
        public GameObject greenDiceEffect;
        [Foldout("References")]
        public GameObject yellowDiceEffect;
        [Foldout("References")]
        public GameObject redRing;
        [Foldout("References")]
        public GameObject blueRing;
        [Foldout("References")]
        public GameObject greenRing;
        [Foldout("References")]
        public GameObject yellowRing;
        [Foldout("References")]
        public Transform dice;
        [Foldout("References")]
        public Transform killEffectTransform;
        [Foldout("References")]
        public ParticleSystem killEffect;
        [Foldout("References")]
        public Transform padlockEffectTransform;
        [Foldout("References")]
        public ParticleSystem padlockEffect;
        [Foldout("References")]
        [SerializeField]
        private ParticleSystem onePieceToEndEffect;
        [Foldout("References")]
        public GameObject[] objectsToHideIn2P;
        [Foldout("References")]
        public GameObject[] objectsToHideIn3P;
        [Foldout("References")]
        public GameObject[] objectsToHideIn4P;
        [Foldout("References")]
        public Bottone topButton;
        [Foldout("References")]
        public Bottone bottomButton;
        [Foldout("References")]
        public GameObject bottomTextObject;
        [Foldout("References")]
        public GameObject topTextObject;
        [Foldout("References")]
        public GameObject closeButton;
        [Foldout("Settings")]
        public float delayAfterGameEnd;
        [Foldout("Settings")]
        public float delayToShowButtonAtStart;
        [Foldout("Settings")]
        public float delayToShowButtonAtTurnChange;
        [Foldout("Settings")]
        public float delayAfterThirdSix;
        [Foldout("Settings")]
        public float delayBotTurn;
        [Foldout("Settings")]
        public Color blueSlotColor2PG;
        [Foldout("Settings")]
        public Color redSlotColor2PG;
        [Foldout("Settings")]
        public float changeColorSpeed;
        [Foldout("Settings")]
        public float moveToTableDuration;
        [Foldout("Settings")]
        public AnimationCurve moveToTableCurve;
        [Foldout("Settings")]
        public float diceRollDuration;
        [Foldout("Settings")]
        public float delayBetweenDiceAndMove;
        [Foldout("Settings")]
        public float diceRadius;
        [Foldout("Settings")]
        [Range(0f, 1f)]
        public float chanceOf6WithAllLocked;
        private float chanceOf6WithAllLockedOrFinished;
        [Foldout("Bot")]
        public AnimationCurve botEasyCurve;
        [Foldout("Bot")]
        public AnimationCurve botMediumCurve;
        [Foldout("Bot")]
        public AnimationCurve botHardCurve;
        [Foldout("Sounds")]
        public AudioClip moveSound;
        [Foldout("Sounds")]
        public AudioClip diceSound;
        [Foldout("Sounds")]
        public AudioClip diceSixSound;
        [Foldout("Sounds")]
        public AudioClip unlockPieceSound;
        [Foldout("Sounds")]
        public AudioClip unlockPadlockSound;
        [Foldout("Sounds")]
        public AudioClip winSound;
        [Foldout("Sounds")]
        public AudioClip killSound;
        private bool redCanWin;
        private bool blueCanWin;
        private bool greenCanWin;
        private bool yellowCanWin;
        private bool gameOver;
        private int sequenceOf6;
        private bool canTapToRoll;
        [SerializeField]
        private TextMeshProUGUI debugInfoText;
        [SerializeField]
        private bool setOnePieceToEndEffectColor;
        [SerializeField]
        public bool playOnePieceToEndEffectColorAlways;
        private TimerExAppPauses timeSinceDebugInfoTextUpdate;
        private int turnNumber;
        private int turnsWithout6Red;
        private int turnsWithout6Blue;
        private SmartToast selectPieceToast;
        private SmartToast rollToast;
        private ParticleSystemPool onePieceToEndEffectPool;
        private int forcedDiceRollRed;
        private int forcedDiceRollBlue;
        private bool doneSomething;
        private string lastTurnGaveBetterOdds;
        private int timesGaveBetterOdds;
        private string choiceString;
        public AudioClipWithVolume successSound;
        [NonSerialized]
        public bool requireFourToEndToWin;
        private bool restarting;
        private StateLoader stateLoader;
        private List<Slot> allRedSlots;
        private List<Slot> allBlueSlots;
        private Dictionary<Slot, int> allRedSlotsDict;
        private Dictionary<Slot, int> allBlueSlotsDict;
        private TurnStage stage;
        private int lastDiceRoll;
        private Piece currentMovingPiece;
        private Slot currentMovingPieceStartSlot;
        private Dictionary<Piece, LoadInf> allPiecesInfs;
        private TurnState loadedState;
        private Action doAfterConfirmResume;
        private float randomizePiecePositionsOddsOfReturn;
        private bool simulatingDiceRolls;
        private class TurnState {
            public TurnStage stage;
            public int lastDiceRoll;
            public int sequenceOf6;
            public int currentMovingPiece;
            public int currentMovingPieceStartSlot;
            public Player currentPlayer;
        }
        private class MoveInf {
            public Piece piece;
            public float value;
            public bool isWinning;
            public bool isTaking;
        }
        private class LoadInf {
            public bool isLocked;
            public Slot slot;
        }
        private enum TurnStage : int {
            PlayersTurn = 0,
            PlayerRolledAwaitingChoosePiece = 1,
            PlayerMoving = 2,
        }
    }
}
