/*
 * Represents the cards and piles of a solitaire game and moves cards between piles. A CardInfo
 * names a card by number and suit and is the key used to find its Card object in
 * SolitaireController.instance.cardObjects. Each pile keeps an ordered Card list, with the last
 * entry as the top. Grab takes cards off a pile and returns them (or null), while Insert and
 * Return add cards back and start coroutines that move them into place. Awake must create a pile's
 * list and lock before Setup fills the pile from a list of CardInfo. BigPile deals its cards one
 * at a time into a visible window, and Move records one move as a type, its cards, a source pile
 * and a destination pile.
 */
using Il2CppDummyDll;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using FieldOffsetAttribute = Il2CppDummyDll.FieldOffsetAttribute;
namespace CalveNor.TwoPlayers.Solitaire
{
	/// <summary>
	/// Two CardInfo objects are equal when their number and suit match, and GetHashCode agrees with
	/// that, so equal cards find the same entry in cardObjects or runningRoutines.
	/// </summary>
	[Serializable]
	[Token(Token = "0x20005DB")]
	public class CardInfo : IEquatable<CardInfo>
	{
		[FieldOffset(Offset = "0x10")]
		[Token(Token = "0x4001D88")]
		public int number;

		[FieldOffset(Offset = "0x14")]
		[Token(Token = "0x4001D89")]
		public Suit suit;

		/// <summary>
		/// A null argument, or one that is not a CardInfo, becomes null through the cast and so
		/// compares unequal.
		/// </summary>
		[Address(RVA = "0x1E57610", Offset = "0x1E57610", VA = "0x1E57610", Slot = "0")]
		[Token(Token = "0x6002548")]
		public override bool Equals(object other)
		{
			return Equals(other as CardInfo);
		}

		[Address(RVA = "0x1E576B8", Offset = "0x1E576B8", VA = "0x1E576B8", Slot = "4")]
		[Token(Token = "0x6002549")]
		public bool Equals(CardInfo other)
		{
			return other != null && number == other.number && suit == other.suit;
		}

		/// <summary>
		/// For numbers 1 to 13, id gives each number and suit pair its own value, so equal cards
		/// always hash alike.
		/// </summary>
		[Address(RVA = "0x1E576F4", Offset = "0x1E576F4", VA = "0x1E576F4", Slot = "2")]
		[Token(Token = "0x600254A")]
		public override int GetHashCode()
		{
			return id;
		}

		// 0..51, thirteen per suit in the Suit order.
		public int id => (int)suit * 13 + number - 1;

		public bool IsRed => suit == Suit.HEARTS || suit == Suit.DIAMONDS;

		public CardValue cardValue => (CardValue)number;

		// 1..52, the suits in order, each from the ace up.
		public ushort lexicographicIndex52() => (ushort)(id + 1);

		/// <summary>
		/// This is the inverse of lexicographicIndex52, returning a new object equal to the card
		/// that produced the index.
		/// </summary>
		public static CardInfo lexicographicReverse52(ushort index) => index52(index);

		/// <summary>
		/// Index 38 gives number (37 % 13) + 1 = 12 and suit (Suit)(37 / 13) = (Suit)2. Its id is
		/// then 2 * 13 + 12 - 1 = 37, and its lexicographic index is 38 again. Indexes outside 1 to
		/// 52 are not checked.
		/// </summary>
		public static CardInfo index52(int index) => new CardInfo { number = (index - 1) % 13 + 1, suit = (Suit)((index - 1) / 13) };

		public string GetFileName() => ToString();

		[Address(RVA = "0x1E57700", Offset = "0x1E57700", VA = "0x1E57700")]
		[Token(Token = "0x600254B")]
		public bool OppositeSuit(CardInfo other)
		{
			return CardBase.OppositeSuit(suit, other.suit);
		}

		/// <summary>
		/// The card fits only when its number is exactly one below the other card's and
		/// CardBase.OppositeSuit accepts the pair of suits, for example a 7 onto an 8. The other
		/// card must not be null.
		/// </summary>
		[Address(RVA = "0x1E57738", Offset = "0x1E57738", VA = "0x1E57738")]
		[Token(Token = "0x600254C")]
		public bool CanFollow(CardInfo other)
		{
			return number == other.number - 1 && OppositeSuit(other);
		}

		/// <summary>
		/// The result is the number followed by the first letter of the suit name, so 12 of HEARTS
		/// gives "12H".
		/// </summary>
		[Address(RVA = "0x1E5778C", Offset = "0x1E5778C", VA = "0x1E5778C", Slot = "3")]
		[Token(Token = "0x600254D")]
		public override string ToString()
		{
			return number + "" + suit.ToString()[0];
		}
	}

	/// <summary>
	/// This is the shared base for piles, holding the card list, the lock set and the border
	/// highlight for any CardBase type.
	/// </summary>
	[Token(Token = "0x20005DD")]
	public class PileBase<CardType> : MonoBehaviour where CardType : CardBase
	{
		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D8C")]
		public SpriteRenderer background;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D8D")]
		public Color defaultColor;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D8E")]
		public Color highlightColor;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D8F")]
		public SpriteRenderer border;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D90")]
		public SpriteRenderer aura;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D91")]
		public List<CardType> cards;

		/// <summary>
		/// The pile remembers this card so that the next HighlightBorder call can turn its border
		/// off, even if the pile's top card has changed since.
		/// </summary>
		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D93")]
		private CardType lastHighlightedCard;

		[FieldOffset(Offset = "0x0")]
		[Token(Token = "0x4001D94")]
		protected SyviRex.LockMulti locke;

		/// <summary>
		/// The locked flag uses lock index 0. Other indexes are set through AddLock and RemoveLock
		/// and share the same LockMulti.
		/// </summary>
		[Token(Token = "0x1700049D")]
		public bool locked
		{
			[Token(Token = "0x600254F")]
			get
			{
				return locke.Locked;
			}
			[Token(Token = "0x6002550")]
			set
			{
				if (value)
					locke.AddLock(0);
				else
					locke.RemoveLock(0);
			}
		}

		[Token(Token = "0x6002551")]
		public void AddLock(int index)
		{
			locke.AddLock(index);
		}

		[Token(Token = "0x6002552")]
		public void RemoveLock(int index)
		{
			locke.RemoveLock(index);
		}

		[Token(Token = "0x6002553")]
		public bool IsIndexLocked(int index)
		{
			return locke.IsIndexLocked(index);
		}

		/// <summary>
		/// Every other member reads cards or locke, so Awake has to run before Setup or any lock
		/// call.
		/// </summary>
		[Token(Token = "0x6002554")]
		protected virtual void Awake()
		{
			locke = new SyviRex.LockMulti();
			cards = new List<CardType>();
		}

		/// <summary>
		/// The base version only empties the list. Each subclass calls it first and then adds its
		/// own cards.
		/// </summary>
		[Token(Token = "0x6002555")]
		public virtual void Setup([Optional] List<CardInfo> initialCards)
		{
			cards.Clear();
		}

		/// <summary>
		/// PileEnd is the info of the last card in the list, which is the top card, or null when
		/// the pile is empty.
		/// </summary>
		[Token(Token = "0x1700049E")]
		public CardInfo PileEnd
		{
			[Token(Token = "0x6002556")]
			get
			{
				return cards.Count > 0 ? cards[cards.Count - 1].info : null;
			}
		}

		/// <summary>
		/// The previously highlighted card is turned off first, so at most one card per pile keeps
		/// a highlighted border. When state is true and the pile has cards, getCard maps PileEnd to
		/// the card to light up. The pile border always follows state, if a border is set.
		/// </summary>
		[Token(Token = "0x6002557")]
		public void HighlightBorder(bool state, Func<CardInfo, CardType> getCard)
		{
			if (lastHighlightedCard != null)
				lastHighlightedCard.HighlightBorder(false);
			lastHighlightedCard = state && cards.Count > 0 ? getCard(PileEnd) : null;
			if (lastHighlightedCard != null)
				lastHighlightedCard.HighlightBorder(true);
			if (border != null)
				border.color = state ? highlightColor : defaultColor;
		}
	}

	/// <summary>
	/// A Move records one player action or deal: its type, the cards moved, the pile they came from
	/// and the pile they went to, plus any cards revealed by it.
	/// </summary>
	[Token(Token = "0x20005DF")]
	public class Move
	{
		[Token(Token = "0x20005E0")]
		public enum MoveType
		{
			[Token(Token = "0x4001DA0")]
			NormalMove = 0,
			[Token(Token = "0x4001DA1")]
			DealCards = 1,
			[Token(Token = "0x4001DA2")]
			MoveDeckBack = 2
		}

		[FieldOffset(Offset = "0x10")]
		[Token(Token = "0x4001D9A")]
		public MoveType moveType;

		[FieldOffset(Offset = "0x18")]
		[Token(Token = "0x4001D9B")]
		public List<Card> movedCards;

		[FieldOffset(Offset = "0x20")]
		[Token(Token = "0x4001D9C")]
		public Pile destinationPile;

		[FieldOffset(Offset = "0x28")]
		[Token(Token = "0x4001D9D")]
		public Pile sourcePile;

		[FieldOffset(Offset = "0x30")]
		[Token(Token = "0x4001D9E")]
		public List<Card> revealedCards;

		/// <summary>
		/// The text reads as the move type, the moved cards joined by commas, then source -&gt;
		/// destination, using each pile's name[count] form.
		/// </summary>
		[Address(RVA = "0x1E57910", Offset = "0x1E57910", VA = "0x1E57910", Slot = "3")]
		[Token(Token = "0x600255F")]
		public override string ToString()
		{
			return moveType + " " + string.Join(",", movedCards) + " " + sourcePile + " -> " + destinationPile;
		}
	}

	/// <summary>
	/// This is the deal pile. Cards below window.y have been dealt face up, and the last
	/// cardPositions.Length of them are shown fanned out at the anchors.
	/// </summary>
	[Token(Token = "0x20005E1")]
	public class BigPile : Pile
	{
		/// <summary>
		/// window.y counts the dealt cards and is the index of the next card to deal. window.x is
		/// the first dealt card that gets its own anchor.
		/// </summary>
		[FieldOffset(Offset = "0x78")]
		[Token(Token = "0x4001DA3")]
		public Vector2Int window;

		[SerializeField]
		[FieldOffset(Offset = "0x80")]
		[Token(Token = "0x4001DA4")]
		private Transform[] cardPositions;

		[SerializeField]
		[FieldOffset(Offset = "0x88")]
		[Token(Token = "0x4001DA5")]
		private GameObject normalSprite;

		[SerializeField]
		[FieldOffset(Offset = "0x90")]
		[Token(Token = "0x4001DA6")]
		private GameObject restartSprite;

		[FieldOffset(Offset = "0x98")]
		[Token(Token = "0x4001DA7")]
		public Dictionary<CardInfo, System.Collections.IEnumerator> runningRoutines;

		/// <summary>
		/// initialCards must not be null here, because the foreach reads it. Each card is looked up
		/// in cardObjects, taken into this pile, and the deal starts with nothing dealt.
		/// </summary>
		[Address(RVA = "0x1E57B4C", Offset = "0x1E57B4C", VA = "0x1E57B4C", Slot = "5")]
		[Token(Token = "0x6002561")]
		public override void Setup([Optional] List<CardInfo> initialCards)
		{
			base.Setup(initialCards);
			runningRoutines = new Dictionary<CardInfo, System.Collections.IEnumerator>();
			foreach (CardInfo info in initialCards)
			{
				Card card = SolitaireController.instance.cardObjects[info];
				cards.Add(card);
				card.SetPile(this);
				card.Hide(false);
			}
			window = Vector2Int.zero;
			SpawnCards();
			UpdateRestartAndNormalSprites();
		}

		[Address(RVA = "0x1E57B54", Offset = "0x1E57B54", VA = "0x1E57B54", Slot = "11")]
		[Token(Token = "0x6002562")]
		public override bool IsBigPile()
		{
			return true;
		}

		/// <summary>
		/// Yielding the nested routine makes this coroutine wait until the cards are back. Only
		/// after that does DoPostUndoReturn lay out the pile and clear isUndoing.
		/// </summary>
		[Address(RVA = "0x1E57B5C", Offset = "0x1E57B5C", VA = "0x1E57B5C")]
		[Token(Token = "0x6002563")]
		public System.Collections.IEnumerator ReturnForUndoRoutine(List<Card> cards)
		{
			yield return ReturnRoutine(cards);
			DoPostUndoReturn();
		}

		[Address(RVA = "0x1E57C14", Offset = "0x1E57C14", VA = "0x1E57C14")]
		[Token(Token = "0x6002564")]
		public void ReturnForUndo(List<Card> cards)
		{
			StartCoroutine(ReturnForUndoRoutine(cards));
		}

		/// <summary>
		/// This ends an undo. isUndoing is cleared only here, after the window and layout have been
		/// rebuilt.
		/// </summary>
		[Address(RVA = "0x1E57C34", Offset = "0x1E57C34", VA = "0x1E57C34")]
		[Token(Token = "0x6002565")]
		public void DoPostUndoReturn()
		{
			window.x = Mathf.Max(0, window.y - cardPositions.Length);
			SpawnCards();
			UpdateRestartAndNormalSprites();
			SolitaireController.instance.isUndoing = false;
		}

		/// <summary>
		/// This runs when the pile's collider is clicked. The click is ignored while the pile is
		/// locked, the game is ending, input is blocked or the pile is empty.
		/// </summary>
		[Address(RVA = "0x1E58568", Offset = "0x1E58568", VA = "0x1E58568")]
		[Token(Token = "0x6002566")]
		private void OnMouseDown()
		{
			SolitaireController controller = SolitaireController.instance;
			if (locked || controller.isEnding || !controller.canTap || controller.inputBlocked || cards.Count == 0)
				return;
			if (window.y < cards.Count)
			{
				// Deal the next card face up onto the window.
				Card card = cards[window.y];
				window.y++;
				card.Reveal(true);
				controller.OnBigPileDealt(card);
			}
			else
			{
				// Every card is dealt: the deck goes back face down.
				window.y = 0;
				foreach (Card card in cards)
					card.Hide(false);
				controller.OnBigPileReset();
			}
			// With 3 anchors and window.y = 5, window.x = 2. Dealt cards 0 and 1 then sit under
			// anchor 0, and cards 2 to 4 take anchors 0 to 2.
			window.x = Mathf.Max(0, window.y - cardPositions.Length);
			SpawnCards();
			UpdateRestartAndNormalSprites();
		}

		/// <summary>
		/// window.y must be above 0 here, otherwise cards[-1] throws. Because this is an iterator,
		/// nothing happens until it is iterated. It also clears isUndoing through DoPostUndoReturn
		/// before the wait.
		/// </summary>
		[Address(RVA = "0x1E58EF8", Offset = "0x1E58EF8", VA = "0x1E58EF8")]
		[Token(Token = "0x6002567")]
		public System.Collections.IEnumerator UndoDeal()
		{
			// The last dealt card goes back face down.
			window.y--;
			cards[window.y].Hide(true);
			DoPostUndoReturn();
			yield return new WaitForSeconds(SolitaireController.instance.bigPileDuration);
		}

		/// <summary>
		/// The restart sprite shows once every card has been dealt, which includes an empty pile (0
		/// &gt;= 0). Otherwise the normal sprite shows.
		/// </summary>
		[Address(RVA = "0x1E58E68", Offset = "0x1E58E68", VA = "0x1E58E68")]
		[Token(Token = "0x6002568")]
		private void UpdateRestartAndNormalSprites()
		{
			bool restart = window.y >= cards.Count;
			normalSprite.SetActive(!restart);
			restartSprite.SetActive(restart);
		}

		/// <summary>
		/// Each card's sorting order is the pile's band times 10 plus its list index, so later
		/// cards draw above earlier ones. When removedCard is true, the cards jump into place with
		/// a duration of 0.
		/// </summary>
		[Address(RVA = "0x1E57C9C", Offset = "0x1E57C9C", VA = "0x1E57C9C")]
		[Token(Token = "0x6002569")]
		private void SpawnCards(bool removedCard = false)
		{
			// Undealt cards lie on the pile, dealt ones under the window, the window's cards at their anchors.
			SolitaireController controller = SolitaireController.instance;
			for (int i = 0; i < cards.Count; i++)
			{
				Vector3 position = i >= window.y ? transform.position : cardPositions[Mathf.Max(0, i - window.x)].position;
				cards[i].SetSortingLayer(this.position * 10);
				cards[i].properties.OffsetSortingLayer(i);
				cards[i].Move(position, removedCard ? 0f : controller.bigPileDuration);
			}
		}

		[Address(RVA = "0x1E59100", Offset = "0x1E59100", VA = "0x1E59100")]
		[Token(Token = "0x600256A")]
		private System.Collections.IEnumerator WaitCoroutines(List<System.Collections.IEnumerator> routines)
		{
			return default(System.Collections.IEnumerator);
		}

		[Address(RVA = "0x1E58E3C", Offset = "0x1E58E3C", VA = "0x1E58E3C")]
		[Token(Token = "0x600256B")]
		private void DestroyCards()
		{
		}

		[Address(RVA = "0x1E591B8", Offset = "0x1E591B8", VA = "0x1E591B8")]
		[Token(Token = "0x600256C")]
		private System.Collections.IEnumerator DestroyCardsRoutine()
		{
			return default(System.Collections.IEnumerator);
		}

		/// <summary>
		/// This must run right after the top window card has been removed from cards, so that
		/// window.y again counts only the dealt cards still in the pile.
		/// </summary>
		[Address(RVA = "0x1E59254", Offset = "0x1E59254", VA = "0x1E59254")]
		[Token(Token = "0x600256D")]
		public void UpdateAfterRemoval()
		{
			window.y--;
			window.x = Mathf.Max(0, window.y - cardPositions.Length);
			SpawnCards(true);
			UpdateRestartAndNormalSprites();
		}

		/// <summary>
		/// Unlike ReturnForUndo, this leaves SolitaireController.instance.isUndoing untouched.
		/// </summary>
		[Address(RVA = "0x1E5926C", Offset = "0x1E5926C", VA = "0x1E5926C", Slot = "8")]
		[Token(Token = "0x600256E")]
		public override void Return(List<Card> cards)
		{
			StartCoroutine(ReturnRoutine(cards));
		}

		/// <summary>
		/// Each card goes in at window.y, and window.y then moves past it, so the returned cards
		/// keep their list order and the last one ends up as the top of the window.
		/// </summary>
		[Address(RVA = "0x1E5928C", Offset = "0x1E5928C", VA = "0x1E5928C")]
		[Token(Token = "0x600256F")]
		private System.Collections.IEnumerator ReturnRoutine(List<Card> cards)
		{
			// Back on top of the window.
			foreach (Card card in cards)
			{
				this.cards.Insert(window.y, card);
				window.y++;
				card.SetPile(this);
			}
			window.x = Mathf.Max(0, window.y - cardPositions.Length);
			SpawnCards();
			UpdateRestartAndNormalSprites();
			yield return new WaitForSeconds(SolitaireController.instance.bigPileReturnDuration);
		}

		/// <summary>
		/// The card must equal the top window card in number and suit. The result is a one-card
		/// list, and the window shrinks at once without animation.
		/// </summary>
		[Address(RVA = "0x1E59344", Offset = "0x1E59344", VA = "0x1E59344", Slot = "7")]
		[Token(Token = "0x6002570")]
		public override List<Card> Grab(CardInfo info)
		{
			// Only the top card of the window can be taken.
			if (window.y == 0 || !cards[window.y - 1].info.Equals(info))
				return null;
			Card card = cards[window.y - 1];
			cards.RemoveAt(window.y - 1);
			UpdateAfterRemoval();
			return new List<Card> { card };
		}

		[Address(RVA = "0x1E594F8", Offset = "0x1E594F8", VA = "0x1E594F8")]
		[Token(Token = "0x6002571")]
		public BigPile()
		{
		}
	}

	/// <summary>
	/// This is a column of cards: face-down cards are at the start of the list and face-up cards
	/// lie on them, with the top card last.
	/// </summary>
	[Token(Token = "0x20005E9")]
	public class GamePile : Pile
	{
		/// <summary>
		/// This holds the face-up spacing from the latest layout, set on each
		/// GetVerticalDistanceForStackSize call.
		/// </summary>
		[FieldOffset(Offset = "0x78")]
		[Token(Token = "0x4001DC4")]
		private float lastAppliedVerticalDistance;

		/// <summary>
		/// initialCards must not be null here. All cards are laid face down, and then only the top
		/// card is turned up.
		/// </summary>
		[Address(RVA = "0x1E5AD98", Offset = "0x1E5AD98", VA = "0x1E5AD98", Slot = "5")]
		[Token(Token = "0x6002593")]
		public override void Setup([Optional] List<CardInfo> initialCards)
		{
			base.Setup(initialCards);
			// Face down but the last.
			foreach (CardInfo info in initialCards)
			{
				Card card = SolitaireController.instance.cardObjects[info];
				cards.Add(card);
				card.SetPile(this);
				card.Hide(false);
			}
			TryRevealPileEnd();
		}

		[Address(RVA = "0x1E5ADA0", Offset = "0x1E5ADA0", VA = "0x1E5ADA0", Slot = "10")]
		[Token(Token = "0x6002594")]
		public override bool IsGamePile()
		{
			return true;
		}

		/// <summary>
		/// FindIndex takes the first matching card. The grabbed range runs from it to the top, in
		/// the same order, and the column is not re-laid out here.
		/// </summary>
		[Address(RVA = "0x1E5ADA8", Offset = "0x1E5ADA8", VA = "0x1E5ADA8", Slot = "7")]
		[Token(Token = "0x6002595")]
		public override List<Card> Grab(CardInfo info)
		{
			// The card and all cards on it, if it is face up.
			int index = cards.FindIndex(card => card.info.Equals(info));
			if (index < 0 || !cards[index].isRevealed)
				return null;
			List<Card> grabbed = cards.GetRange(index, cards.Count - index);
			cards.RemoveRange(index, grabbed.Count);
			return grabbed;
		}

		/// <summary>
		/// The cards are appended at once, and the coroutine then animates the whole column.
		/// </summary>
		[Address(RVA = "0x1E5B038", Offset = "0x1E5B038", VA = "0x1E5B038", Slot = "6")]
		[Token(Token = "0x6002596")]
		public override void Insert(List<Card> cards)
		{
			StartCoroutine(InsertRoutine(cards));
		}

		/// <summary>
		/// Take a pile at y 3, a camera at y 0 with size 5, and cards 1.5 high: room = 3 + 5 - 1.5
		/// = 6.5. With 4 hidden cards at 0.2 and 10 cards in total, that is (6.5 - 0.8) / 5 = 1.14,
		/// so a VerticalDistance of 1.5 shrinks to 1.14. With no gaps between face-up cards,
		/// VerticalDistance is used.
		/// </summary>
		[Address(RVA = "0x1E5B0E8", Offset = "0x1E5B0E8", VA = "0x1E5B0E8")]
		[Token(Token = "0x6002597")]
		public float GetVerticalDistanceForStackSize(int numHiddenCards, int totalCards)
		{
			// Face-up cards close up when the column would run below the bottom of the camera.
			SolitaireController controller = SolitaireController.instance;
			Camera cam = controller.myCamera;
			float room = transform.position.y - (cam.transform.position.y - cam.orthographicSize) - controller.cardPrefabAsCard.properties.boxCollider2D.size.y;
			int faceUpGaps = totalCards - numHiddenCards - 1;
			lastAppliedVerticalDistance = controller.VerticalDistance;
			if (faceUpGaps > 0)
				lastAppliedVerticalDistance = Mathf.Min(lastAppliedVerticalDistance, (room - numHiddenCards * controller.HiddenDistance) / faceUpGaps);
			return lastAppliedVerticalDistance;
		}

		[Address(RVA = "0x1E5B494", Offset = "0x1E5B494", VA = "0x1E5B494")]
		[Token(Token = "0x6002598")]
		private int GetUnrevealedCount()
		{
			return cards.FindAll(card => !card.isRevealed).Count;
		}

		[Address(RVA = "0x1E5B058", Offset = "0x1E5B058", VA = "0x1E5B058")]
		[Token(Token = "0x6002599")]
		private System.Collections.IEnumerator InsertRoutine(List<Card> cards)
		{
			foreach (Card card in cards)
			{
				this.cards.Add(card);
				card.SetPile(this);
			}
			yield return AnimateRoutine();
		}

		/// <summary>
		/// Undoing a move into a column is the same as inserting the cards on top.
		/// </summary>
		[Address(RVA = "0x1E5B5D4", Offset = "0x1E5B5D4", VA = "0x1E5B5D4", Slot = "8")]
		[Token(Token = "0x600259A")]
		public override void Return(List<Card> cards)
		{
			Insert(cards);
		}

		[Address(RVA = "0x1E5B5E0", Offset = "0x1E5B5E0", VA = "0x1E5B5E0", Slot = "9")]
		[Token(Token = "0x600259B")]
		public override bool CanPlaceHere(CardInfo info)
		{
			// A king on an empty column, else one lower in the other colour.
			return cards.Count == 0 ? info.number == 13 : info.CanFollow(PileEnd);
		}

		/// <summary>
		/// This returns the card it turned face up, or null if the column is empty or its top is
		/// already face up. The layout animation restarts in every case.
		/// </summary>
		[Address(RVA = "0x1E5B6AC", Offset = "0x1E5B6AC", VA = "0x1E5B6AC")]
		[Token(Token = "0x600259C")]
		public Card TryRevealPileEnd()
		{
			Card card = cards.Count > 0 ? cards[cards.Count - 1] : null;
			if (card == null || card.isRevealed)
				card = null;
			else
				card.Reveal(true);
			StartCoroutine(AnimateRoutine());
			return card;
		}

		[Address(RVA = "0x1E5B7D8", Offset = "0x1E5B7D8", VA = "0x1E5B7D8", Slot = "13")]
		[Token(Token = "0x600259D")]
		public override void Highlight(bool state)
		{
			HighlightBorder(state, info => SolitaireController.instance.cardObjects[info]);
		}

		/// <summary>
		/// All cards start moving together, and the routine does not wait for them to arrive. The
		/// spacing after each card depends on that card's own face, so a hidden card adds
		/// HiddenDistance before the next card.
		/// </summary>
		[Address(RVA = "0x1E5B9AC", Offset = "0x1E5B9AC", VA = "0x1E5B9AC")]
		[Token(Token = "0x600259E")]
		public System.Collections.IEnumerator AnimateRoutine(float delay = 0)
		{
			if (delay > 0)
				yield return new WaitForSeconds(delay);
			// Each card below the one before: hidden ones close, face-up ones further apart.
			SolitaireController controller = SolitaireController.instance;
			float distance = GetVerticalDistanceForStackSize(GetUnrevealedCount(), cards.Count);
			float y = 0f;
			for (int i = 0; i < cards.Count; i++)
			{
				cards[i].SetSortingLayer(position * 10);
				cards[i].properties.OffsetSortingLayer(i);
				cards[i].Move(transform.position + Vector3.down * y, controller.moveDuration);
				y += cards[i].isRevealed ? distance : controller.HiddenDistance;
			}
		}

		[Address(RVA = "0x1E5BA58", Offset = "0x1E5BA58", VA = "0x1E5BA58")]
		[Token(Token = "0x600259F")]
		public GamePile()
		{
		}
	}

	/// <summary>
	/// This is the common pile type. Left unoverridden, Grab returns null, CanPlaceHere and the
	/// type checks return false, and Insert, Return and Highlight do nothing.
	/// </summary>
	[Token(Token = "0x20005ED")]
	public class Pile : PileBase<Card>
	{
		// The sorting band of the pile's cards (Card.GAMEPILE, Card.BIGPILE, Card.TARGETPILE).
		public int position;

		[Address(RVA = "0x1E5CCF0", Offset = "0x1E5CCF0", VA = "0x1E5CCF0", Slot = "6")]
		[Token(Token = "0x60025AD")]
		public virtual void Insert(List<Card> cards)
		{
		}

		[Address(RVA = "0x1E5CCF4", Offset = "0x1E5CCF4", VA = "0x1E5CCF4", Slot = "7")]
		[Token(Token = "0x60025AE")]
		public virtual List<Card> Grab(CardInfo info)
		{
			return default(List<Card>);
		}

		[Address(RVA = "0x1E5CCFC", Offset = "0x1E5CCFC", VA = "0x1E5CCFC", Slot = "8")]
		[Token(Token = "0x60025AF")]
		public virtual void Return(List<Card> cards)
		{
		}

		[Address(RVA = "0x1E5CD00", Offset = "0x1E5CD00", VA = "0x1E5CD00", Slot = "9")]
		[Token(Token = "0x60025B0")]
		public virtual bool CanPlaceHere(CardInfo info)
		{
			return default(bool);
		}

		[Address(RVA = "0x1E5CD08", Offset = "0x1E5CD08", VA = "0x1E5CD08", Slot = "10")]
		[Token(Token = "0x60025B1")]
		public virtual bool IsGamePile()
		{
			return default(bool);
		}

		[Address(RVA = "0x1E5CD10", Offset = "0x1E5CD10", VA = "0x1E5CD10", Slot = "11")]
		[Token(Token = "0x60025B2")]
		public virtual bool IsBigPile()
		{
			return default(bool);
		}

		[Address(RVA = "0x1E5CD18", Offset = "0x1E5CD18", VA = "0x1E5CD18", Slot = "12")]
		[Token(Token = "0x60025B3")]
		public virtual bool IsTargetPile()
		{
			return default(bool);
		}

		[Address(RVA = "0x1E5CD20", Offset = "0x1E5CD20", VA = "0x1E5CD20", Slot = "13")]
		[Token(Token = "0x60025B4")]
		public virtual void Highlight(bool state)
		{
		}

		/// <summary>
		/// The text is the GameObject name and the card count, for example "Pile[3]".
		/// </summary>
		[Address(RVA = "0x1E5CD24", Offset = "0x1E5CD24", VA = "0x1E5CD24", Slot = "3")]
		[Token(Token = "0x60025B5")]
		public override string ToString()
		{
			return name + "[" + cards.Count + "]";
		}
	}

	/// <summary>
	/// This is a foundation pile for a single suit, with all of its cards stacked at the pile's
	/// position.
	/// </summary>
	[Token(Token = "0x20005EF")]
	public class TargetPile : Pile
	{
		[FieldOffset(Offset = "0x78")]
		[Token(Token = "0x4001DDA")]
		public Suit suit;

		/// <summary>
		/// Only the list is cleared, so a target pile always starts empty, whatever initialCards
		/// holds.
		/// </summary>
		[Address(RVA = "0x1E5CF14", Offset = "0x1E5CF14", VA = "0x1E5CF14", Slot = "5")]
		[Token(Token = "0x60025BA")]
		public override void Setup([Optional] List<CardInfo> initialCards)
		{
			base.Setup(initialCards);
		}

		[Address(RVA = "0x1E5CF90", Offset = "0x1E5CF90", VA = "0x1E5CF90", Slot = "6")]
		[Token(Token = "0x60025BB")]
		public override void Insert(List<Card> cards)
		{
			StartCoroutine(InsertRoutine(cards));
		}

		/// <summary>
		/// Each card's sorting offset is the pile's count after adding it, so newer cards draw on
		/// top. The routine ends after moveDuration.
		/// </summary>
		[Address(RVA = "0x1E5CFB4", Offset = "0x1E5CFB4", VA = "0x1E5CFB4")]
		[Token(Token = "0x60025BC")]
		private System.Collections.IEnumerator InsertRoutine(List<Card> cards, bool playSound = true)
		{
			SolitaireController controller = SolitaireController.instance;
			foreach (Card card in cards)
			{
				this.cards.Add(card);
				card.SetPile(this);
				card.properties.OffsetSortingLayer(this.cards.Count);
				card.Move(transform.position, controller.moveDuration);
			}
			if (playSound)
				controller.PlaySound(controller.moveToTargetSound);
			yield return new WaitForSeconds(controller.moveDuration);
		}

		/// <summary>
		/// With 3 cards on the pile, only the 4 of its suit fits. On an empty pile, only the ace
		/// (number 1) fits.
		/// </summary>
		[Address(RVA = "0x1E5D078", Offset = "0x1E5D078", VA = "0x1E5D078", Slot = "9")]
		[Token(Token = "0x60025BD")]
		public override bool CanPlaceHere(CardInfo info)
		{
			// Its own suit, from the ace up.
			return info.suit == suit && info.number == cards.Count + 1;
		}

		[Address(RVA = "0x1E5D12C", Offset = "0x1E5D12C", VA = "0x1E5D12C", Slot = "13")]
		[Token(Token = "0x60025BE")]
		public override void Highlight(bool state)
		{
			HighlightBorder(state);
		}

		[Address(RVA = "0x1E5D300", Offset = "0x1E5D300", VA = "0x1E5D300", Slot = "12")]
		[Token(Token = "0x60025BF")]
		public override bool IsTargetPile()
		{
			return true;
		}

		/// <summary>
		/// Undo returns use the same insert without the move sound.
		/// </summary>
		[Address(RVA = "0x1E5D308", Offset = "0x1E5D308", VA = "0x1E5D308", Slot = "8")]
		[Token(Token = "0x60025C0")]
		public override void Return(List<Card> cards)
		{
			StartCoroutine(InsertRoutine(cards, false));
		}

		/// <summary>
		/// Only the top card can be grabbed. The result is a one-card list, or null when the pile
		/// is empty or the card differs.
		/// </summary>
		[Address(RVA = "0x1E5D32C", Offset = "0x1E5D32C", VA = "0x1E5D32C", Slot = "7")]
		[Token(Token = "0x60025C1")]
		public override List<Card> Grab(CardInfo info)
		{
			// The top card only.
			if (cards.Count == 0 || !PileEnd.Equals(info))
				return null;
			Card card = cards[cards.Count - 1];
			cards.RemoveAt(cards.Count - 1);
			return new List<Card> { card };
		}

		[Address(RVA = "0x1E5D5EC", Offset = "0x1E5D5EC", VA = "0x1E5D5EC")]
		[Token(Token = "0x60025C2")]
		public void HighlightBorder(bool state)
		{
			HighlightBorder(state, info => SolitaireController.instance.cardObjects[info]);
		}

		[Address(RVA = "0x1E5D6B4", Offset = "0x1E5D6B4", VA = "0x1E5D6B4")]
		[Token(Token = "0x60025C3")]
		public TargetPile()
		{
		}
	}
}
