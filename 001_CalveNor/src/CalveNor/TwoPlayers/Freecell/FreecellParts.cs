using System.Collections;
using System.Collections.Generic;
using CalveNor.TwoPlayers.Solitaire;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
	/// <summary>
	/// A pile's or card's highlight: it grows a little while on.
	/// </summary>
	public class Interactable : MonoBehaviour
	{
		public void Animate(bool state)
		{
			transform.localScale = state ? new Vector3(1.05f, 1.05f, 1f) : Vector3.one;
		}
	}

	/// <summary>
	/// Where the cards gather before a deal.
	/// </summary>
	public class FreecellLayout : MonoBehaviour
	{
		public static FreecellLayout instance;
		public Transform startingPosition1;

		void Awake()
		{
			instance = this;
		}
	}

	/// <summary>
	/// A card's state: CardMoveState while it travels to its place, else none.
	/// </summary>
	public class CardStateMachine
	{
		public object CurrentState;
	}

	public class CardMoveState
	{
	}

	/// <summary>
	/// The look a pile's flying cards take.
	/// </summary>
	[System.Serializable]
	public class CardReference
	{
		public Sprite cardBackSprite;
	}

	/// <summary>
	/// Waits until no card is moving.
	/// </summary>
	public class WaitForAllMoveCoroutines : CustomYieldInstruction
	{
		public override bool keepWaiting
		{
			get
			{
				foreach (Card card in FreecellController.instance.cardObjects.Values)
					if (card != null && card.IsMoving)
						return true;
				return false;
			}
		}
	}

	/// <summary>
	/// Card flights and the auto-place setting.
	/// </summary>
	public static class Solitaire
	{
		public enum AutoPlace
		{
			Manual,
			Automatic
		}

		// Waits for the cards to reach their places; the back sprite shows on the way when asked.
		public static IEnumerator FlyCards(List<Card> cards, Sprite backSprite, bool showBack)
		{
			foreach (Card card in cards)
				while (card != null && card.IsMoving)
					yield return null;
		}
	}

	/// <summary>
	/// The player's FreeCell settings, kept in MinigameSettings.
	/// </summary>
	public class SolitaireManager
	{
		public static readonly SolitaireManager Setting = new SolitaireManager();

		public Solitaire.AutoPlace GetAutoPlaceAfterMove()
		{
			return CalveNor.OfflineGames.Main.MinigameSettings.Instance.FreecellAutoMove ? Solitaire.AutoPlace.Automatic : Solitaire.AutoPlace.Manual;
		}
	}

	public static class MclThreeCardsManager
	{
		public enum GameStatus
		{
			Start,
			Playing
		}
	}

	/// <summary>
	/// Whether the deal on the table has been touched yet.
	/// </summary>
	public class GameData
	{
		public static readonly GameData I = new GameData();
		public MclThreeCardsManager.GameStatus CurrentStatus { get; private set; }

		public void SetGameStatus(MclThreeCardsManager.GameStatus status)
		{
			CurrentStatus = status;
		}
	}

	/// <summary>
	/// Puts a card that is already on a pile in its place there, as a fresh deal shows it.
	/// </summary>
	public class CardPool
	{
		public static readonly CardPool I = new CardPool();
		Card card;
		Pile pile;
		bool animate;

		public CardPool Create(bool animate)
		{
			return new CardPool { animate = animate };
		}

		public CardPool Set(Card card, Pile pile)
		{
			this.card = card;
			this.pile = pile;
			return this;
		}

		public void PlaceNoMove()
		{
			card.SetPile(pile);
			card.Move(pile.transform.position + card.posDiffToMainPile, animate ? FreecellController.instance.moveDuration : 0f);
		}
	}

	/// <summary>
	/// Sound effects by id: the id picks the pitch of the place-on-foundation sound.
	/// </summary>
	public class JFAudioManager
	{
		public static readonly JFAudioManager I = new JFAudioManager();

		public void PlaySFX(int id)
		{
			FreecellController controller = FreecellController.instance;
			controller.PlaySound(controller.moveToTargetSound, controller.pitches.Length > 0 ? controller.pitches[id % controller.pitches.Length] : 1f);
		}
	}

	public static class AudioIdExtensions
	{
		// The number a sound name ends with ("PlaceTarget7" is 7), else 0.
		public static int GetAudioId(this string name)
		{
			int end = name.Length;
			while (end > 0 && char.IsDigit(name[end - 1]))
				end--;
			return end < name.Length ? int.Parse(name.Substring(end)) : 0;
		}
	}

	/// <summary>
	/// Values the player's profile keeps, as JSON in PlayerPrefs.
	/// </summary>
	public static class HelperScript
	{
		public static bool GetPlayerProp<T>(string key, out T value)
		{
			value = PlayerPrefs.HasKey(key) ? JsonConvert.DeserializeObject<T>(PlayerPrefs.GetString(key)) : default(T);
			return PlayerPrefs.HasKey(key);
		}
	}
}

namespace Pelvero
{
	public static class Utils
	{
		// The bytes are the object as UTF-8 JSON; a BitArray is a list of bools.
		public static T DeserializeBinary<T>(byte[] bytes)
		{
			return JsonConvert.DeserializeObject<T>(System.Text.Encoding.UTF8.GetString(bytes), new BitArrayConverter());
		}

		class BitArrayConverter : JsonConverter<BitArray>
		{
			public override BitArray ReadJson(JsonReader reader, System.Type objectType, BitArray existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				return new BitArray(serializer.Deserialize<bool[]>(reader));
			}

			public override void WriteJson(JsonWriter writer, BitArray value, JsonSerializer serializer)
			{
				bool[] bits = new bool[value.Count];
				value.CopyTo(bits, 0);
				serializer.Serialize(writer, bits);
			}
		}
	}
}
