using System;
using System.Collections.Generic;

namespace CalveNor.Shared.NPlayers
{
    /// <summary>
    /// Each player's wins in the N-players games, kept under the level's persistence id.
    /// </summary>
    internal class UserInterface_Abstract
    {
        internal static UserInterface_Abstract singolo = new UserInterface_Abstract();

        internal string identificativoPersistenzaLivello;
        internal Dictionary<Player, int> vittorie = new Dictionary<Player, int>();

        internal void Imposta_Identificativo_Persistenza_Livello(string identificativo)
        {
            identificativoPersistenzaLivello = identificativo;
        }

        /// <summary>
        /// Reloads the wins saved under the persistence id, then calls back if asked.
        /// </summary>
        internal void AggiornaRecordVittorie(Action aggiornate)
        {
            vittorie = SaveFileCustom.singleton.LoadVittorie(identificativoPersistenzaLivello);
            aggiornate?.Invoke();
        }

        internal void AddScore(Player winner)
        {
            vittorie.TryGetValue(winner, out int count);
            vittorie[winner] = count + 1;
        }
    }
}
