/*
 * Power button whose action reshuffles the level's tiles; a play is spent only when LevelExecution
 * reports success.
 */
using UnityEngine;
using TMPro;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Shared.View;
using CalveNor.TwoPlayers.TapMatch.Shared.Model;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View.Powers
{
    internal class ReshufflePowerView : PowerView
    {
        internal override bool PerformAction()
        {
            return LevelExecution.Instance.ReshuffleTiles();
        }
    }
}
