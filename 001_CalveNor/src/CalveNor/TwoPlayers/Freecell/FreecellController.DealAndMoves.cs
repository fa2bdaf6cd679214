/*
 * Builds the 52 card objects once at start-up, then either restores a saved game or deals a new
 * one, and from then on carries out player moves, automatic moves to the foundations, undos and
 * the win. A new deal picks an unplayed level from the chosen difficulty band and shuffles the
 * deck with the level number as seed, so the level alone fixes the layout. Each move is appended
 * to lastMoves, and the undo routine reads its entries back. gameState and state mark busy phases,
 * and counters and prefs are saved through model as play goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CalveNor.Shared.NPlayers;
using CalveNor.SyviRex;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// Start-up, the deal from the level number, moves, undo and the win.
    /// </summary>
    public partial class FreecellController : LevelControllerExt
    {
        /// <summary>
        /// CheckingForAutoMoves is set only for the span of CheckForAutoMoves; DoingSomethingStatus
        /// is set while an undo is running.
        /// </summary>
        public enum GameState { Idle, CheckingForAutoMoves, DoingSomethingStatus }
        enum State { Idle, DoingSomethingStatus }

        GameState gameState = GameState.Idle;
        /// <summary>
        /// Within these methods only the undo routine writes this, and always back to Idle,
        /// including when the undo is refused.
        /// </summary>
        State state = State.Idle;
        GameState? specialNoErrorInfGameState;
        int specialNoErrorInfGamePileId;
        bool suppressGameHints;
        Suit? suppressGameHintsForSuit;
        /// <summary>
        /// A cache for the two GetOrCreate methods: the value for a key is made once and reused
        /// afterwards. A key must always be read with the same getter, since the stored object is
        /// cast to bool or to float.
        /// </summary>
        readonly Dictionary<string, object> hardLogic = new Dictionary<string, object>();
        /// <summary>
        /// Each new deal resets the remaining undos to this count.
        /// </summary>
        const int undosPerDeal = 3;
        public Card grabbed;
        public FreecellController gameController => this;
        public int Level => loadedLevel;

        protected override void Awake()
        {
            base.Awake();
            // Card reads FreecellController.instance for VerticalDistance and moveDuration, so
            // this must be set before any card is inserted or moved.
            instance = this;
            model = new Model("freecell");
            // The card look chosen in the game's settings.
            CalveNor.TwoPlayers.Solitaire.CardBaseProperties.useModernLook = CalveNor.OfflineGames.Main.MinigameSettings.Instance.FreecellUseModernLook;
            lastMoves = new List<Move>();
            onlyAcesToast = new SmartToast(() => Loc["Only an ace can start a foundation"]);
            onlyOneCardInFreePileToast = new SmartToast(() => Loc["A free cell holds one card"]);
            pileTooBigToast = new SmartToast(() => Loc["Too many cards to move at once: free a cell or a column"]);
            pileNotInOrderToast = new SmartToast(() => Loc["Only cards in order, alternating colours, move together"]);
            undoToast = new SmartToast(() => Loc["No undos left"]);
        }

        void Start()
        {
            levels = FreecellLevels.Load();
            recentLevels = model.GetPref(recentLevelsKey, recentLevels);
            levelsSinceSuccess = model.GetPref(levelsSinceSuccessKey, 0);
            // This must come before the card loop, because each card is created as a child of
            // chosenLayout.transform.
            SetChosenLayout(addOneLockedFreePile ? 1 : 0);
            foreach (FreePile pile in freePiles)
                pile.SetLockedRequiringRV(false, false);
            // The cards are created before LoadState and NewDeal run, since both look them up in
            // cardObjects by CardInfo.
            for (int i = 1; i <= 52; i++)
            {
                CardInfo info = CardInfo.index52(i);
                GameObject go = Instantiate(cardPrefab, chosenLayout.transform);
                go.name = info.ToString();
                // Every card starts at the same spot, and the pile animations then carry it to its
                // place.
                go.transform.position = FreecellLayout.instance.startingPosition1.position;
                Card card = go.GetComponent<Card>();
                card.SetValues(info, true, accelerationCurve);
                cardObjects[info] = card;
            }
            if (LoadState())
                PlaceLoadedCards();
            else
                NewDeal();
        }

        // A game left halfway: its cards take their places again.
        void PlaceLoadedCards()
        {
            // If no level was saved, the level already held is kept.
            loadedLevel = pInt("level", loadedLevel);
            foreach (Pile pile in AllPiles)
            {
                // The cards are already in pile.cards, so Insert only recomputes the offset and
                // sets the pile.
                foreach (Card card in pile.cards)
                    card.Insert(pile, false);
                pile.CardsPlaceToStackAnimation();
            }
            foreach (FreePile pile in freePiles)
                pile.DoPostLoad();
            foreach (TargetPile pile in targetPiles)
                pile.DoPostLoad();
            UpdateUndoButton(false);
        }

        // A level of the chosen difficulty not played lately: the levels ordered by their difficulty are cut in four, easy the first quarter.
        void NewDeal()
        {
            List<LevelInf> ordered = levels.LevelsOrdered;
            // Integer division: with 100 levels quarter is 25, and Hard (band 2) takes indices 50
            // to 74. With a count that is not a multiple of four, the last one to three levels
            // fall in no band.
            int quarter = ordered.Count / 4;
            // Medium, and any value not named here, maps to band 1.
            int band = difficultySetting == Difficulty.Easy ? 0 : difficultySetting == Difficulty.Hard ? 2 : difficultySetting == Difficulty.ExtraHard ? 3 : 1;
            List<LevelInf> choice = ordered.GetRange(band * quarter, quarter);
            // The first level, in difficulty order, that is not in the recent list.
            int pick = choice.FindIndex(l => !recentLevels.Contains(l.index));
            // When every level in the band was played lately, the history is cleared and the
            // band's first level is taken; it is then recorded again below.
            if (pick < 0)
            {
                recentLevels.Clear();
                pick = 0;
            }
            // Level numbers are one more than the level index, and this number is also the shuffle
            // seed.
            loadedLevel = choice[pick].index + 1;
            loadedLevelDiff = choice[pick].diff;
            loadedLevelAceExposed = choice[pick].aceExposed;
            recentLevels.Add(choice[pick].index);
            model.SetPref("level", loadedLevel);
            model.SetPref(recentLevelsKey, recentLevels);
            score = 0;
            numMoves = 0;
            numUndos = 0;
            numUndosRemaining = undosPerDeal;
            model.SetPref("undos", numUndosRemaining);
            UpdateUndoButton(false);
            gameIsFinished = false;
            timeSoFarOnThisPuzzleMs = 0;
            puzzleTimer = new TimerExcludingAppPauses();
            DistributeCardInfs();
            // The count grows with each deal and is reset to zero only by a win in CheckWin.
            UpdateLevelsSinceSuccess(levelsSinceSuccess + 1);
        }

        // The level number seeds the shuffle; the cards go out a row at a time over the eight columns.
        void DistributeCardInfs()
        {
            // Foundations and free cells are emptied too, not just the columns.
            foreach (Pile pile in AllPiles)
                pile.cards.Clear();
            List<CardInfo> deck = new List<CardInfo>();
            for (int i = 1; i <= 52; i++)
                deck.Add(CardInfo.index52(i));
            // A seeded System.Random gives the same sequence each time, so a level number always
            // yields the same deal.
            System.Random random = new System.Random(loadedLevel);
            // Fisher–Yates shuffle: j runs from 0 to i, so each card can stay where it is or swap
            // with any card still unplaced.
            for (int i = deck.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                (deck[i], deck[j]) = (deck[j], deck[i]);
            }
            // Card i goes to column i mod the column count. With eight columns, 52 cards give
            // seven cards to columns 0–3 and six to columns 4–7.
            for (int i = 0; i < deck.Count; i++)
            {
                Card card = cardObjects[deck[i]];
                card.canInteract = true;
                // Insert adds the card, so its index in the column, and with it the downward
                // offset, follows the deal order.
                card.Insert(gamePiles[i % gamePiles.Length], true);
            }
            foreach (GamePile pile in gamePiles)
                pile.CardsPlaceToStackAnimation();
            // The undo history is emptied so an undo cannot reach into the previous deal.
            lastMoves.Clear();
            GameData.I.SetGameStatus(MclThreeCardsManager.GameStatus.Start);
            gameState = GameState.Idle;
        }

        void SetChosenLayout(int extraFreePiles)
        {
            PileLayout[] layouts = { layoutWithFourFreeCells, layoutWithFiveFreeCells, layoutWithSixFreeCells };
            // Zero extra cells picks the four-cell layout; values above two still give the
            // six-cell one.
            chosenLayout = layouts[Mathf.Clamp(extraFreePiles, 0, 2)];
            foreach (PileLayout layout in layouts)
                if (layout != null)
                    layout.gameObject.SetActive(layout == chosenLayout);
            gamePiles = chosenLayout.gamePiles;
            targetPiles = chosenLayout.targetPiles;
            freePiles = chosenLayout.freePiles;
            // Each kind of pile is numbered from 0 on its own, so a column and a free cell can
            // share an index.
            foreach (Pile[] piles in new Pile[][] { gamePiles, targetPiles, freePiles })
                for (int i = 0; i < piles.Length; i++)
                    piles[i].index = i;
        }

        public void AddScore(int points)
        {
            score += points;
        }

        public void PlaySound(AudioClip clip, float pitch = 1f)
        {
            this.PlayAudio(clip, pitch);
        }

        public Coroutine InstantiateCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void InstantiateSparkles(Vector3 position, Vector3 scale)
        {
            ParticleSystem sparkles = Instantiate(winEffect, position, Quaternion.identity, winEffectParent.transform);
            sparkles.transform.localScale = scale;
            sparkles.Play();
        }

        // Cards a drag may carry: one more than the empty free cells, doubled for each empty column.
        public int GetMaximumDragChainLength(int wanted)
        {
            // With no limit the requested length is returned unchanged; otherwise wanted is not
            // used.
            if (!ApplyDragPileSizeLimit)
                return wanted;
            int cells = freePiles.Count(p => p.isEmpty && !p.isLockedRequiringRV);
            int columns = gamePiles.Count(p => p.cards.Count == 0);
            // Locked free cells do not count. Example: two empty cells and one empty column give
            // (2 + 1) << 1 = 6 cards.
            return (cells + 1) << columns;
        }

        /// <summary>
        /// The limit applies at every difficulty except Easy.
        /// </summary>
        bool ApplyDragPileSizeLimitInMedium() => difficultySetting != Difficulty.Easy;

        bool GetOrCreateAndGetHardLogicBool(string key, Func<bool> make)
        {
            if (!hardLogic.TryGetValue(key, out object value))
                hardLogic[key] = value = make();
            return (bool)value;
        }

        float GetOrCreateAndGetHardLogicField(string key, Func<float> make)
        {
            if (!hardLogic.TryGetValue(key, out object value))
                hardLogic[key] = value = make();
            return (float)value;
        }

        int pInt(string key, int defaultValue) => model.GetPref(key, defaultValue);

        void OppErr(string message, bool report = true) => Debug.LogWarning(message);

        void ForceExitPopup() => SetCanTap(CanTapIndex.Popup, true);

        void OnEscapePressed() => BackButton();

        void SaveCurrentState()
        {
            model.SetPref(levelsSinceSuccessKey, levelsSinceSuccess);
            SaveState();
        }

        Card GetCard(CardInfo info) => cardObjects.TryGetValue(info, out Card card) ? card : null;

        /// <summary>
        /// The dictionary entry is removed first; with onlyReference the GameObject stays in the
        /// scene.
        /// </summary>
        void Destroy(CardInfo info, bool onlyReference)
        {
            Card card = GetCard(info);
            cardObjects.Remove(info);
            if (!onlyReference && card != null)
                Destroy(card.gameObject);
        }

        void UpdateSuppressGameHints(bool suppress) => suppressGameHints = suppress;

        void UpdateSuppressGameHints(Suit? suit) => suppressGameHintsForSuit = suit;

        // No pile stays highlighted.
        void RevealOrHideReselectIfsNeeded()
        {
            foreach (Pile pile in AllPiles)
                pile.Highlight(false);
        }

        void IncNumUndos()
        {
            // numUndos counts every undo, while the remaining count falls only when undos are
            // limited.
            numUndos++;
            if (!unlimitedUndos)
                numUndosRemaining--;
            model.SetPref("undos", numUndosRemaining);
            UpdateUndoButton(false);
        }

        // The last move's cards go back to the pile they came from.
        IEnumerator DoUndoRoutine()
        {
            // A negative remaining count is clamped to zero, and the undo is refused with a toast
            // without touching lastMoves.
            if (!unlimitedUndos && numUndosRemaining < 0)
            {
                numUndosRemaining = 0;
                UpdateUndoButton(false);
                undoToast.JustShowToast();
                state = State.Idle;
                yield break;
            }
            gameState = GameState.DoingSomethingStatus;
            PlaySound(undoSound);
            Move move = lastMoves[lastMoves.Count - 1];
            lastMoves.RemoveAt(lastMoves.Count - 1);
            // The moved card's present pile is the one it is taken from; it and every card above
            // it go back together.
            Pile from = move.card.currentPile;
            int at = from.cards.IndexOf(move.card);
            List<Card> cards = from.cards.GetRange(at, from.cards.Count - at);
            from.cards.RemoveRange(at, cards.Count);
            // move.m is the source pile's index in AllPiles at the time of the move, so AllPiles
            // must keep the same order between the move and its undo.
            AllPiles.ElementAt(move.m).Return(cards, false);
            // The state goes back to Idle, and the game is saved, only after the cards have
            // finished moving.
            yield return new WaitForAllMoveCoroutines();
            gameState = GameState.Idle;
            state = State.Idle;
            SaveState();
        }

        bool InOrder(List<Card> cards)
        {
            // Each card must be able to follow the next one; an empty list or a single card counts
            // as in order.
            for (int i = 1; i < cards.Count; i++)
                if (!cards[i - 1].CanFollow(cards[i]))
                    return false;
            return true;
        }

        bool CanMoveTo(List<Card> cards, Pile pile)
        {
            // Only the first card is tested against the pile. Several cards are accepted only by a
            // column and only in order, so free cells and foundations take one card at a time.
            return pile.CanPlaceHere(cards[0].info) && (cards.Count == 1 || pile.IsGamePile() && InOrder(cards));
        }

        // The first pile in reach of the dragged cards that takes them.
        public Pile GetPileToHighlight(List<Card> cards, Pile source)
        {
            // The top dragged card's position is compared with the pile's last card, or with the
            // pile itself when it is empty. When several piles are in reach, the first one in
            // AllPiles order wins.
            Vector3 position = cards[0].transform.position;
            foreach (Pile pile in AllPiles)
            {
                if (pile == source || !CanMoveTo(cards, pile))
                    continue;
                Vector3 end = pile.cards.Count > 0 ? pile.cards[pile.cards.Count - 1].transform.position : pile.transform.position;
                if (Mathf.Abs(position.x - end.x) < horizontalDistance && Mathf.Abs(position.y - end.y) < verticalOffset)
                    return pile;
            }
            return null;
        }

        // Where tapped cards go: a foundation, a column with cards, an empty column, a free cell.
        public Pile GetBestPile(List<Card> cards, Pile source)
        {
            // Preference order: foundations, columns with cards, empty columns, then free cells.
            // The source is skipped, and null comes back when no pile fits.
            IEnumerable<Pile> piles = targetPiles.Concat<Pile>(gamePiles.Where(p => p.cards.Count > 0)).Concat(gamePiles.Where(p => p.cards.Count == 0)).Concat(freePiles);
            return piles.FirstOrDefault(pile => pile != source && CanMoveTo(cards, pile));
        }

        // Says why cards went back.
        public void OnMoveRefused(List<Card> cards, Pile source)
        {
            // The checks run in order and at most one toast shows; if none applies, the cards go
            // back silently. The free-cell case tests whether the first card alone would be taken
            // by a free cell in reach; the ace case looks for a non-ace dropped near an empty
            // foundation.
            if (cards.Count > 1 && !InOrder(cards))
                pileNotInOrderToast.JustShowToast();
            else if (cards.Count > 1 && GetPileToHighlight(cards.GetRange(0, 1), source) is FreePile)
                onlyOneCardInFreePileToast.JustShowToast();
            else if (cards[0].info.number != 1 && targetPiles.Any(p => p.cards.Count == 0 && Mathf.Abs(cards[0].transform.position.x - p.transform.position.x) < horizontalDistance && Mathf.Abs(cards[0].transform.position.y - p.transform.position.y) < verticalOffset))
                onlyAcesToast.JustShowToast();
        }

        public void MoveCards(List<Card> cards, Pile source, Pile destination, bool autoMove = false)
        {
            // The move is recorded before the cards move; the undo routine uses m and card to put
            // them back.
            lastMoves.Add(new Move
            {
                m = AllPiles.ToList().IndexOf(source),
                cardInf = cards[0].info,
                card = cards[0],
                movedCards = cards.Select(c => c.info).ToList(),
                sourcePile = source,
                destinationPile = destination,
                wasAutoMove = autoMove,
                cardMovedIntoFreePile = destination.IsFreePile(),
                cardMovedIntoTargetPile = destination.IsTargetPile(),
                cardMovedIntoGamePile = destination.IsGamePile(),
            });
            numMoves++;
            GameData.I.SetGameStatus(MclThreeCardsManager.GameStatus.Playing);
            destination.Insert(cards, !autoMove);
            // Moves onto a foundation play no move sound.
            if (!destination.IsTargetPile())
                PlaySound(cards.Count > 1 ? moveCardSound : smallMoveCardSound);
            // Every move checks for a win and then saves, so a winning move is saved with the game
            // marked finished.
            CheckWin();
            SaveState();
        }

        // Every card that fits a foundation goes there.
        public void CheckForAutoMoves()
        {
            gameState = GameState.CheckingForAutoMoves;
            // One pass over the columns, then the free cells, looking only at each pile's top
            // card. A card uncovered during the pass is not looked at until the next call.
            foreach (Pile pile in gamePiles.Concat<Pile>(freePiles))
            {
                if (pile.cards.Count == 0)
                    continue;
                Card card = pile.cards[pile.cards.Count - 1];
                TargetPile target = targetPiles.FirstOrDefault(t => t.CanPlaceHere(card.info));
                if (target != null)
                {
                    // The card is taken off its pile here, before MoveCards records the move and
                    // inserts it on the foundation.
                    pile.cards.Remove(card);
                    MoveCards(new List<Card> { card }, pile, target, true);
                }
            }
            gameState = GameState.Idle;
        }

        // Won when every foundation holds its thirteen cards.
        public void CheckWin()
        {
            // The finished flag makes the win happen once. Any foundation with fewer than thirteen
            // cards means the game is not won yet.
            if (gameIsFinished || targetPiles.Any(p => p.cards.Count < 13))
                return;
            gameIsFinished = true;
            levelsSinceSuccess = 0;
            SaveCurrentState();
            winEffect.Play();
            PlaySound(winGameSound);
            // Victory runs after winAnimationDelay, which leaves time for the effect and sound to
            // play.
            StartCoroutine(AfterSeconds(winAnimationDelay, Victory));
        }
    }
}
