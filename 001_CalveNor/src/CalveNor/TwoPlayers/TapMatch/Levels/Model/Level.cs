using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.TapMatch.Levels.Model.Jsons;
using Newtonsoft.Json;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model {
    internal class Level : LevelBase {
        internal const int ICON_NUMBERS_COUNT = 20;
        internal const int WIDTH = 9;
        internal const int HEIGHT = 11;
        internal const int OVERSCAN = 3;
        internal const int TILE_SIZE = 2;
        internal const int TILE_HALF_SIZE = TILE_SIZE / 2;
        internal enum State { Initializing, Running }
        /// <summary>
        /// Only meaningful once finished is true; there are just two outcomes.
        /// </summary>
        internal enum FinishReason { Success, StackIsFull }
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check, even with no
        /// subscribers.
        /// </summary>
        internal static event Action<Level> OnFinished = _ => { };
        internal int initialRemainingTilesCount { get; private set; }
        internal LevelStack stack { get; private set; }
        internal List<Tile> accessibleTiles { get; private set; }
        internal List<Tile> remainingTiles { get; private set; }
        internal List<Layer> layers { get; private set; }
        /// <summary>
        /// A set, so a tile shared by several lists is held only once here.
        /// </summary>
        internal HashSet<Tile> allTiles { get; private set; }
        internal int overallHeight { get; private set; }
        internal bool finished { get; private set; }
        internal int continuedCount { get; private set; }
        internal FinishReason finishReason { get; private set; }
        internal string path;
        /// <summary>
        /// Unlike the properties above, these fields can be written by any code in the assembly.
        /// </summary>
        internal State state;
        internal LevelJson levelJson;
        internal int reshufflesCount;
        internal int initialTriplesCount;
        internal LevelInitializer levelInitializer;
        internal bool debugInfo;
        internal static System.Random Random = new System.Random();
        internal const int AMOUNT_OF_STARS = 3;
        /// <summary>
        /// The levels of LevelsV4.json by their chapter and position: level number n is entry n - 1.
        /// </summary>
        static LevelsLevelJson[] levelsLevelJsons;
        internal static int AMOUNT { get { return Level.GetLevelsLevelJsons().Length; } }
        internal Chapter chapter;
        // -1 outside the Complete power's run; isCompleteBlockGameMode while it runs.
        internal int completeBlockSteps = -1;
        internal bool isCompleteBlockGameMode;
        internal Level level { get { return this; } }
        internal HashSet<Tile> tiles { get { return this.allTiles; } }
        internal HashSet<Tile> accessibleTileSet { get { return new HashSet<Tile>(this.accessibleTiles); } }
        /// <summary>
        /// The level being played: the last one loaded.
        /// </summary>
        internal static Level Instance;
        internal Type type;

        internal int MaxStackSize { get { return this.levelJson.initializeStackSize; } }
        internal List<Tile> Tiles { get { return this.allTiles.ToList(); } }
        internal IEnumerable<Tile> TilesMatrix { get { return this.allTiles; } }
        internal int TilesFullCount { get { return this.initialRemainingTilesCount; } }

        /// <summary>
        /// Layer 0 lies on top. In a row '.' is no tile and any other character is the tile's icon
        /// number (0-9, then a-j), at x = column and y = row counted in half tiles.
        /// </summary>
        internal Level(LevelJson levelJson) {
            Level.Instance = this;
            this.levelJson = levelJson;
            this.stack = new LevelStack { level = this };
            this.layers = new List<Layer>();
            this.allTiles = new HashSet<Tile>();
            this.remainingTiles = new List<Tile>();
            this.accessibleTiles = new List<Tile>();
            for (int i = 0; i < levelJson.layers.Length; i++) {
                Layer layer = new Layer(this, i);
                this.layers.Add(layer);
                string[] rows = levelJson.layers[i].rows;
                this.overallHeight = Math.Max(this.overallHeight, rows.Length);
                for (int y = 0; y < rows.Length; y++) {
                    for (int x = 0; x < rows[y].Length; x++) {
                        if (rows[y][x] == '.') {
                            continue;
                        }
                        Tile tile = new Tile_Variety();
                        tile.level = this;
                        tile.iconNumber = "0123456789abcdefghij".IndexOf(rows[y][x]);
                        tile.name = "Tile" + i + "_" + x + "_" + y;
                        tile.initialzeIndex = x;
                        tile.x = x;
                        tile.y = y;
                        layer.allTiles.Add(tile);
                        this.allTiles.Add(tile);
                        this.remainingTiles.Add(tile);
                        tile.layer = layer;
                    }
                }
            }
            foreach (Tile tile in this.allTiles) {
                tile.Reset();
            }
            this.initialRemainingTilesCount = this.remainingTiles.Count;
            this.UpdateAllTilesIsAccessible();
            this.state = State.Running;
        }

        static LevelsLevelJson[] GetLevelsLevelJsons() {
            return levelsLevelJsons = levelsLevelJsons ?? JsonConvert.DeserializeObject<LevelsJson>(Resources.Load<TextAsset>("TapMatch/LevelsV4").text).levels
                .OrderBy(l => l.chapter).ThenBy(l => l.position).ToArray();
        }

        /// <summary>
        /// Reads the level of the given number from its json; after the last level the first comes again.
        /// </summary>
        internal static Level FindByNumber(Type type, int number) {
            LevelsLevelJson levelsLevelJson = Level.GetLevelsLevelJsons()[(number - 1) % Level.AMOUNT];
            Level level = new Level(JsonConvert.DeserializeObject<LevelJson>(Resources.Load<TextAsset>("TapMatch/" + levelsLevelJson.path).text));
            level.type = type;
            level.path = levelsLevelJson.path;
            level.chapter = Chapter.chaptersByNumber[int.Parse(levelsLevelJson.chapter.Replace("CHAPTER_", ""))];
            return level;
        }

        /// <summary>
        /// The tiles of the given layer and of all layers above it, top layer first.
        /// </summary>
        internal IList<Tile> GetTileList(Layer layer) {
            return this.layers.Where(l => l.index <= layer.index).SelectMany(l => l.allTiles).ToList();
        }

        internal int GetLayerIndex(Layer layer) {
            return layer.index;
        }

        /// <summary>
        /// The live tiles of the matching layers that overlap a tile placed at x, y.
        /// </summary>
        internal List<Tile> GetTiles(int x, int y, Func<Layer, bool> layerFilter) {
            return this.layers.Where(layerFilter).SelectMany(l => l.allTiles)
                .Where(t => !t.removed && Math.Abs(t.x - x) < TILE_SIZE && Math.Abs(t.y - y) < TILE_SIZE).ToList();
        }

        internal void Tile_Updated(Tile tile) {
            if (tile.removed) {
                this.remainingTiles.Remove(tile);
            } else if (!this.remainingTiles.Contains(tile)) {
                this.remainingTiles.Add(tile);
            }
            this.UpdateAllTilesIsAccessible();
        }

        // The tiles' views take their places again.
        internal void UpdateTilePositions() {
            foreach (Tile tile in this.allTiles) {
                tile.TriggerUpdated();
            }
        }

        /// <summary>
        /// Accessibility worked out again for the tiles of the given layer, or of every layer (-1).
        /// </summary>
        internal void ResetAccessibleState(int layerIndex = -1) {
            foreach (Tile tile in this.allTiles.Where(t => layerIndex == -1 || t.layer.index == layerIndex)) {
                tile.ComputeIsAccessible();
            }
            this.accessibleTiles = this.remainingTiles.Where(t => t.isAccessible).ToList();
        }

        internal void ComputeBlockedIconNumbers() {
            foreach (Tile tile in this.remainingTiles) {
                tile.ComputeBlockedIconNumbers();
            }
        }

        /// <summary>
        /// A new tile on top of the board like the given level's first one: its icon, at its place.
        /// </summary>
        internal Tile GenerateTile(Level source) {
            Tile model = source.allTiles.First();
            Tile tile = new Tile_Variety { level = this, iconNumber = model.iconNumber, name = "Tile0_" + model.x + "_" + model.y + "_" + this.allTiles.Count, initialzeIndex = model.x };
            this.layers[0].allTiles.Add(tile);
            this.allTiles.Add(tile);
            this.remainingTiles.Add(tile);
            tile.layer = this.layers[0];
            tile.y = model.y;
            tile.Reset();
            this.UpdateAllTilesIsAccessible();
            return tile;
        }

        internal void UpdateAccessibleState() {
            this.UpdateAllTilesIsAccessible();
        }

        internal void UpdateAllTilesIsAccessible() {
            foreach (Tile tile in this.allTiles) {
                tile.ComputeIsAccessible();
            }
            this.accessibleTiles = this.remainingTiles.Where(t => t.isAccessible).ToList();
        }

        /// <summary>
        /// Moves an accessible tile from the board to the stack; three alike there are solved.
        /// Returns false when the tile cannot be taken.
        /// </summary>
        internal bool Stack(Tile tile) {
            if (this.finished || !tile.isAccessible) {
                return false;
            }
            LevelStack.Entry entry = new LevelStack.Entry { stackedTile = tile, stackLayerIndex = tile.layer.index };
            this.stack.entries.Add(entry);
            tile.removed = true;
            this.stack.tiles.Add(tile);
            List<Tile> alike = this.stack.tiles.Where(t => t.iconNumber == tile.iconNumber).ToList();
            if (alike.Count >= 3) {
                foreach (Tile solved in alike) {
                    solved.solved = true;
                    this.stack.tiles.Remove(solved);
                    if (solved != tile) {
                        entry.solvedStates.Add(new LevelStack.Entry.TileState { tile = solved, layerIndex = solved.layer.index });
                        this.stack.entries.RemoveAll(e => e.stackedTile == solved);
                    }
                }
            }
            this.CheckLevelCompleted();
            return true;
        }

        internal void CheckLevelCompleted() {
            if (this.remainingTiles.Count == 0 && this.stack.tiles.Count == 0) {
                this.Finish(FinishReason.Success);
            } else if (this.stack.tiles.Count >= this.MaxStackSize) {
                this.Finish(FinishReason.StackIsFull);
            }
        }

        /// <summary>
        /// The Back power: undoes the last stacked tile; tiles that step solved return to the board.
        /// </summary>
        internal bool Back() {
            if (this.finished || this.stack.entries.Count == 0) {
                return false;
            }
            LevelStack.Entry entry = this.stack.entries[this.stack.entries.Count - 1];
            this.stack.entries.Remove(entry);
            foreach (LevelStack.Entry.TileState solvedState in entry.solvedStates) {
                solvedState.tile.solved = false;
                solvedState.tile.PutBack(solvedState.layerIndex);
            }
            this.stack.tiles.Remove(entry.stackedTile);
            entry.stackedTile.solved = false;
            entry.stackedTile.PutBack(entry.stackLayerIndex);
            return true;
        }

        /// <summary>
        /// The Reshuffle power: the icons of the tiles left on the board change places.
        /// </summary>
        internal void Reshuffle() {
            List<int> iconNumbers = this.remainingTiles.Select(t => t.iconNumber).OrderBy(i => Random.Next()).ToList();
            for (int i = 0; i < iconNumbers.Count; i++) {
                this.remainingTiles[i].iconNumber = iconNumbers[i];
                this.remainingTiles[i].TriggerUpdated();
            }
            this.reshufflesCount++;
        }

        /// <summary>
        /// The Complete power: every tile left, on the board and in the tray, is solved; the level is won.
        /// </summary>
        internal void Complete() {
            foreach (Tile tile in this.remainingTiles.ToList()) {
                tile.removed = true;
                tile.solved = true;
            }
            foreach (Tile tile in this.stack.tiles) {
                tile.solved = true;
            }
            this.stack.tiles.Clear();
            this.stack.entries.Clear();
            this.CheckLevelCompleted();
        }

        void Finish(FinishReason reason) {
            this.finished = true;
            this.finishReason = reason;
            OnFinished(this);
        }
    }
}
