/*
 * Holds a row of tiles, cached on first use in reverse child order, and shows only the first n of
 * them.
 */
using System.Linq;
using UnityEngine;

namespace CalveNor.Games.Hangman
{
	public class Row : MonoBehaviour
	{
        public Tile[] tiles => _tiles ?? (_tiles = GetComponentsInChildren<Tile>().Reverse().ToArray());

		Tile[] _tiles;

		public void SetNumTiles(int n)
		{
			for(int iTile = 0; iTile < tiles.Length; iTile++){
				bool enabled = iTile < n;
				tiles[iTile].gameObject.SetActive(enabled);
			}
		}
	}
}
