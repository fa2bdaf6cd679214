/*
 * Board square component that keeps its grid coordinates, the piece it holds and a player, and
 * reports whether it is empty or holds a red or blue piece. Placing a piece moves the piece onto
 * the square, while clearing only drops the reference.
 */
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.TwoPlayers.Dama
{
    public class Casella : MonoBehaviour
    {
        public Vector2Int coordinates;
        public PezzoDama heldPiece;
        public Player giocatore;

        public bool IsLibera() => heldPiece == null;
        public bool IsOccupata() => heldPiece != null;

        public bool IsRossa() => heldPiece != null && heldPiece.IsPedinaRossa;
        public bool IsBlu() => heldPiece != null && heldPiece.IsPedinaBlu;

        public Vector3 GetPosition() => transform.localPosition;

        public void CancellaPedina()
        {
            heldPiece = null;
        }

        // The piece now stands on this square.
        public void AggiungiPedina(PezzoDama pezzo)
        {
            heldPiece = pezzo;
            pezzo.transform.localPosition = GetPosition();
        }
    }
}
