using System.Collections.Generic;
using UnityEngine;
using CalveNor.TwoPlayers.TapMatch.Levels.Model;
using CalveNor.TwoPlayers.TapMatch.Levels.Controller;
using CalveNor.TwoPlayers.TapMatch.Levels.View.UI.Background;

namespace CalveNor.TwoPlayers.TapMatch.Levels.View
{
    internal class TileSetView : MonoBehaviour
    {
        Dictionary<int, StandardTileView> standardTileViewsByIconNumber;
        // The tile set is found from the GameObject name with "TileSet" removed, so renaming
        // the object changes which tile set is bound. Read each time: the tile sets view asks
        // in its own Awake, which may run before this one's.
        internal TileSet tileSet { get { return TileSet.FindByInitialLevelPosition(transform.name.Replace("TileSet", "")); } }

        internal void Awake()
        {
            standardTileViewsByIconNumber = new Dictionary<int, StandardTileView>(TileSet.AMOUNT_OF_ICON_NUMBERS);
        }

        internal TileView InstantiateTileView(int iconNumber, Transform parent)
        {
            StandardTileView standardTileView;
            // The background tile reuses one scene child and hides its icon instead of creating a
            // new view.
            if (iconNumber == GameBackground.BACKGROUND_TILE_NUMBER)
            {
                standardTileView = transform.Find("BackgroundTileView").GetComponent<StandardTileView>();
                standardTileView.iconNumberRenderer.enabled = false;
                return standardTileView;
            }

            // One StandardTileView is created per icon number and cached; later requests for the
            // same icon return that same instance, not a new one.
            if (standardTileViewsByIconNumber.TryGetValue(iconNumber, out standardTileView) == false)
            {
                standardTileView = Instantiate(transform.Find("StandardTileView").GetComponent<StandardTileView>(), parent);
                // Strips "(Clone)" so name-based lookups see the template's name.
                standardTileView.transform.name = standardTileView.transform.name.Replace("(Clone)", "");
                // Accessing .material gives this clone its own material instance, so the _Icon
                // value does not leak to the template or other icons.
                standardTileView.iconNumberRenderer.material.SetInt("_Icon", iconNumber);
                standardTileViewsByIconNumber.Add(iconNumber, standardTileView);
            }

            return standardTileView;
        }
    }
}
