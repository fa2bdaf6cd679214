/*
 * Runs one solitaire deal and is the point the pile and card components call into. Deal picks a
 * level not played lately, shuffles a deck seeded by that level's number and hands the cards to
 * the columns and the big pile. After that, OnBigPileDealt, OnBigPileReset and MoveCards each
 * adjust the score, record the move in lastMove, play a sound and, for normal moves, check for a
 * win. Only one move is kept, so undo can step back once at a time, and only three times per deal.
 */
using UnityEngine;

namespace CalveNor.TwoPlayers.Solitaire {
	public class SolitaireController : CalveNor.SyviRex.LevelControllerExt {
		/// <summary>
		/// Set in Awake, so it points at the last controller that woke.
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
		public int[] resetBigPile;
		public int score;
		[Header("Sounds")]
		public UnityEngine.AudioClip moveCardSound;
		public UnityEngine.AudioClip flipCardSound;
		public UnityEngine.AudioClip moveToTargetSound;
		public UnityEngine.AudioClip returnToBigPileSound;
		public UnityEngine.AudioClip winGameSound;
		public float[] pitches;
		public System.Collections.Generic.Dictionary<CardInfo, Card> cardObjects;
		public bool isEnding;
		public float maxSpaceAtTopOfScreen;
		[UnityEngine.Tooltip("Using this in offlinegames to adjust the position of everything like do in Freecell with chosenLayout")]
		public UnityEngine.GameObject layoutParent;
		private const string recentLevelsKey = "recentLevels";
		private const string levelsSinceSuccessKey = "levelsSinceSuccess";
		/// <summary>
		/// -1 until Deal picks a level.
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
		/// <summary>
		/// Each new move overwrites this, and undo sets it to null, so a second undo in a row is
		/// refused.
		/// </summary>
		public Move lastMove;
		public int numMoves = 0;
		private int numUndosRemaining;
		/// <summary>
		/// Set by OnUndoButtonClick. That method clears it only when cards return to a non-big
		/// pile; on the big-pile paths it returns with the flag still true.
		/// </summary>
		public bool isUndoing;
		[SerializeField] public CalveNor.SyviRex.PowerButton undoButton;
		[SerializeField] private UnityEngine.AudioClip undoSound; // the sound for the undo button
		/// <summary>
		/// -1 means not adjusted, and VerticalDistance and HiddenDistance then fall back to the
		/// serialized values.
		/// </summary>
		private float adjustedVerticalDistance = -1f;
		private float adjustedHiddenDistance = -1f;
		System.Nullable<float> initialTopTargetPileY = null;
		System.Nullable<float> lastCloseBottomY = null;
		System.Nullable<float> initialLayoutPosY = null;
		private int bigPileResets;
		private const int undosPerDeal = 3;

		public float VerticalDistance => adjustedVerticalDistance < 0 ? verticalDistance : adjustedVerticalDistance;
		public float HiddenDistance => adjustedHiddenDistance < 0 ? hiddenDistance : adjustedHiddenDistance;

		protected override void Awake() {
			base.Awake();
			instance = this;
			model = new CalveNor.SyviRex.Model("solitaire");
			// The card look chosen in the game's settings.
			CardBaseProperties.useModernLook = CalveNor.OfflineGames.Main.MinigameSettings.Instance.SolitaireUseModernLook;
			cardObjects = new System.Collections.Generic.Dictionary<CardInfo, Card>();
			// Each message is passed as a function that looks up the localized text, not as a
			// fixed string.
			onlyAcesToast = new CalveNor.SyviRex.SmartToast(() => Loc["Only an ace can start a foundation"]);
			onlyKingsToast = new CalveNor.SyviRex.SmartToast(() => Loc["Only a king can go on an empty column"]);
			cantMoveCard = new CalveNor.SyviRex.SmartToast(() => Loc["This card can't be moved now"]);
		}

		private void Start() {
			// These are loaded before Deal, which reads the recent-level list and appends to it.
			recentLevels = model.GetPref(recentLevelsKey, recentLevels);
			levelsSinceSuccess = model.GetPref(levelsSinceSuccessKey, 0);
			Deal();
		}

		protected override void Restart() {
			base.Restart();
			// Old card objects are destroyed and the map is cleared so the new deal's objects
			// don't sit beside the previous ones.
			foreach (Card card in cardObjects.Values)
				Destroy(card.gameObject);
			cardObjects.Clear();
			Deal();
		}

		// A level not played lately; its number seeds the shuffle. Seven columns of 1 to 7 cards, the rest on the big pile.
		private void Deal() {
			System.Collections.Generic.List<int> levels = SolitaireLevels.Load(difficultySetting).levels;
			// Find yields 0 when no level qualifies. A result that isn't in the list is treated as
			// every level being recent, so the history starts over at the first level.
			loadedLevel = levels.Find(l => !recentLevels.Contains(l));
			if (!levels.Contains(loadedLevel)) {
				recentLevels.Clear();
				loadedLevel = levels[0];
			}
			recentLevels.Add(loadedLevel);
			model.SetPref(recentLevelsKey, recentLevels);
			// Counts deals since the last win; CheckWin resets it to 0.
			model.SetPref(levelsSinceSuccessKey, ++levelsSinceSuccess);

			// Builds 13 cards, numbered 1 to 13, for each Suit value.
			System.Collections.Generic.List<CardInfo> deck = new System.Collections.Generic.List<CardInfo>();
			foreach (Suit suit in System.Enum.GetValues(typeof(Suit)))
				for (int number = 1; number <= 13; number++)
					deck.Add(new CardInfo { number = number, suit = suit });
			// Seeding with the level number gives the same order every time that level is dealt.
			// The loop swaps each position i, from the end down, with a random j from 0 to i.
			System.Random random = new System.Random(loadedLevel);
			for (int i = deck.Count - 1; i > 0; i--) {
				int j = random.Next(i + 1);
				(deck[i], deck[j]) = (deck[j], deck[i]);
			}
			foreach (CardInfo info in deck) {
				// Every card starts at the big pile's position and is parented to the layout
				// object.
				GameObject go = Instantiate(cardPrefab, layoutParent.transform);
				go.name = info.ToString();
				go.transform.position = bigPile.transform.position;
				Card card = go.GetComponent<Card>();
				card.SetValues(info, false, accelerationCurve);
				cardObjects[info] = card;
			}
			// Column i gets i+1 cards. With seven columns that uses 1+2+...+7 = 28 cards, so next
			// ends at 28 and the rest go to the big pile.
			int next = 0;
			for (int i = 0; i < gamePiles.Length; i++) {
				gamePiles[i].Setup(deck.GetRange(next, i + 1));
				next += i + 1;
			}
			foreach (TargetPile pile in targetPiles)
				pile.Setup();
			bigPile.Setup(deck.GetRange(next, deck.Count - next));
			// Per-deal state starts over, including three fresh undos.
			score = 0;
			bigPileResets = 0;
			numMoves = 0;
			lastMove = null;
			numUndosRemaining = undosPerDeal;
			UpdateUndoButton();
			isEnding = false;
			winParticle.SetActive(false);
		}

		private void AddScore(int points) {
			score += points;
		}

		public void PlaySound(AudioClip clip) {
			// A random pitch is drawn from pitches, or 1 when the array is empty.
			CalveNor.SyviRex.MonoBehaviourExtensions.PlayAudio(this, clip, pitches.Length > 0 ? pitches[Random.Range(0, pitches.Length)] : 1f);
		}

		public void OnBigPileDealt(Card card) {
			// Source and destination are both the big pile; undo turns this into bigPile.UndoDeal.
			lastMove = new Move { moveType = Move.MoveType.DealCards, movedCards = new System.Collections.Generic.List<Card> { card }, sourcePile = bigPile, destinationPile = bigPile };
			numMoves++;
			PlaySound(flipCardSound);
		}

		// Each reset of the big pile costs its own score, the last one for every further reset.
		public void OnBigPileReset() {
			// The index is read before the count goes up. Undo lowers the count first and then
			// subtracts the same entry. For example, after two resets the count is 2; undo drops
			// it to 1 and removes resetBigPile[1].
			AddScore(resetBigPile[Mathf.Min(bigPileResets, resetBigPile.Length - 1)]);
			bigPileResets++;
			// Copies the big pile's card list as it stands now.
			lastMove = new Move { moveType = Move.MoveType.MoveDeckBack, movedCards = new System.Collections.Generic.List<Card>(bigPile.cards), sourcePile = bigPile, destinationPile = bigPile };
			numMoves++;
			PlaySound(returnToBigPileSound);
		}

		private bool CanMoveTo(System.Collections.Generic.List<Card> movedCards, Pile pile) {
			// Only the first moved card is tested. A run of more than one card may only go onto a
			// column.
			return pile.CanPlaceHere(movedCards[0].info) && (movedCards.Count == 1 || pile.IsGamePile());
		}

		// The first pile (foundations, then columns) whose end is within reach of the position and that the test allows.
		private Pile PileNear(Vector3 position, Pile source, System.Func<Pile, bool> allowed) {
			// Foundations come first, so they win when both kinds of pile are within reach.
			System.Collections.Generic.List<Pile> piles = new System.Collections.Generic.List<Pile>(targetPiles);
			piles.AddRange(gamePiles);
			foreach (Pile pile in piles) {
				if (pile == source || !allowed(pile))
					continue;
				// An empty pile is measured from its own position, a filled one from its top card.
				Vector3 end = pile.cards.Count > 0 ? pile.cards[pile.cards.Count - 1].transform.position : pile.transform.position;
				// Both limits are strict half-widths around that end point.
				if (Mathf.Abs(position.x - end.x) < horizontalDistance && Mathf.Abs(position.y - end.y) < verticalOffset)
					return pile;
			}
			return null;
		}

		public Pile GetPileToHighlight(System.Collections.Generic.List<Card> movedCards, Pile source) {
			return PileNear(movedCards[0].transform.position, source, pile => CanMoveTo(movedCards, pile));
		}

		// Where a tapped card goes: a foundation if it can, else a column.
		public Pile GetBestPile(System.Collections.Generic.List<Card> movedCards, Pile source) {
			foreach (TargetPile pile in targetPiles)
				if (pile != source && CanMoveTo(movedCards, pile))
					return pile;
			foreach (GamePile pile in gamePiles)
				if (pile != source && CanMoveTo(movedCards, pile))
					return pile;
			return null;
		}

		// Says why the cards go back: an empty foundation takes an ace, an empty column a king.
		public void OnMoveRefused(System.Collections.Generic.List<Card> movedCards, Pile source) {
			// Empty piles near the drop point are checked first. Passing null as the source lets
			// the last test match only the card's own pile, so that message shows only when the
			// card lands back near where it came from.
			Pile empty = PileNear(movedCards[0].transform.position, source, pile => pile.cards.Count == 0);
			if (empty != null && empty.IsTargetPile())
				onlyAcesToast.JustShowToast();
			else if (empty != null && empty.IsGamePile())
				onlyKingsToast.JustShowToast();
			else if (PileNear(movedCards[0].transform.position, null, pile => pile == source) != null)
				cantMoveCard.JustShowToast();
		}

		// A card reaching a foundation scores, and one reaching a column from the big pile.
		private int MovePoints(Pile source, Pile destination) {
			// Moves between foundations score nothing, and so does a move from a foundation to a
			// column. A move from the big pile to a column scores reachGamePile.
			if (destination.IsTargetPile() && !source.IsTargetPile())
				return reachTargetPile;
			return destination.IsGamePile() && source.IsBigPile() ? reachGamePile : 0;
		}

		public void MoveCards(System.Collections.Generic.List<Card> movedCards, Pile source, Pile destination) {
			destination.Insert(movedCards);
			AddScore(MovePoints(source, destination));
			System.Collections.Generic.List<Card> revealed = new System.Collections.Generic.List<Card>();
			// Only a column can reveal a card, and at most one per move.
			Card card = source.IsGamePile() ? ((GamePile)source).TryRevealPileEnd() : null;
			if (card != null) {
				revealed.Add(card);
				AddScore(revealCard);
			}
			// The moved list is stored as given; undo uses its count to cut the cards off the
			// destination.
			lastMove = new Move { moveType = Move.MoveType.NormalMove, movedCards = movedCards, sourcePile = source, destinationPile = destination, revealedCards = revealed };
			numMoves++;
			// Foundation moves play no sound here.
			if (!destination.IsTargetPile())
				PlaySound(moveCardSound);
			CheckWin();
		}

		private void UpdateUndoButton() {
			if (undoButton != null)
				undoButton.SetNumber(numUndosRemaining, false);
		}

		// Takes the last move back with its score, while undos remain.
		public void OnUndoButtonClick() {
			// Refused while nothing is recorded, while an undo is running, after a win, or once
			// the three undos are spent.
			if (lastMove == null || isUndoing || isEnding || numUndosRemaining <= 0)
				return;
			isUndoing = true;
			numUndosRemaining--;
			UpdateUndoButton();
			PlaySound(undoSound);
			Move move = lastMove;
			lastMove = null;
			numMoves--;
			if (move.moveType == Move.MoveType.DealCards) {
				StartCoroutine(bigPile.UndoDeal());
			} else if (move.moveType == Move.MoveType.MoveDeckBack) {
				bigPileResets--;
				AddScore(-resetBigPile[Mathf.Min(bigPileResets, resetBigPile.Length - 1)]);
				// Every card on the big pile is hidden again and the window is set to the full
				// count before the pile runs DoPostUndoReturn.
				bigPile.window.y = bigPile.cards.Count;
				foreach (Card card in bigPile.cards)
					card.Reveal(false);
				bigPile.DoPostUndoReturn();
			} else {
				Pile destination = move.destinationPile;
				// The moved cards are still the last ones on the destination, because lastMove is
				// always the latest move.
				destination.cards.RemoveRange(destination.cards.Count - move.movedCards.Count, move.movedCards.Count);
				foreach (Card card in move.revealedCards)
					card.Hide(true);
				// Subtracts exactly what MovePoints and the reveal added. For example, column to
				// foundation with a reveal removes reachTargetPile plus revealCard.
				AddScore(-MovePoints(move.sourcePile, destination) - move.revealedCards.Count * revealCard);
				if (move.sourcePile.IsBigPile()) {
					bigPile.ReturnForUndo(move.movedCards);
				} else {
					move.sourcePile.Return(move.movedCards);
					isUndoing = false;
				}
			}
		}

		// Won when every foundation holds its thirteen cards.
		private void CheckWin() {
			// Any foundation with fewer than 13 cards means the game goes on.
			foreach (TargetPile pile in targetPiles)
				if (pile.cards.Count < 13)
					return;
			isEnding = true;
			levelsSinceSuccess = 0;
			model.SetPref(levelsSinceSuccessKey, levelsSinceSuccess);
			winParticle.SetActive(true);
			PlaySound(winGameSound);
			// Victory runs after the win animation delay; isEnding blocks undo until then.
			StartCoroutine(AfterSeconds(winAnimationDelay, Victory));
		}
	}
} //end of namespace CalveNor.TwoPlayers.Solitaire
