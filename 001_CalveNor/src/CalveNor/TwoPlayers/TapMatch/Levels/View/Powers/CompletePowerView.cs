/*
 * Power button whose action is handed to the complete-level menu; that call's result decides, in
 * PowerView.ButtonPressed, whether one play of the power is spent.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers;
using CalveNor.TwoPlayers.TapMatch.Shared.View;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using TMPro;
using CalveNor.TwoPlayers.TapMatch.Effect.View;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Levels.View.RankingMenu;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View.Powers
{
    internal class CompletePowerView : PowerView
    {
        internal override bool PerformAction()
        {
            return CompleteLevelMenuView.Instance.SetAvailableSelectionWidthChangeActive();
        }
    }
}
