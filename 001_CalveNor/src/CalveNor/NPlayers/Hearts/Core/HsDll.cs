/*
 * Declares the Hearts vocabulary: computer configurations and kinds, pass directions, ranks from 0
 * for the two up to 12 for the ace, and suits from hearts at 0 to spades at 3. It also declares
 * IHsAi, through which a computer picks its cards and passes and is flattened for saving.
 */
namespace CalveNor.NPlayers.Hearts
{
	// Namespace: CalveNor.NPlayers.Hearts
	public enum HeartsAbHardConfig
	{
		// Fields
		SortSortSort = 0,
		SortAdvSort = 1,
		SortAdvAdv = 2,
		AdvAdvAdv = 3,
	}
}

namespace CalveNor.NPlayers.Hearts.Core
{
	// Namespace: CalveNor.NPlayers.Hearts.Core
	public enum HsAiKind
	{
		// Fields
		Simple = 0,
		Sort = 1,
		Advanced = 2,
	}

	// Namespace: CalveNor.NPlayers.Hearts.Core
	public enum HsPassRule
	{
		// Fields
		PassLeft = 0,
		PassRight = 1,
		PassAcross = 2,
		/// <summary>
		/// HsGame takes the rule as the round index mod 4, so rounds 3, 7 and 11 have no passing.
		/// </summary>
		NoPassing = 3,
	}

	// Namespace: CalveNor.NPlayers.Hearts.Core
	public enum HsRank : byte
	{
		// Fields
		R2 = 0,
		R3 = 1,
		R4 = 2,
		R5 = 3,
		R6 = 4,
		R7 = 5,
		R8 = 6,
		R9 = 7,
		R10 = 8,
		Jack = 9,
		Queen = 10,
		King = 11,
		Ace = 12,
	}

	// Namespace: CalveNor.NPlayers.Hearts.Core
	public enum HsSuit : byte
	{
		// Fields
		Hearts = 0,
		Diamonds = 1,
		Clubs = 2,
		Spades = 3,
	}

	// Namespace: CalveNor.NPlayers.Hearts.Core
	public interface IHsAi
	{
		// Methods

		HsCardId PickCard(HsGame game, HsPlayerState player);

		HsPassCards PickPassCards(HsPlayerState player, HsPassRule passRule);

		void TrickCompleted(HsGame game, HsPlayerState player);

		FlatAi Deflate();
	}
}
