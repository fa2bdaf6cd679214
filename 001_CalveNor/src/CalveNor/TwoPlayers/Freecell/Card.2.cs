using DG.Tweening;
using CalveNor.Freecell;
using CalveNor.TwoPlayers.Solitaire;
using UnityEngine;

namespace CalveNor.TwoPlayers.Freecell
{
    /// <summary>
    /// Adds no members, so a Card behaves exactly as its CardBase.
    /// </summary>
    public class Card : CardBase
    {
    }
}
