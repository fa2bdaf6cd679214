/*
 * Saves, restores and restarts a Freecell deal and drives its undo button, layered on the
 * LevelControllerExt base. SerializeState walks AllPiles and writes each pile's card indices
 * followed by a '.' marker naming the pile, then tagged sections 'r' (level settings and elapsed
 * time), 'l' (move history), 'i' (special game state) and 't' (hint suppression). DeserializeState
 * reads them back in that same order into the shared gamePiles, targetPiles and freePiles arrays
 * and the cardObjects table, so the two methods must change together. RestartRoutine gathers every
 * card to the layout's starting position before dealing again, and the undo methods feed
 * DoUndoRoutine from lastMoves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Solitaire;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace CalveNor.TwoPlayers.Freecell
{
    public partial class FreecellController : LevelControllerExt
    {
        public static FreecellController instance = null;

        public Camera myCamera;
        [Header("Prefabs")]
        public GameObject cardPrefab;
        public Card cardPrefabAsCard;
        [Header("References")]
        public PileLayout layoutWithFourFreeCells;
        public PileLayout layoutWithFiveFreeCells;
        public PileLayout layoutWithSixFreeCells;
        /// <summary>
        /// Indexed by pile index: DeserializePileIndex looks game piles up as 0-7 and free piles as
        /// 0-3, clamping to those bounds.
        /// </summary>
        private GamePile[] gamePiles;
        private TargetPile[] targetPiles;
        private FreePile[] freePiles;
        public GameObject winEffectParent;
        [FormerlySerializedAs("winParticle")]
        public ParticleSystem winEffect;
        public TextMeshProUGUI debugText;
        [Header("Settings")]
        [SerializeField] private bool addOneLockedFreePile;
        [SerializeField] private bool unlimitedUndos;
        [SerializeField] private float verticalDistance;
        [SerializeField] private bool stillAutoFinishWhenNotAutoMoving;
        public List<Card> currentlyDraggedCards = new();
        private bool? applyDragPileSizeLimit;
        /// <summary>
        /// True when the medium rule applies, when any free pile is locked or empty, or when any
        /// suit has fewer than 12 of its cards in the game piles. The list is indexed by the suit
        /// cast to int, so suits must map to 0-3. Before the pile fields are filled it falls back
        /// to finding the piles in the scene.
        /// </summary>
        bool GetApplyDragPileSizeLimit()
        {
            var realSizeWithAcesCountedAsOne = new List<int> { 0, 0, 0, 0 };

            var gamePiles = this.gamePiles ?? FindObjectsOfType<GamePile>();
            foreach (var p in gamePiles) {
                foreach (var c in p.cards) {
                    realSizeWithAcesCountedAsOne[(int)c.info.suit] += 1;
                }
            }

            var freePiles = this.freePiles ?? FindObjectsOfType<FreePile>();

            return ApplyDragPileSizeLimitInMedium() || 
                freePiles.Count(p => p.locked) != 0 ||
                freePiles.Count(p => p.isEmpty) != 0 ||
                realSizeWithAcesCountedAsOne.Count(x => x < 12) != 0;
        }
        /// <summary>
        /// Fetched through GetOrCreateAndGetHardLogicBool under the key "FPDPSizeLimit", with
        /// GetApplyDragPileSizeLimit supplied as the function that produces the value.
        /// </summary>
        public bool ApplyDragPileSizeLimit => GetOrCreateAndGetHardLogicBool("FPDPSizeLimit", GetApplyDragPileSizeLimit);
        [Tooltip("Vertical offset for the dragged card to stop highlighting game piles")]
        public float verticalOffset;
        [Tooltip("Horizontal distance for the dragged card to be able to highlight game piles")]
        public float horizontalDistance;
        public float maxSpaceAtTopOfScreen;
        [Header("Animations")]
        public float moveDuration;
        public AnimationCurve accelerationCurve;
        public float winAnimationDelay;
        [Header("Score")]
        public int reachGamePile;
        public int reachTargetPile;
        public int revealCard;
        public int score;
        [Header("Sounds")]
        public AudioClip moveCardSound;
        public AudioClip smallMoveCardSound;
        public AudioClip flipCardSound;
        public AudioClip moveToTargetSound;
        public AudioClip winGameSound;
        public AudioClip unlockSound;
        public float[] pitches;

        /// <summary>
        /// Lookup from card identity to its scene object; GetCard and CheckAllCardsGood rely on it
        /// holding all 52 cards.
        /// </summary>
        public Dictionary<CardInfo, Card> cardObjects = new();

        public bool isEnding;
        public bool isDoingAutoMoves;
        private const string recentLevelsKey = "recentLevels";
        private const string levelsSinceSuccessKey = "levelsSinceSuccess";
        private int loadedLevel = 1;
        private int loadedLevelDiff = -1; // -1 not chosen
        private bool loadedLevelAceExposed = false;
        private bool loadedLevelWasFullyRandom = false;
        private bool playedEndSoundAndEffectAlready = false;
        BaseStatistics statistics;
        public SoundAscender soundAscender;
        public SmartToast onlyAcesToast;
        public SmartToast onlyOneCardInFreePileToast;
        public SmartToast allFreePilesFullToast;
        public SmartToast pileTooBigToast;
        public SmartToast basicLogicToast;
        public SmartToast pileNotInOrderToast;
        public SmartToast freeCellLockedToast;
        public SmartToast undoToast;
        public Toast unlockedFreePileToast;
        private Model model;
        private List<int> recentLevels = new();
        private int levelsSinceSuccess = 0;
        public List<Move> lastMoves;
        public int numMoves;
        public int numUndos;
        int numUndosRemaining = 0;
        long timeSoFarOnThisPuzzleMs = 0;
        TimerExcludingAppPauses puzzleTimer = new();
        public bool isUndoing;
        [SerializeField]
        public PowerButton undoButton;
        [SerializeField]
        private AudioClip undoSound;
        private float adjustedVerticalDistance;
        public Card lastCardThatTriedToGrab;
        private StateLoader stateLoader;
        private bool gameIsFinished;
        private bool haveUnlockedExtraFreePile;
        private bool inUndoRoutine;
        private PileLayout chosenLayout;
        private float? initialTopFreePileY;
        private float? lastCloseBottomY;
        private float? initialLayoutPosY;
        private bool isFirstTimePlayingEver;
        private uint levelNToLoad;
        private bool forceLoadLevelNToLoad;
        private bool forceLoadExtraEasy;
        private bool forceLoadExtraHard;
        private CountdownTimer<TimerExcludingAppPauses> stuckCheckTimer;
        private FreecellLevels levels;
        /// <summary>
        /// Reports the level as one less than Level. Time is taken from the stored milliseconds
        /// only, not from the running timer, e.g. 12345 ms becomes "12.3".
        /// </summary>
        protected override void FillTrackingInf(Dictionary<string, object> inf) {
            inf["endTimestamp"] = DateTime.Now.ToString();
            inf["level"] = (Level-1).ToString();
            inf["numMoves"] = numMoves;
            inf["numUndos"] = numUndos;
            inf["timeSeconds"] = $"{timeSoFarOnThisPuzzleMs/1000F:0.0}";
        }
        /// <summary>
        /// Saves only when the value really changes, so repeated calls with the same value write
        /// nothing.
        /// </summary>
        void UpdateLevelsSinceSuccess(int newValue)
        {
            if (levelsSinceSuccess != newValue) {
                levelsSinceSuccess = newValue;
                SaveCurrentState(); // so that we count the levels since success even if we exit.
            }
        }
        /// <summary>
        /// Runs the base exit handling first, then stores the current deal in PlayerPrefs.
        /// </summary>
        protected override void GameIsAboutToExit() {
            base.GameIsAboutToExit();
            SaveState();
        } 
        /// <summary>
        /// Stored milliseconds plus the running timer, e.g. 5000 ms stored and 2.5 s on the timer
        /// gives 7500.
        /// </summary>
        long TimeSoFarOnThisPuzzle => timeSoFarOnThisPuzzleMs + (long)(puzzleTimer.Seconds*1000);
        public void SaveState() {
            PlayerPrefs.SetString("FreecellState", SerializeState());
        }
        /// <summary>
        /// An empty stored string means no saved deal; SerializeState also yields an empty string
        /// once the game is finished, so a finished game never loads back.
        /// </summary>
        bool LoadState() {
            var serializedStateString = PlayerPrefs.GetString("FreecellState", "");
            if (serializedStateString == "") return false;
            return DeserializeState(serializedStateString);
        }
        /// <summary>
        /// Each card is written as its 52-card lexicographic index, in pile order from the list's
        /// start.
        /// </summary>
        void SerializeCards(Base64Writer w, Pile p) {
            foreach(var c in p.cards)
                w.Write(c.info.lexicographicIndex52());
        }
        void SerializeCards(Base64Writer w, IEnumerable<CardInfo> cards) {
            foreach(var c in cards)
                w.Write(c.lexicographicIndex52());
        }
        void SerializePileIndex(Base64Writer w, Pile p) {
            // target pile  targetN   output
            // none         0         0
            // s            1-13      '.' + cardN
            // h            14-26     '.'*2 + cardN
            // c            27-39     '.'*3 + cardN
            // d            40-52     '.'*4 + cardN

            // free         0-3       '.'*(5..8) + free0N

            // gamePile     0-7       '.'*(9..16) + gamePile0N

            if (p is TargetPile tp) {
                if (tp.targetCardN == null) 
                    WriteMarker(w, '.'*0);
                else 
                    WriteMarker(w, '.'*((int)tp.targetCardN.Value.suit + 1) + tp.targetCardN.Value.n);
            } else if (p is FreePile fp) {
                // Free piles use multipliers 5 and up, so free pile 2 writes '.'*7.
                WriteMarker(w, '.'*(5+fp.index));
            } else {
                var gp = p as GamePile;
                // Game piles use multipliers 9 and up, so game pile 3 writes '.'*12.
                WriteMarker(w, '.'*(9+gp.index));
            }
        }
        // A marker starts with '.', which no card's index does, and then holds its number.
        void WriteMarker(Base64Writer w, int marker) {
            w.Write('.');
            w.Write((ushort)marker);
        }
        /// <summary>
        /// Section order here is the order DeserializeState expects; a new field must be added at
        /// the same spot in both.
        /// </summary>
        string SerializeState() {
            if (!gameIsFinished) {
                var result = new Base64Writer();

                // - - - - -

                foreach(var p in AllPiles) {
                    // Cards come before their pile marker, so the reader can collect indices until
                    // it sees '.'.
                    SerializeCards(result, p);
                    SerializePileIndex(result, p);
                }
                
                // Pads the writer before the tagged sections begin.
                result.Align();

                // - - - - -

                result.Write('r');
                result.Write((byte)loadedLevelDiff);
                result.Write(loadedLevelAceExposed);
                result.Write(loadedLevelWasFullyRandom);
                result.Write(TimeSoFarOnThisPuzzle);

                // - - - - -

                result.Write('l');
                Debug.Log("Serialized LL " + ListToString(lastMoves));
                // Each move takes two ushorts (move value and card index) followed by six flags,
                // in the order DeserializeState reads them.
                foreach(var lm in lastMoves) {
                    result.Write((ushort)lm.m);
                    result.Write((ushort)lm.cardInf.lexicographicIndex52());
            
                    // the information below could be infered from the other information... but we'll just write it down...

                    result.Write(lm.wasCompress);
                    result.Write(lm.wasUncompress);
                    result.Write(lm.wasAutoMove);
                    result.Write(lm.cardMovedIntoFreePile);
                    result.Write(lm.cardMovedIntoTargetPile);
                    result.Write(lm.cardMovedIntoGamePile);
                }

                // - - - - -

                result.Write('i');
                // -1 stands for no special state; the pile id byte follows only for
                // CheckingForAutoMoves.
                result.Write(specialNoErrorInfGameState.HasValue ? (int)specialNoErrorInfGameState.Value : -1);
                if (specialNoErrorInfGameState == GameState.CheckingForAutoMoves)
                    result.Write((byte)specialNoErrorInfGamePileId);

                // - - - - -

                result.Write('t');
                result.Write(suppressGameHints);
                result.Write((byte)(int)suppressGameHintsForSuit.GetValueOrDefault());

                // - - - - -

                return result.ToString();
            } else {
                return "";
            }
        }
        /// <summary>
        /// Stops at end of input or at the next '.' marker, so an empty pile yields an empty list.
        /// </summary>
        List<CardInfo> DeserializeCards(Base64Reader r) {
            var result = new List<CardInfo>();
            while(!r.AtEOF && r.Peek() != '.')
                result.Add(CardInfo.lexicographicReverse52(r.ReadUshort()));
            return result;
        }
        bool DeserializeCards(Base64Reader r, Pile p) {
            foreach(var ci in DeserializeCards(r)) {
                var card = GetCard(ci);
                if (card == null) return false;
                Debug.Log("Adding " + ci.GetFileName() + " to cards in " + p.name);
                p.cards.Add(card);
            }
            return true;
        }
        /// <summary>
        /// Decodes a marker from SerializePileIndex by dividing by '.': a quotient of 9 or more
        /// picks a game pile, 5 to 8 a free pile, and anything less a target pile. For a target,
        /// the quotient minus one is the suit and the remainder the card number; quotient 0 means
        /// an empty target.
        /// </summary>
        Pile DeserializePileIndex(Base64Reader r) {
            r.ExpectAndRead('.');
            var pileN = r.ReadUshort();
            if (pileN >= '.'*(9+0)) {
                // Clamped so an oversized marker still lands on the last game pile rather than out
                // of the array.
                var gamePileId = Math.Min(7, pileN / '.' - 9);
                return gamePiles[gamePileId];
            } else if (pileN >= '.'*(5+0)) {
                // Clamped to the fourth free pile for the same reason.
                var freePileId = Math.Min(3, pileN / '.' - 5);
                return freePiles[freePileId];
            } else {
                var cardIfAny = pileN / '.';
                var cardN = pileN % '.';
                foreach(var tp in targetPiles) {
                    // Each foundation has its suit; an empty one is any still empty.
                    if ((int)tp.suit == cardIfAny-1 || cardIfAny == 0 && tp.cards.Count == 0) {
                        return tp;
                    }
                }
                // No target pile fits, so the caller treats the save as unusable.
                return null;
            }
        }
        /// <summary>
        /// Checks that indices 1 through 52 each map to a non-null card object, reporting the first
        /// missing one.
        /// </summary>
        public bool CheckAllCardsGood() {
            for(var i = 1; i <= 52; i++) {
                if (!cardObjects.TryGetValue(CardInfo.index52(i), out var card) || card == null) {
                    OppErr("Not all cards objects were created... check this " + i, false);
                    return false;
                }
            }
            return true;
        }
        bool DeserializeState(string serializedStateString) {
            var r = Base64Reader.Create(serializedStateString);

            // - - - - -

            var expectedPileCardsCount = new Dictionary<int, int>();
            // Every pile starts empty, so a pile's current count is 0 unless it already appeared
            // earlier in the stream.
            foreach(var p in AllPiles)
                p.cards.Clear();
            // Pile sections run until the 'r' tag that opens the settings section.
            while(!r.AtEOF && r.PeekByte() != 'r') {
                var cardsInPileSoFar = DeserializeCards(r);
                Debug.Log("Cards in pile so far A" + ListToString(cardsInPileSoFar) + " " + r.AtEOF + " " + r.PeekByte() + " " + r.peek);
                var pile = DeserializePileIndex(r);
                if (pile == null) {
                    OppErr("Null pile", false);
                    return false;
                }

                var cardsInPileNow = pile.cards.Count;
                Debug.Log("Cards in pile so far B" + cardsInPileNow + " " + r.AtEOF + " " + r.PeekByte() + " " + r.peek);

                // Usual case: the decoded list is longer than what the pile holds, so the cards
                // are appended.
                if (cardsInPileSoFar.Count > cardsInPileNow) {
                    foreach (var ci in cardsInPileSoFar)
                        pile.cards.Add(GetCard(ci));

                    var nAdded = pile.cards.Count - cardsInPileNow;
                    for(var i = 0; i < nAdded; i++) {
                        Debug.Log("Update card");
                        // Each new card's good count is measured from its position to the pile's
                        // top, e.g. three cards added to an empty pile get 3, 2 and 1.
                        pile.cards[cardsInPileNow+i].UpdateCardNGoodType(nGood: pile.cards.Count - (cardsInPileNow+i), updateCompress:true);
                    }
                    // Recorded by instance ID so the check after the loop can spot piles whose
                    // count changed later.
                    expectedPileCardsCount[pile.GetInstanceID()] = pile.cards.Count;
                    foreach(var c in pile.cards) {
                        // Free and target pile cards sit flush on the pile; game pile cards get
                        // the vertical offset.
                        if (pile.IsFreePile() || pile.IsTargetPile()) {
                            c.posDiffToMainPile = Vector3.zero;
                        } else if (pile.IsGamePile()) {
                            c.posDiffToMainPile = new Vector3(0,verticalOffset,0);
                        }
                    }
                } else {
                    // Otherwise the pile keeps only cards that appear in the decoded list; any
                    // other card is sent back to the main pile.
                    var cardsFixed = new HashSet<CardInfo>(cardsInPileSoFar);
                    Debug.Log("Cards in pile so far C (1) " + ListToString(cardsInPileSoFar) + ", " + cardsInPileNow);
                    foreach(var c in pile.cards) {
                        Debug.Log("[valid b4 fixed?] " + c.info.GetFileName());
                        if (!cardsFixed.Contains(c.info)) {
                            Debug.Log("Bad card being returned to main pile " + c.info.GetFileName());
                            c.posDiffToMainPile = Vector3.zero;
                            pile.ReturnCardToMainPile(c);
                        }
                    }
                    Debug.Log("Cards in pile so far C (2) " + ListToString(cardsInPileSoFar) + ", " + cardsInPileNow);
                }
            }
            {
                var badCards = new List<Card>();
                foreach(var p in AllPiles) {
                    // A pile whose count no longer matches the recorded one has all its cards
                    // removed and passed to Destroy; CheckAllCardsGood then decides whether the
                    // load can continue.
                    if (expectedPileCardsCount.TryGetValue(p.GetInstanceID(), out var expected) && p.cards.Count != expected) {
                        Debug.Log("[one of expected cards] Bad card size " + expected + " " + p.cards.Count);
                        badCards.AddRange(p.cards);
                        p.cards.Clear();
                    }
                }
                foreach(var bc in badCards) {
                    Debug.Log("Bad card being destroyed " + bc.info.GetFileName());
                    Destroy(bc.info, onlyReference:false);
                }
                if (!CheckAllCardsGood()) return false;
            }
            // The pile loop may also stop at end of input, so the 'r' tag is checked explicitly
            // before reading settings.
            if (r.PeekByte() != 'r') {
                OppErr("For reliability reasons, r is expected here... " + r.AtEOF, false);
                return false;
            }
            r.ExpectAndRead('r');
            // PeekByte gives the value and ReadByte then consumes it.
            loadedLevelDiff = r.PeekByte();
            r.ReadByte();
            loadedLevelAceExposed = r.NextBool();
            loadedLevelWasFullyRandom = r.NextBool();
            // A fresh timer starts from zero, and the saved total goes back into the stored
            // milliseconds.
            puzzleTimer = new();
            timeSoFarOnThisPuzzleMs = r.NextLong();

            // - - - - -

            {
                // The move section is read only if input remains; each entry is read in the order
                // SerializeState wrote it, and lastMoves is appended to.
                if (!r.DidFinish) {
                    if (r.PeekByte() != 'l') {
                        OppErr("Deserialization expect l here...", false);
                        return false;
                    }
                    r.ExpectAndRead('l');
                    while (!r.DidFinish && r.PeekByte() != 'i') {
                        var m = r.ReadUshort();
                        var cardId = r.ReadUshort();
                        var cardInfo = CardInfo.lexicographicReverse52(cardId);
                        var card = GetCard(cardInfo);
                        // A card index with no scene object makes the whole load fail.
                        if (card == null) return false;
                        var wasCompress = r.NextBool();
                        var wasUncompress = r.NextBool();
                        var wasAutoMove = r.NextBool();
                        var cardMovedIntoFreePile = r.NextBool();
                        var cardMovedIntoTargetPile = r.NextBool();
                        var cardMovedIntoGamePile = r.NextBool();
                        var lastMove = new Move {
                            m = m,
                            cardInf = cardInfo,
                            card = card,
                            wasCompress = wasCompress,
                            wasUncompress = wasUncompress,
                            wasAutoMove = wasAutoMove,
                            cardMovedIntoFreePile = cardMovedIntoFreePile,
                            cardMovedIntoTargetPile = cardMovedIntoTargetPile,
                            cardMovedIntoGamePile = cardMovedIntoGamePile,
                        };
                        lastMoves.Add(lastMove);
                        Debug.Log("While undoing, we fill lastMoves list (set) " + lastMove.m + " " + lastMove.cardInf);
                    }
                } else {
                    Debug.Log("End of file");
                }
            }

            // - - - - -

            SetChosenLayout(0);

            {
                r.ExpectAndRead('i');
                var nextId = r.NextInt();
                specialNoErrorInfGameState = nextId == -1 ? default(GameState?) : (GameState)nextId;
            }
            // The pile id byte is peeked here, following the writer, which adds it only for this
            // state.
            if (specialNoErrorInfGameState == GameState.CheckingForAutoMoves)
                specialNoErrorInfGamePileId = r.PeekByte();

            // - - - - -

            r.ExpectAndRead('t');
            suppressGameHints = r.NextBool();
            UpdateSuppressGameHints(suppressGameHints);
            // Zero means no suit; any other value is taken as the suit plus one.
            var suppressGameHintsForSuitIntegerOrZero = r.PeekByte();
            suppressGameHintsForSuit = 
                suppressGameHintsForSuitIntegerOrZero == 0 ? default(Suit?) : (Suit)(suppressGameHintsForSuitIntegerOrZero - 1);
            UpdateSuppressGameHints(suppressGameHintsForSuit);

            // - - - - -

            RevealOrHideReselectIfsNeeded();

            // - - - - -

            numUndosRemaining = pInt("undos", 0);

            // Reaching here means every section was read in order.
            return true;
        }
        
        /// <summary>
        /// Restart is refused while the controller is busy.
        /// </summary>
        public override bool CanRestartRightNow() {
            return gameState != GameState.DoingSomethingStatus;
        }
        /// <summary>
        /// Declining the restart closes the popup and then runs the same handling as pressing
        /// Escape.
        /// </summary>
        public void OnRestartPopupNo() {
            ForceExitPopup();
            OnEscapePressed();
        }
        public override bool CanRestart() {
            // Need this because when the skirmish is over, the game state suddenly becomes doing something status...
            return true;
        }
        protected override void Restart() {
            StartCoroutine(RestartRoutine());
        }
        /// <summary>
        /// Order is game piles, then targets, then free piles; serialization relies on this order.
        /// </summary>
        public IEnumerable<Pile> AllPiles => gamePiles.Concat<Pile>(targetPiles).Concat(freePiles);
        /// <summary>
        /// Two passes: the first clears every card's offset and waits for all running moves to end;
        /// the second collects every card, blocks interaction, tweens them all to the layout's
        /// starting position and blocks interaction again once the tween ends. DistributeCardInfs
        /// runs at the end of each pass.
        /// </summary>
        IEnumerator RestartRoutine() {
            gameState = GameState.DoingSomethingStatus;
            var s = AllPiles.ToArray();
            var ss = new List<Card>();
            for(var pass = 0; pass < 2; pass++) {
                for(var i = 0; i < s.Length; i++)
                foreach(var c in s[i].cards) {
                    c.posDiffToMainPile = Vector3.zero;
                    if (pass != 0) {
                        ss.Add(c);
                        c.canInteract = false;
                        c.cardCurrentlyBeingDraggedByTheUsersMouseIfAny = false;
                    }
                }
                if (pass == 0) {
                    yield return new WaitForAllMoveCoroutines();
                } else {
                    yield return CalveNor.SyviRex.DOTweenShortcuts.DOMove(ss.MapToList(c => c.transform), FreecellLayout.instance.startingPosition1.position, moveDuration).SetEase(Ease.OutSine).WaitForCompletion();
                    foreach(var c in ss) {
                        c.canInteract = false;
                        c.cardCurrentlyBeingDraggedByTheUsersMouseIfAny = false;
                    }
                }
                DistributeCardInfs();
            }
        }
        /// <summary>
        /// With an empty move history the click only logs a warning; otherwise the state is marked
        /// busy before the undo starts.
        /// </summary>
        public void OnUndoButtonClick() {
            RevealOrHideReselectIfsNeeded();
            undoButton.StartClickEffect();

            if (lastMoves.Count == 0) {
                Debug.LogWarning("You can't undo at the moment, because the last piles are empty");
                return;
            }

            state = State.DoingSomethingStatus;
            IncUndosAndDoUndo();
        }
        /// <summary>
        /// With unlimited undos the counter text is blanked instead of showing the remaining count.
        /// </summary>
        public void UpdateUndoButton(bool doIncreaseAnimation) {
            if (undoButton == null) return;
            if (unlimitedUndos) 
                undoButton.SetInfoText("");
            else
                undoButton.SetInfoText(this.numUndosRemaining.ToString());
            if (doIncreaseAnimation)
                undoButton.StartIncreaseEffect();
        }
        /// <summary>
        /// Produces "[a, b]" from each item's ToString; an empty list gives "[]".
        /// </summary>
        public static string ListToString<T>(List<T> list) {
            return "[" + string.Join(", ", list.Map(i => i.ToString())) + "]";
        }
        /// <summary>
        /// Returns without undoing while the game state is busy or the history is empty; otherwise
        /// DoUndoRoutine performs the step.
        /// </summary>
        void DoUndo() {
            if (gameState == GameState.DoingSomethingStatus)
                return;

            if (lastMoves.Count == 0) {
                OppErr("You can't undo at the moment, because the last piles are empty");
                return;
            }
            
            StartCoroutine(DoUndoRoutine());
        }
        /// <summary>
        /// The undo count goes up before DoUndo checks whether an undo can run.
        /// </summary>
        void IncUndosAndDoUndo() {
            IncNumUndos();
            DoUndo();
        }
        /// <summary>
        /// Fetched through GetOrCreateAndGetHardLogicField under "FGAVerticalDistance", with the
        /// serialized verticalDistance as the produced value.
        /// </summary>
        public float VerticalDistance => GetOrCreateAndGetHardLogicField("FGAVerticalDistance", () => verticalDistance);
    }
}
