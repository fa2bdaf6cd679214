/*
 * A MonoBehaviour that exposes its tile array through a get-only property.
 */
using UnityEngine;
using Random = UnityEngine.Random;


namespace CalveNor.Games.Flow;

public class Row : MonoBehaviour {
    private Tile[] _tiles;
    public Tile[] tiles => _tiles;
}
