/*
 * Two-player score panel whose overrides only pass through to the base ShowScore and Setup,
 * changing nothing.
 */
namespace CalveNor.OfflineGames.Game
{
    public class GameScorePvE : GameScoreTwoPlayer
    {
        #region Score screen functions

        public override void ShowScore(bool show)
        {
            base.ShowScore(show);
        }

        public override void Setup(GameInfo gameInfo)
        {
            base.Setup(gameInfo);
        }

        #endregion
    }
}
