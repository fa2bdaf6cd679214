using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// The transition from a won game to the victory screen, starting where the winner is shown.
    /// </summary>
    internal class TransitionViewController : MonoBehaviour
    {
        internal void RunGameWonTransition(Vector3 from = default)
        {
            transform.position = from;
            gameObject.SetActive(true);
            GameView.instance.ShowVictoryScreen();
        }
    }
}
