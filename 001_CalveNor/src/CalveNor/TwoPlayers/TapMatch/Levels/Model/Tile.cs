/*
 * Tile model state. Setting x, y, layer or removed recomputes whether another tile covers this one
 * and raises OnUpdated, so listeners see every position or removal change. removed rejects a set
 * that does not change the value, which makes PutBack valid only on removed tiles. solved reads
 * true for removed tiles as well. ComputeBlockedIconNumbers collects icons on the same row of
 * layer 0. Validate and ComputeIsAccessible throw in this base class and need subclass overrides,
 * which Reset also relies on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.TwoPlayers.TapMatch.Levels.Model
{
	internal partial class Tile
	{
		internal int iconNumber;

		internal Level level;

		internal string name;

		internal int requiredSolveCount;

		private HashSet<int> _blockedIconNumbers = new HashSet<int>();

		internal int initialzeIndex;

		private int _x;

		private int _y;

		private Layer _layer;

		private bool _removed;

		private Tile.OnStateChangedEvent onUpdated;

		private protected bool _isAccessible;

		private bool _isFullyCovered;

		internal bool stacking;

		private bool _solved;

		internal HashSet<int> blockedIconNumbers
		{
			get
			{
				return this._blockedIconNumbers;
			}
			private set
			{
				this._blockedIconNumbers = value;
			}
		}

		internal int x
		{
			get
			{
				return this._x;
			}
			set
			{
				this._x = value;
				this.CheckLayerAndNextLayer();
				this.TriggerUpdated();
			}
		}

		internal int y
		{
			get
			{
				return this._y;
			}
			set
			{
				this._y = value;
				this.CheckLayerAndNextLayer();
				this.TriggerUpdated();
			}
		}

		internal Layer layer
		{
			get
			{
				return this._layer;
			}
			set
			{
				this._layer = value;
				this.CheckLayerAndNextLayer();
				this.TriggerUpdated();
			}
		}

		internal virtual bool removed
		{
			get
			{
				return this._removed;
			}
			set
			{
				if (value == this._removed)
				{
					// Setting removed to its current value is treated as an error, so callers must
					// check first, as Reset does.
					throw new ArgumentException(string.Concat(new object[] { "This should not happened: ", this, " -> ", value, " / ", this._removed }));
				}
				this._removed = value;
				this.level.Tile_Updated(this);
				this.CheckLayerAndNextLayer();
				this.TriggerUpdated();
			}
		}

		internal void PutBack(int layerIndex)
		{
			this.removed = false;
			this.layer = this.level.layers[layerIndex];
		}

		internal bool solved
		{
			get
			{
				return this._removed || this._solved;
			}
			set
			{
				this._solved = value;
				this.TriggerUpdated();
			}
		}

		internal event Tile.OnStateChangedEvent OnUpdated
		{
			add
			{
				this.onUpdated += value;
			}
			remove
			{
				this.onUpdated -= value;
			}
		}

		internal bool isAccessible
		{
			get
			{
				return this._isAccessible;
			}
			private protected set
			{
				if (this._isAccessible == value)
				{
					return;
				}
				this._isAccessible = value;
			}
		}

		internal bool isFullyCovered
		{
			get
			{
				return this._isFullyCovered;
			}
		}

		internal bool hasRemainingLockTiles { get; private set; }

		internal void TriggerUpdated()
		{
			this.onUpdated?.Invoke();
		}

		private void CheckLayerAndNextLayer()
		{
			if (this.layer == null)
			{
				return;
			}
			// The previous value is kept so OnUpdated also fires when the coverage flag itself
			// changes.
			bool isFullyCovered = this._isFullyCovered;
			this._isFullyCovered = false;
			IList<Tile> tileList = this.level.GetTileList(this.layer);
			int j = 0;
			int count = tileList.Count;
			int maxLayerIndex = 1;
			while (j < count)
			{
				Tile tile = tileList[j];
				if (!(tile == this) && !tile.removed)
				{
					int layerIndex = this.level.GetLayerIndex(tile.layer);
					// The scan stops at the first other non-removed tile whose layer index exceeds
					// 1.
					if (layerIndex > maxLayerIndex)
					{
						break;
					}
					int dy = Mathf.Abs(this.y - tile.y);
					int dx = Mathf.Abs(this.x - tile.x);
					// Coverage needs both offsets below Level.TILE_HALF_SIZE. With a half size of
					// h, a tile offset by h on either axis does not count.
					if (dy < Level.TILE_HALF_SIZE && dx < Level.TILE_HALF_SIZE)
					{
						this._isFullyCovered = true;
						break;
					}
				}
				j++;
			}
			if (isFullyCovered != this.isFullyCovered)
			{
				this.TriggerUpdated();
			}
		}

		internal void ComputeBlockedIconNumbers()
		{
			IList<Tile> tileList = this.level.GetTileList(this.level.layers[0]);
			this.blockedIconNumbers.Clear();
			this.hasRemainingLockTiles = false;
			int j = 0;
			int count = tileList.Count;
			int minDistance = 0;
			while (j < count)
			{
				Tile tile = tileList[j];
				if (tile != this && !tile.removed)
				{
					if (tile is Tile_Locked)
					{
						this.hasRemainingLockTiles = true;
					}
					// Because minDistance is 0, every other tile on the same row at a different x
					// adds its icon. A tile at the same x is skipped, so a tile at x 3 blocks
					// icons from x 5 but not from x 3. Any other non-removed Tile_Locked in layer
					// 0 sets hasRemainingLockTiles, whatever its row.
					if (tile.y == this.y)
					{
						int distance = Mathf.Abs(tile.x - this.x);
						if (distance > minDistance)
						{
							this.blockedIconNumbers.Add(tile.iconNumber);
						}
					}
				}
				j++;
			}
		}

		internal virtual void Validate()
		{
			throw new NotSupportedException();
		}

		internal virtual void ComputeIsAccessible()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Returns x to initialzeIndex and clears solved. It only unsets removed when the tile is
		/// removed, which avoids the setter's exception. It ends with ComputeIsAccessible, which
		/// throws unless a subclass overrides it.
		/// </summary>
		internal virtual void Reset()
		{
			this.x = this.initialzeIndex;
			this.solved = false;
			if (this.removed)
			{
				this.removed = false;
			}
			this.ComputeIsAccessible();
		}

		/// <summary>
		/// Returns the tiles at this x and y on layers after this tile's layer in the level's list.
		/// If the layer is not in the list, IndexOf gives -1 and every layer qualifies.
		/// </summary>
		internal List<Tile> GetTilesBelow()
		{
			int num = this.level.layers.IndexOf(this.layer);
			return this.level.GetTiles(this.x, this.y, (Layer layer) => this.level.layers.IndexOf(layer) > num);
		}

		public override string ToString()
		{
			// The icon number is appended in brackets only when the level's debugInfo is on.
			string text = this.name;
			if (this.level.debugInfo)
			{
				text = text + " [" + this.iconNumber + "]";
			}
			return text;
		}

		internal delegate void OnStateChangedEvent();
	}
}
