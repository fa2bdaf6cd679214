using System.Collections.Generic;

namespace CalveNor.Shared.ObvaLix
{
    internal partial class GameManager
    {
        /// <summary>
        /// Whether each popup, by its popupType name, is open.
        /// </summary>
        internal static Dictionary<string, bool> popupAperti = new Dictionary<string, bool>();

        /// <summary>
        /// The impact type whose colour an impact takes: verde shows as gelatinaVerde.
        /// </summary>
        internal static TipoImpatto GetImpattoTarget(TipoImpatto tipoImpatto)
        {
            return tipoImpatto == TipoImpatto.verde ? TipoImpatto.gelatinaVerde : tipoImpatto;
        }
    }
}
