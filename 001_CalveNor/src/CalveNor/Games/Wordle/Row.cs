/*
 * Holds one board row's tiles as set in the Inspector; Tile looks up its index here.
 */
using UnityEngine;

namespace CalveNor.Games.Wordle
{
    public class Row : MonoBehaviour
    {
        [SerializeField] private Tile[] _tiles;

        public Tile[] tiles => _tiles;
    }
}
