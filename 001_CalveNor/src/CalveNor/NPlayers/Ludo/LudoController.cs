using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Interop;
using CalveNor.OfflineGames.Main;
using CalveNor.SyviRex;
using CalveNor.Shared.NPlayers;
using NaughtyAttributes;
using Newtonsoft.Json;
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
        public int PlayersCount { get; private set; } = 2;

        // Who plays with two and three players; with four all play, in their order round the board.
        private Player[] Players => PlayersCount == 2 ? new[] { Player.Red, Player.Blue } : PlayersCount == 3 ? new[] { Player.Red, Player.Green, Player.Blue } : new[] { Player.Red, Player.Green, Player.Blue, Player.Yellow };

        private Piece[] AllPieces => redPieces.Concat(bluePieces).Concat(greenPieces).Concat(yellowPieces).ToArray();

        private static T Of<T>(Player player, T red, T blue, T green, T yellow) => player == Player.Red ? red : player == Player.Blue ? blue : player == Player.Green ? green : yellow;

        public Slot GetStartSlot(Player player) => Of(player, redStart, blueStart, greenStart, yellowStart);

        public Slot GetLockedSlot(Player player) => Of(player, redLocked, blueLocked, greenLocked, yellowLocked);

        private Piece[] GetPieces(Player player) => Of(player, redPieces, bluePieces, greenPieces, yellowPieces);

        private bool IsBot(Player player) => gameView.IsPlayerBot(player);

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            timeSinceDebugInfoTextUpdate = new TimerExAppPauses();
        }

        public override void Initialize()
        {
            base.Initialize();
            PlayersCount = Mathf.Clamp(gameView.playersCount, 2, 4);
            requireFourToEndToWin = MinigameSettings.Instance.LudoFourToWin;
            foreach (GameObject go in PlayersCount == 2 ? objectsToHideIn2P : PlayersCount == 3 ? objectsToHideIn3P : objectsToHideIn4P)
                go.SetActive(false);
            foreach (Slot slot in GetComponentsInChildren<Slot>())
            {
                if (PlayersCount == 2 && slot.blockedIn2P || PlayersCount == 3 && slot.blockedIn3P)
                    slot.gameObject.SetActive(false);
                if (PlayersCount == 2 && (slot.greyIn2PG || slot.isColored))
                    slot.sprite.color = slot.greyIn2PG ? Color.grey : slot.player == Player.Red ? redSlotColor2PG : blueSlotColor2PG;
            }
            allRedSlots = GetPath(redPieces[0]);
            allBlueSlots = GetPath(bluePieces[0]);
            allRedSlotsDict = allRedSlots.Select((slot, i) => (slot, i)).ToDictionary(x => x.slot, x => x.i);
            allBlueSlotsDict = allBlueSlots.Select((slot, i) => (slot, i)).ToDictionary(x => x.slot, x => x.i);
            stateLoader = new LevelControllerExtStateLoader(this);
            stateLoader.SetSerialize(Serialize);
            stateLoader.SetDeserialize(Deserialize);
            if (!stateLoader.Init())
            {
                StartCoroutine(StartGame());
                return;
            }
            // A game left halfway goes on once the player says so.
            doAfterConfirmResume = ApplyLoadedState;
            if (OfflineGamesGameView.instance != null)
                OfflineGamesGameView.instance.ShowResumePopup();
            else
                OnResumeYes();
        }

        // The slots a piece of this colour walks, from its start slot to its end.
        private List<Slot> GetPath(Piece piece)
        {
            List<Slot> path = new List<Slot> { GetStartSlot(piece.player) };
            while (!path[path.Count - 1].isFinal)
                path.Add(piece.Next(path[path.Count - 1]));
            return path;
        }

        private IEnumerator StartGame()
        {
            gameOver = false;
            doneSomething = false;
            turnNumber = 0;
            sequenceOf6 = 0;
            yield return new WaitForSeconds(delayToShowButtonAtStart);
            StartTurn(gameView.GetNextStartingPlayer(), true);
        }

        private void StartTurn(Player player, bool letRoll)
        {
            currentPlayer = player;
            stage = TurnStage.PlayersTurn;
            turnNumber++;
            gameView.ChangeTurn(player);
            foreach (Player p in Players)
                Of(p, redRing, blueRing, greenRing, yellowRing).SetActive(p == player);
            currentDicePlace = Of(player, redDice, blueDice, greenDice, yellowDice);
            dice.position = currentDicePlace.position;
            currentButton = player == Player.Red || player == Player.Yellow ? bottomButton : topButton;
            stateLoader.Save();
            if (!letRoll)
                return;
            if (IsBot(player))
                StartCoroutine(AfterSeconds(delayBotTurn, () => StartCoroutine(Roll())));
            else
                StartCoroutine(AfterSeconds(delayToShowButtonAtTurnChange, () => SetCanRoll(true)));
        }

        private void SetCanRoll(bool can)
        {
            canTapToRoll = can;
            currentButton.gameObject.SetActive(can);
            (currentButton == topButton ? topTextObject : bottomTextObject).SetActive(can);
            Of(currentPlayer, redDiceEffect, blueDiceEffect, greenDiceEffect, yellowDiceEffect).SetActive(can);
        }

        private void NextTurn()
        {
            sequenceOf6 = 0;
            Player[] players = Players;
            StartTurn(players[(Array.IndexOf(players, currentPlayer) + 1) % players.Length], true);
        }

        private void Update()
        {
            if (timeSinceDebugInfoTextUpdate.Seconds > 0.2f)
            {
                timeSinceDebugInfoTextUpdate.Reset();
                debugInfoText.text = currentPlayer + " " + stage + ", dice " + lastDiceRoll + (gameOver ? ", wins" : "");
            }
            if (gameOver || !canTap || !Input.GetMouseButtonDown(0))
                return;
            Vector3 point = mainCamera.ScreenToWorldPoint(Input.mousePosition);
            if (canTapToRoll && Vector2.Distance(point, dice.position) <= diceRadius)
            {
                StartCoroutine(Roll());
            }
            else if (stage == TurnStage.PlayerRolledAwaitingChoosePiece && !IsBot(currentPlayer))
            {
                // The nearest piece that may move, within its radius of the touch.
                Piece piece = GetPieces(currentPlayer).Where(p => p.canInteract && Vector2.Distance(point, p.transform.position) <= p.radius)
                    .OrderBy(p => Vector2.Distance(point, p.transform.position)).FirstOrDefault();
                if (piece != null)
                    StartCoroutine(MovePiece(piece));
            }
        }

        private IEnumerator Roll()
        {
            SetCanRoll(false);
            doneSomething = true;
            lastDiceRoll = RollValue();
            if (lastDiceRoll == 6)
                sequenceOf6++;
            this.PlayAudio(lastDiceRoll == 6 ? diceSixSound : diceSound);
            yield return new WaitForSeconds(diceRollDuration);
            yield return AfterRoll();
        }

        private int RollValue()
        {
            int forced = currentPlayer == Player.Red ? forcedDiceRollRed : currentPlayer == Player.Blue ? forcedDiceRollBlue : 0;
            forcedDiceRollRed = forcedDiceRollBlue = 0;
            if (forced > 0)
                return forced;
            // With every piece still locked (or at the end) a six comes more often.
            if (GetPieces(currentPlayer).All(p => p.isLocked || p.IsFinal) && UnityEngine.Random.value < chanceOf6WithAllLocked)
                return 6;
            return UnityEngine.Random.Range(1, 7);
        }

        private IEnumerator AfterRoll()
        {
            // The third six in a row passes the turn.
            if (sequenceOf6 == 3)
            {
                yield return new WaitForSeconds(delayAfterThirdSix);
                NextTurn();
                yield break;
            }
            List<Piece> movable = GetPieces(currentPlayer).Where(p => p.GetSlotAfterMove(lastDiceRoll) != null).ToList();
            if (movable.Count == 0)
            {
                yield return new WaitForSeconds(delayBetweenDiceAndMove);
                EndOfMove();
                yield break;
            }
            stage = TurnStage.PlayerRolledAwaitingChoosePiece;
            stateLoader.Save();
            if (IsBot(currentPlayer) || movable.Select(p => p.currentSlot).Distinct().Count() == 1)
            {
                // The bot chooses; where all the choices are the same move, it is made at once.
                yield return new WaitForSeconds(delayBetweenDiceAndMove);
                yield return MovePiece(IsBot(currentPlayer) ? BotChoice(movable) : movable[0]);
                yield break;
            }
            foreach (Piece piece in GetPieces(currentPlayer))
                piece.SetInteractable(lastDiceRoll);
        }

        private IEnumerator MovePiece(Piece piece)
        {
            stage = TurnStage.PlayerMoving;
            foreach (Piece p in AllPieces)
                p.canInteract = false;
            currentMovingPiece = piece;
            currentMovingPieceStartSlot = piece.isLocked ? null : piece.currentSlot;
            stateLoader.Save();
            List<Piece> killed = piece.GetKilledPiece(lastDiceRoll);
            yield return piece.Move(lastDiceRoll);
            currentMovingPiece = null;
            if (piece.currentSlot.hasPadlock)
            {
                piece.currentSlot.Unlock();
                padlockEffectTransform.position = piece.transform.position;
                padlockEffect.Play();
                this.PlayAudio(unlockPadlockSound);
            }
            if (killed.Count > 0)
            {
                killEffectTransform.position = piece.transform.position;
                killEffect.Play();
                this.PlayAudio(killSound);
                foreach (Piece k in killed)
                    StartCoroutine(k.ReturnSpawn());
            }
            if (piece.IsFinal && CheckWin())
                yield break;
            EndOfMove();
        }

        // A six rolls again; else the next colour plays.
        private void EndOfMove()
        {
            if (lastDiceRoll == 6)
                StartTurn(currentPlayer, true);
            else
                NextTurn();
        }

        private bool CheckWin()
        {
            Piece[] pieces = GetPieces(currentPlayer);
            if (pieces.Count(p => p.IsFinal) < (requireFourToEndToWin ? pieces.Length : 1))
            {
                onePieceToEndEffect.transform.position = pieces.Last(p => p.IsFinal).transform.position;
                onePieceToEndEffect.Play();
                this.PlayAudio(successSound);
                return false;
            }
            gameOver = true;
            stateLoader.Save(true);
            this.PlayAudio(winSound);
            UpdatePlayerScore(currentPlayer, 1L, false);
            GameFinished(currentPlayer, delayAfterGameEnd);
            return true;
        }

        // The bot's curve gives, turn by turn, its odds of taking its best move rather than any.
        private Piece BotChoice(List<Piece> movable)
        {
            AnimationCurve curve = difficultySetting == Shared.NPlayers.Difficulty.Easy ? botEasyCurve : difficultySetting == Shared.NPlayers.Difficulty.Medium ? botMediumCurve : botHardCurve;
            if (UnityEngine.Random.value >= curve.Evaluate(turnNumber))
                return movable[UnityEngine.Random.Range(0, movable.Count)];
            return movable.Select(GetMoveInf).OrderByDescending(m => m.value).First().piece;
        }

        // A move is worth its progress, more when it wins, takes, brings a piece out or lands safe.
        private MoveInf GetMoveInf(Piece piece)
        {
            Slot to = piece.GetSlotAfterMove(lastDiceRoll);
            MoveInf move = new MoveInf { piece = piece, isWinning = to.isFinal, isTaking = piece.GetKilledPiece(lastDiceRoll).Count > 0 };
            (currentPlayer == Player.Red ? allRedSlotsDict : allBlueSlotsDict).TryGetValue(to, out int progress);
            move.value = progress + (move.isWinning ? 100 : 0) + (move.isTaking ? 50 : 0) + (piece.isLocked ? 40 : 0) + (to.isSafePlace ? 10 : 0);
            return move;
        }

        // The turn, then each piece's slot (-1: locked), the moving one at the slot it set out from.
        private string Serialize()
        {
            List<Slot> slots = GetComponentsInChildren<Slot>(true).ToList();
            Piece[] pieces = AllPieces;
            TurnState state = new TurnState { stage = stage, lastDiceRoll = lastDiceRoll, sequenceOf6 = sequenceOf6, currentPlayer = currentPlayer,
                currentMovingPiece = Array.IndexOf(pieces, currentMovingPiece), currentMovingPieceStartSlot = slots.IndexOf(currentMovingPieceStartSlot) };
            IEnumerable<int> at = pieces.Select(p => p == currentMovingPiece ? state.currentMovingPieceStartSlot : p.isLocked ? -1 : slots.IndexOf(p.currentSlot));
            return JsonConvert.SerializeObject(state) + ";" + PlayersCount + ";" + string.Join(",", at);
        }

        private bool Deserialize(string text)
        {
            string[] parts = text.Split(';');
            List<Slot> slots = GetComponentsInChildren<Slot>(true).ToList();
            Piece[] pieces = AllPieces;
            int[] at = parts[2].Split(',').Select(int.Parse).ToArray();
            loadedState = JsonConvert.DeserializeObject<TurnState>(parts[0]);
            allPiecesInfs = new Dictionary<Piece, LoadInf>();
            for (int i = 0; i < pieces.Length; i++)
                allPiecesInfs[pieces[i]] = new LoadInf { isLocked = at[i] < 0, slot = at[i] < 0 ? GetLockedSlot(pieces[i].player) : slots[at[i]] };
            return int.Parse(parts[1]) == PlayersCount;
        }

        private void ApplyLoadedState()
        {
            foreach (KeyValuePair<Piece, LoadInf> inf in allPiecesInfs)
            {
                inf.Key.isLocked = inf.Value.isLocked;
                inf.Key.SetSlot(inf.Value.slot);
            }
            doneSomething = true;
            sequenceOf6 = loadedState.sequenceOf6;
            lastDiceRoll = loadedState.lastDiceRoll;
            StartTurn(loadedState.currentPlayer, loadedState.stage == TurnStage.PlayersTurn);
            if (loadedState.stage == TurnStage.PlayerMoving)
                StartCoroutine(MovePiece(AllPieces[loadedState.currentMovingPiece]));
            else if (loadedState.stage == TurnStage.PlayerRolledAwaitingChoosePiece)
                StartCoroutine(AfterRoll());
        }

        public override void OnResumeYes()
        {
            Action action = doAfterConfirmResume;
            doAfterConfirmResume = null;
            action?.Invoke();
        }

        public override bool GameHasDoneSomething()
        {
            return doneSomething && !gameOver;
        }

        // A new game: the pieces go home, the saved one is dropped.
        protected override void Restart()
        {
            base.Restart();
            StopAllCoroutines();
            doAfterConfirmResume = null;
            stateLoader.ClearState();
            foreach (Piece piece in AllPieces)
                StartCoroutine(piece.ReturnSpawn(4f));
            StartCoroutine(StartGame());
        }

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
