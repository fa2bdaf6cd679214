using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using CalveNor.SyviRex;
using Gameboard = CalveNor.SyviRex.Grid2D<int>;
using Gameboard_ = CalveNor.SyviRex.Grid2D<CalveNor.Games.Flow.Tile>;

namespace CalveNor.Games.Flow;

/// <summary>
/// Board of tiles for one level; the rectangle and dot list are set up when a level is loaded, and
/// IsTouching accepts every point.
/// </summary>
public class FlowGrid : FlexGrid<Tile> {
    [SerializeField] private RectTransform rectTransform;

    public List<Tile> AllDots { get; private set; }

    public bool IsTouching(Vector2 point) => true;


    /// <summary>
    /// This level is the arrangement of numbers for the tiles.
    /// </summary>
    public void LoadLevel(FlowLevel level, List<Color> colors, Color defaultBackgroundColor, Canvas canvas) {
    }
}
