/*
 * Calls reach the logger through nested instances, as
 * ogni_Tipo_Partita.ogni_Ambiente.Finita_Partita(score); each method only writes a Debug.Log line
 * and keeps no state.
 */
using UnityEngine;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Analytics of the N-players games: events are logged, nothing is sent.
    /// </summary>
    internal static class FB_Analytics
    {
        /// <summary>
        /// These and the nested instances are built by field initializers when the class is first
        /// used, so the chained calls need no setup.
        /// </summary>
        internal static ImpostazioniUtente impostazioniUtente = new ImpostazioniUtente();
        internal static OgniTipoPartita ogni_Tipo_Partita = new OgniTipoPartita();

        internal class ImpostazioniUtente
        {
            internal void Imposta_Campo_Analytics_Impostazioni_Utente(string valore)
            {
                Debug.Log("[FB_Analytics] user setting " + valore);
            }
        }

        internal class OgniTipoPartita
        {
            internal Ambiente ogni_Ambiente = new Ambiente();
            internal InizioFinita ogni_Inizio_Finita = new InizioFinita();
        }

        internal class Ambiente
        {
            internal void Finita_Partita(int punteggio)
            {
                Debug.Log("[FB_Analytics] game finished, score " + punteggio);
            }

            internal void Finita_Partita_Proporzionale()
            {
                Debug.Log("[FB_Analytics] game finished (proportional)");
            }
        }

        internal class InizioFinita
        {
            internal void Finita_Partita(Player winner)
            {
                // winner is formatted with the enum's ToString, so the log reads, for example,
                // "winner Red".
                Debug.Log("[FB_Analytics] game finished, winner " + winner);
            }
        }
    }
}
