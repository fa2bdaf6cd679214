using CalveNor.Shared.Views;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View.RankingMenu
{
	internal class CompleteLevelMenuView : SingletonBaseView<CompleteLevelMenuView>
	{
		internal static CompleteLevelMenuView Instance
		{
			get
			{
				return instance;
			}
		}

		// The Complete power: every tile left is solved and the level won. Returns whether it ran (and a play is spent).
		internal bool SetAvailableSelectionWidthChangeActive()
		{
			return LevelExecution.Instance.CompleteTiles();
		}
	}
}
