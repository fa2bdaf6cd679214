/*
 * Power button that takes back one selected tile: its action refreshes every power view, then
 * removes the first entry of the level's selected tiles.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CalveNor.TwoPlayers.TapMatch.Shared.Model.Powers;
using CalveNor.TwoPlayers.TapMatch.Shared.View;
using CalveNor.TwoPlayers.TapMatch.Shared.View.UI;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using TMPro;
using CalveNor.TwoPlayers.TapMatch.Effect.View;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View.Powers
{
    internal class BackPowerView : PowerView
    {
        private protected override bool GetButtonIsInteractable()
        {
            // With zero plays left the button stays clickable, so a press reaches
            // PowerView.ButtonPressed and opens the power popup instead of acting.
            return this.power.availablePlays == 0 || this.power.used == true || LevelExecution.Instance.selectedTiles.Count > 0;
        }

        internal override bool PerformAction()
        {
            // With nothing selected, false is returned, so no play is spent.
            if (LevelExecution.Instance.selectedTiles.Count == 0)
            {
                return false;
            }

            foreach (var p in PowerView.FindAll())
            {
                p.UpdateState();
            }

            LevelExecution.Instance.RemoveFromSelectedTilesList(LevelExecution.Instance.selectedTiles.First().Value);

            return true;
        }
    }
}
