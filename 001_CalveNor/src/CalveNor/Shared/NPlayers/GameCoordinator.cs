using System;
using System.Collections;
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Hands the end of a won game over to the winner's view once the delay has passed.
    /// </summary>
    internal class GameCoordinator
    {
        internal IEnumerator ReplaceGeneric(GameView winnerView, float delay, Player winner, Action onReplaced)
        {
            yield return new WaitForSeconds(delay);
            onReplaced();
        }
    }
}
