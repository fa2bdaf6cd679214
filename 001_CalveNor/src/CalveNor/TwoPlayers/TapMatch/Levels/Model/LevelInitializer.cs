/*
 * Runs a randomized pass that picks every tile of a level one at a time, and restarts from scratch
 * whenever a pick fails. A place order holding each tile's icon three times decides which icon's
 * tiles are the candidates for each pick. InitializeNextTile builds placements, filters them by
 * stack limits, icon caps, HasStackArea and HasFreeCell, then picks at random among the
 * least-picked icons. Reshuffle counts picks per icon and keeps a running stack of icons, dropping
 * an icon from iconNumbersToUse once the stack holds the adjusted maximum of it. Subclasses supply
 * that maximum through GetAdjustedMaxStackSize.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
    abstract partial class LevelInitializer
    {
        private protected readonly TileSet tileSet;

        Level level;
        List<Tile> tilesToSolve;
        /// <summary>
        /// Indexed by icon number and sized by tileSet.Count: how often each icon has been picked
        /// in the current pass.
        /// </summary>
        int[] iconNumberCounts;

        /// <summary>
        /// Two copies of every tile-set icon. Reshuffle removes an icon entirely once it fills a
        /// stack.
        /// </summary>
        List<int> iconNumbersToUse;
        HashSet<int> singleIconNumbers;

        /// <summary>
        /// GetCandidates appends deferred icons here; ResetState only rewinds the index, so
        /// appended entries survive resets.
        /// </summary>
        List<int> iconNumbersPlaceOrder;
        int iconNumbersPlaceOrderIndex = 0;

        /// <summary>
        /// Icons of the current stack. InitializeNextTile also pushes candidate icons here while it
        /// chooses.
        /// </summary>
        List<int> stackIconNumbers;
        int blockedStackCount;

        int initializeIndex;
        int cappedIconsCount;
        int maxStackSize;
        
        internal void Initialize(Level level)
        {
            this.level = level;
            ResetState();
            AddIconsToPlaceOrder(level.Tiles);
            Reshuffle();
        }

        internal void Reshuffle()
        {
            while (initializeIndex < this.level.Tiles.Count)
            {
                initializeIndex++;
                // From two capped icons on, placements of capped icons are no longer treated as
                // blocked.
                var allowStackOverProvision = cappedIconsCount >= 2;
                var tileToInitialize = InitializeNextTile(this.level.Tiles, allowStackOverProvision);

                // A failed pick restarts the whole pass: ResetState sets initializeIndex to 0 and
                // clears counts and the stack.
                if (tileToInitialize == null)
                {
                    ResetState();
                    continue;
                }

                iconNumberCounts[tileToInitialize.IconNumber] += 1;
                stackIconNumbers.Add(tileToInitialize.IconNumber);
                // Example: with an adjusted maximum of 3 and the stack holding 5,5, another 5
                // reaches 3, so icon 5 leaves iconNumbersToUse and a new empty stack begins.
                if (stackIconNumbers.Count(i => i == tileToInitialize.IconNumber) >= GetAdjustedMaxStackSize(maxStackSize))
                {
                    var key = stackIconNumbers.First(x => x == tileToInitialize.IconNumber);
                    iconNumbersToUse.RemoveAll(x => x == key);
                    blockedStackCount += 1;
                    // The grown cappedIconsCount changes the cap amount IsCappedIconNumber reads
                    // from settings.
                    if (blockedStackCount > cappedIconsCount || allowStackOverProvision)
                    {
                        cappedIconsCount += 1;
                    }
                    stackIconNumbers = new List<int>();
                }
            }
        }

        private void ResetState()
        {
            initializeIndex = 0;
            InitializeIconNumbersPlaceOrder();
            cappedIconsCount = 0;
            iconNumberCounts = new int[tileSet.Count];
            // tilesToSolve is a copy, so removing picked tiles never changes level.Tiles.
            tilesToSolve = new List<Tile>(level.Tiles);
            for (int i = 0; i < tilesToSolve.Count; i++)
            {
                tilesToSolve[i].Initialize();
            }
            stackIconNumbers = new List<int>();
            blockedStackCount = 0;
            InitializeIconNumbersToUse(tileSet);
        }

        private void AddIconsToPlaceOrder(IEnumerable<Tile> tiles)
        {
            foreach (var tile in tiles)
            {
                iconNumbersPlaceOrder.Add(tile.IconNumber);
                iconNumbersPlaceOrder.Add(tile.IconNumber);
                iconNumbersPlaceOrder.Add(tile.IconNumber);
            }
        }

        private void InitializeIconNumbersToUse(TileSet tileSet)
        {
            // The limit never exceeds the number of tile types: MaxStackSize 5 with 3 types gives
            // 3.
            maxStackSize = Math.Min(level.MaxStackSize, tileSet.TileTypesCount);

            iconNumbersToUse = new List<int>();
            iconNumbersToUse.AddRange(tileSet.IconNumbers);
            iconNumbersToUse.AddRange(tileSet.IconNumbers);
        }

        private int RemoveAlreadyInitializedTiles(int iconsCount, List<int> candidates)
        {
            // Each icon of a tile still to solve removes one matching candidate and lowers
            // iconsCount by one.
            foreach (var iconNumber in tilesToSolve.Select(x => x.IconNumber))
            {
                var index = candidates.IndexOf(iconNumber);
                if (index != -1)
                {
                    candidates.RemoveAt(index);
                    iconsCount--;
                }
            }
            return iconsCount;
        }

        private void InitializeIconNumbersPlaceOrder()
        {
            iconNumbersPlaceOrderIndex = 0;
        }

        private Tile InitializeNextTile(List<Tile> tiles, bool allowStackOverProvision)
        {
            var candidates = GetCandidates(tiles);
            // An empty list, from an exhausted order or an icon with no tiles left, fails the
            // pick.
            if (candidates.Count == 0)
            {
                return null;
            }
            foreach (var orderedCandidate in candidates.OrderByDescending(x => x.StackIndex))
            {
                stackIconNumbers.Add(orderedCandidate.IconNumber);
            }
            // Rewinding makes the next GetCandidates call scan the order from its start.
            InitializeIconNumbersPlaceOrder();

            var unsolvedTiles = tiles.Except(tilesToSolve).ToList();
            var tilePlacements = new List<TilePlacement>();

            foreach (var candidate in candidates)
            {
                // One placement per candidate stack index, per iconNumbersToUse entry and per
                // matching tile still to solve, so each listed icon's placements appear twice.
                AddTilePlacements(tilePlacements, unsolvedTiles, candidate.StackIndex);
            }

            if (tilePlacements.Count == 0)
            {
                return null;
            }

            bool IsCappedIconNumber(int i)
            {
                return iconNumberCounts[i] >= Apps.CurrentApp.Settings.levelManager.GetCappedAmount(cappedIconsCount);
            }

            bool IsBlocked(Tile t)
            {
                // Blocked when the stack already holds the adjusted maximum of this icon, or,
                // without over-provision, when the icon is capped.
                return stackIconNumbers.Count(tIconNumber => tIconNumber == t.IconNumber) >=
                    GetAdjustedMaxStackSize(maxStackSize) ||
                    (!allowStackOverProvision && IsCappedIconNumber(t.IconNumber));
            }

            var tilePlacementsWithStackArea =
                tilePlacements.Where(t => !IsBlocked(t.tile) && HasStackArea(t.tile.Cells, stackIconNumbers, tiles) && HasFreeCell(t.tile.Cells, tiles, tileSet.TileTypesCount, GetAdjustedMaxStackSize(maxStackSize))).ToList();
            // Prefer unblocked placements passing HasStackArea and HasFreeCell, else any passing
            // HasFreeCell. If none remain, the pick fails.
            var tilePlacementsToChooseFrom = tilePlacementsWithStackArea.Count > 0
                ? tilePlacementsWithStackArea
                : tilePlacements.Where(t => HasFreeCell(t.tile.Cells, tiles, tileSet.TileTypesCount, GetAdjustedMaxStackSize(maxStackSize))).ToList();
            if (tilePlacementsToChooseFrom.Count == 0)
            {
                return null;
            }

            var tilePlacementsToChooseFromWithoutBlocked = tilePlacementsToChooseFrom.Where(t => !IsBlocked(t.tile)).ToList();
            tilePlacementsToChooseFrom = tilePlacementsToChooseFromWithoutBlocked.Count > 0
                ? tilePlacementsToChooseFromWithoutBlocked
                : tilePlacementsToChooseFrom;

            // Only placements whose icon has the lowest pick count survive, spreading icons
            // evenly. Example: counts of 2 for icon 1 and 0 for icon 4 keep only icon 4.
            var minCappedIconCount = tilePlacementsToChooseFrom.Min(X => iconNumberCounts[X.iconNumber]);

            if (
                minCappedIconCount >= Apps.CurrentApp.Settings.levelManager.GetCappedAmount(cappedIconsCount) &&
                cappedIconsCount < Apps.CurrentApp.Settings.levelManager.GetMaxCappedIcons()
            )
            {
                tilePlacementsToChooseFrom.Sort((a, b) =>
                    iconNumberCounts[a.iconNumber].CompareTo(iconNumberCounts[b.iconNumber])
                );
                minCappedIconCount = iconNumberCounts[tilePlacementsToChooseFrom.First().iconNumber];
            }
            tilePlacementsToChooseFrom = tilePlacementsToChooseFrom.Where(t => iconNumberCounts[t.iconNumber] == minCappedIconCount).ToList();

            var random = Level.Random;
            var choice = tilePlacementsToChooseFrom[random.Next(tilePlacementsToChooseFrom.Count)];

            // The candidates counted in the stack only while choosing; Reshuffle adds the placed tile's icon.
            stackIconNumbers.RemoveRange(stackIconNumbers.Count - candidates.Count, candidates.Count);
            tilesToSolve.Remove(choice.tile);
            return choice.tile;
        }

        private List<Tile> GetCandidates(List<Tile> tiles)
        {
            List<Tile> candidates;
            while (true)
            {
                if (iconNumbersPlaceOrderIndex >= iconNumbersPlaceOrder.Count)
                {
                    return new List<Tile>();
                }
                var iconNumber = iconNumbersPlaceOrder[iconNumbersPlaceOrderIndex];
                iconNumbersPlaceOrderIndex += 1;
                candidates =
                    tilesToSolve
                    .Where(t => t.IconNumber == iconNumber)
                    .ToList();

                // Example: with 3 tile types, 2 of icon 7 on the stack and 2 candidates, 4 > 3, so
                // icon 7 is appended twice and the next icon is tried.
                if (stackIconNumbers.Count(i => i == iconNumber) + candidates.Count > tileSet.TileTypesCount)
                {
                    for (var i = 0; i < candidates.Count; ++i)
                    {
                        iconNumbersPlaceOrder.Add(iconNumber);
                    }
                    candidates = new List<Tile>();
                    continue;
                }
                break;
            }
            return candidates;
        }

        private void AddTilePlacements(List<TilePlacement> tilePlacements, List<Tile> tiles, int stackIndex)
        {
            for (int tileTypeInStack = 0; tileTypeInStack < iconNumbersToUse.Count; tileTypeInStack++)
            {
                var iconNumber = iconNumbersToUse[tileTypeInStack];
                // An entry of -1 yields no placements.
                if (iconNumber == -1)
                {
                    continue;
                }

                var tilesToSolveWithIconNumber = tilesToSolve.Where(t => t.IconNumber == iconNumber).ToList();
                foreach (var tile in tilesToSolveWithIconNumber)
                {
                    var tilePlacement = new TilePlacement
                    {
                        iconNumber = iconNumber,
                        stackIndex = stackIndex,
                        tile = tile,
                        score = GetScore(tile, stackIndex)
                    };
                    tilePlacements.Add(tilePlacement);
                }
            }
        }

        /// <summary>
        /// Subclasses set the per-icon stack limit used by Reshuffle, IsBlocked and HasFreeCell.
        /// </summary>
        private protected abstract int GetAdjustedMaxStackSize(int maxStackSize);

        /// <summary>
        /// Scores range 0 to 3: 2 when any neighbour of the tile's cells has a StackIndex other
        /// than -1 and stackIndex, plus 1 for an icon in singleIconNumbers.
        /// </summary>
        private int GetScore(Tile tile, int stackIndex)
        {
            var score = 0;

            var neighbours = tile.Cells.SelectMany(GetNeighbours);
            if (neighbours.Any(n => n.StackIndex != -1 && n.StackIndex != stackIndex))
            {
                score += 2;
            }

            if (singleIconNumbers.Contains(tile.IconNumber))
            {
                score += 1;
            }
            return score;
        }

        /// <summary>
        /// One option for the next pick: a tile, its icon, the candidate stack index it was built
        /// for, and its score.
        /// </summary>
        class TilePlacement
        {
            internal int iconNumber;
            internal int stackIndex;
            internal int score;
            internal Tile tile;
        }
    }
}
