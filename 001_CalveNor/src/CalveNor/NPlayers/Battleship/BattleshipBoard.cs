/*
 * Builds and manages one player's grid of cells for a Battleship game. It tracks which cells hold
 * a ship or a placement ship, checks whether ships and shots fit, and picks cells at random. It
 * also drives the board's show, hide and reveal animations through DOTween. Init must run first,
 * because every grid loop, the corner lookups and the cell-creation offsets read the cells it
 * creates and the controller it stores. Ship footprints are derived from a centre coordinate and a
 * size, and the placed-ship list is the source FindShipWithCell and the bot checks search.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using CalveNor.Shared.NPlayers;
using CalveNor.Shared.NPlayers.Enums;
using CalveNor.NPlayers.Battleship.Placement;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public partial class BattleshipBoard
	{
		private Player? _owner;

		/// <summary>
		/// Rows of cells, indexed as _cells[y][x], so the outer list is the row.
		/// </summary>
		private List<List<BattleshipCell>> _cells = new List<List<BattleshipCell>>();

		/// <summary>
		/// The same cells as _cells in one flat list, in row order (y outer, x inner); GetCornerMin
		/// and GetCornerMax depend on that order.
		/// </summary>
		private List<BattleshipCell> _allCells = new List<BattleshipCell>();

		private ControllerBattleship _controller;

		private Transform _boardContainer;

		/// <summary>
		/// Ships that claim cells through PlaceShip or AddShip; FindShipWithCell, GetRandomShipCell
		/// and the bot checks only see ships in this list.
		/// </summary>
		private List<BattleshipShip> _placedShips = new List<BattleshipShip>();

		/// <summary>
		/// Placement-phase ships registered by AddEmptyShip, kept free of duplicates by a Contains
		/// check.
		/// </summary>
		private List<BattleshipPlacementShip> _emptyPlacedShips = new List<BattleshipPlacementShip>();

		public bool _interactable;

		public Player? Owner
		{
			get
			{
				return this._owner;
			}
		}

		public List<List<BattleshipCell>> Cells
		{
			get
			{
				return this._cells;
			}
		}

		public List<BattleshipCell> AllCells
		{
			get
			{
				return this._allCells;
			}
		}

		public List<BattleshipShip> PlacedShips
		{
			get
			{
				return this._placedShips;
			}
		}

		public List<BattleshipPlacementShip> EmptyPlacedShips
		{
			get
			{
				return this._emptyPlacedShips;
			}
		}

		public Vector2 BoardSize
		{
			get
			{
				return this._controller.BoardSize;
			}
		}

		public bool Interactable
		{
			get
			{
				return this._interactable;
			}
			set
			{
				this._interactable = value;
			}
		}

		/// <summary>
		/// Fills the grid row by row and leaves every cell empty. It appends to the lists without
		/// clearing them, so it expects to run once per board.
		/// </summary>
		public void Init(ControllerBattleship controller, Player? owner)
		{
			this._controller = controller;
			this._boardContainer = this._controller.BoardContainer;
			this._owner = owner;
			this._interactable = true;
			for (int y = 0; y < this._controller.BoardSize.y; y++)
			{
				this._cells.Add(new List<BattleshipCell>());
				for (int x = 0; x < this._controller.BoardSize.x; x++)
				{
					// The world offset centres the grid on the container: with BoardSize 10x10,
					// cell (0,0) sits at (-5,-5) * CellSize and cell (9,9) at (4,4) * CellSize.
					BattleshipCell cell = this._controller.CreateCell((new Vector2(x, y) - this._controller.BoardSize / 2f) * this._controller.CellSize, new Vector2(x, y), this);
					cell.IsEmpty = true;
					cell.Board = this;
					this._cells[y].Add(cell);
					this._allCells.Add(cell);
				}
			}
		}

		public void SetActive(bool active)
		{
			// The board background is looked up by the child name "Board" on each call here and in
			// the other display methods.
			this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().enabled = active;
			foreach (BattleshipCell cell in this._allCells)
			{
				cell.SetActive(active);
			}
		}

		/// <summary>
		/// Fades the board background from alpha 1 to 0 over 0.3 s. Ships start their own 0.3 s
		/// hide, and empty cells vanish at once.
		/// </summary>
		public void Hide()
		{
			DG.Tweening.Tween boardFade = DOTween.To((float alpha) => this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, alpha), 1f, 0f, 0.3f);
			for (int y = 0; y < this._controller.BoardSize.y; y++)
			{
				for (int x = 0; x < this._controller.BoardSize.x; x++)
				{
					if (!this._cells[y][x].IsEmpty)
					{
						this._cells[y][x].ShipRef.HideRenderer(0.3f);
					}
					else
					{
						this._cells[y][x].Render.enabled = false;
					}
				}
			}
			// After the fade the background is disabled outright. Ship renderers are turned off
			// only when their ship reports IsHidden, and empty cells are switched off again.
			boardFade.OnComplete(delegate()
			{
				this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().enabled = false;
				foreach (BattleshipCell cell in this._allCells)
				{
					if (!cell.IsEmpty && cell.ShipRef.IsHidden)
					{
						cell.ShipRef.Render.enabled = false;
					}
					if (cell.IsEmpty)
					{
						cell.Render.enabled = false;
					}
				}
			});
		}

		/// <summary>
		/// Re-enables the background at alpha 0, the renderers of ships that have been hit, and all
		/// empty cells. Renderers of ships not yet hit stay off.
		/// </summary>
		public void Show()
		{
			this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().enabled = true;
			this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			foreach (BattleshipCell cell in this._allCells)
			{
				if (!cell.IsEmpty && cell.ShipRef.IsHit)
				{
					cell.ShipRef.Render.enabled = true;
				}
				if (cell.IsEmpty)
				{
					cell.Render.enabled = true;
				}
			}
		}

		/// <summary>
		/// Tints the cells whose Position falls in the half-open box [position, position + size)
		/// and whitens all others. For example, position (2,3) with size (3,1) tints Positions with
		/// x 2 to 4 and y 3.
		/// </summary>
		public void SetCellsColor(Color color, Vector2 position, Vector2 size)
		{
			for (int y = 0; y < this._controller.BoardSize.y; y++)
			{
				for (int x = 0; x < this._controller.BoardSize.x; x++)
				{
					if (this._cells[y][x].Position.x >= position.x && this._cells[y][x].Position.x < position.x + size.x && this._cells[y][x].Position.y >= position.y && this._cells[y][x].Position.y < position.y + size.y)
					{
						this._cells[y][x].SetRenderColor(color);
					}
					else
					{
						this._cells[y][x].SetRenderColor(Color.white);
					}
				}
			}
		}

		public void ResetCellsColor()
		{
			foreach (BattleshipCell cell in this._allCells)
			{
				cell.SetRenderColor(Color.white);
			}
		}

		/// <summary>
		/// Besides whitening every cell, marks each empty cell available again; occupied cells keep
		/// their availability.
		/// </summary>
		public void ResetAvailableCellsColor()
		{
			foreach (BattleshipCell cell in this._allCells)
			{
				cell.SetRenderColor(Color.white);
				if (cell.IsEmpty)
				{
					cell.SetAvailability(true);
				}
			}
		}

		public bool IsCoordinateInsindeBoard(int x, int y)
		{
			// BoardSize is a float vector, so it is truncated to int before the bounds comparison.
			return x >= 0 && x < (int)this._controller.BoardSize.x && y >= 0 && y < (int)this._controller.BoardSize.y;
		}

		/// <summary>
		/// Returns true only if every cell in the ship's footprint centred on (x, y) is on the
		/// board and empty.
		/// </summary>
		public bool ValidateShip(Vector2 size, int x, int y)
		{
			bool result = true;
			float upperTrim = 1f;
			float minX;
			float maxX;
			float minY;
			float maxY;
			// Every branch below computes the same bounds; only upperTrim differs, and for odd widths
			// it trims the inclusive upper end by one cell.
			if (size.x % 2f == 0f)
			{
				minX = x - size.x / 2f;
				maxX = x + size.x / 2f;
				minY = y - size.y / 2f;
				maxY = y + size.y / 2f;
			}
			else
			{
				upperTrim = 1f;
				if (size.x > 1f && size.y > 1f)
				{
					if (size.x > 3f)
					{
						if (size.x == 5f)
						{
							minX = x - size.x / 2f;
							maxX = x + size.x / 2f;
							minY = y - size.y / 2f;
							maxY = y + size.y / 2f;
						}
						else
						{
							minX = x - size.x / 2f;
							maxX = x + size.x / 2f;
							minY = y - size.y / 2f;
							maxY = y + size.y / 2f;
						}
					}
					else
					{
						minX = x - size.x / 2f;
						maxX = x + size.x / 2f;
						minY = y - size.y / 2f;
						maxY = y + size.y / 2f;
					}
				}
				else
				{
					minX = x - size.x / 2f;
					maxX = x + size.x / 2f;
					minY = y - size.y / 2f;
					maxY = y + size.y / 2f;
				}
			}
			// After flooring, the loop covers floor(c - s/2) up to floor(c + s/2) - 1. For
			// example, size (3,1) at (4,2) covers x 2 to 4 and y 1, while width 4 at x = 4 covers
			// x 2 to 5.
			minX = Mathf.Floor(minX);
			maxX = Mathf.Floor(maxX);
			minY = Mathf.Floor(minY);
			maxY = Mathf.Floor(maxY);
			if (size.x % 2f == 1f && size.y % 2f != 0f)
			{
				upperTrim = 1f;
			}
			for (float cellX = minX; cellX <= maxX - upperTrim; cellX += 1f)
			{
				for (float cellY = minY; cellY <= maxY - upperTrim; cellY += 1f)
				{
					// The bounds test comes before indexing _cells, so footprints that hang off
					// the edge return false instead of throwing.
					if ((int)cellX < 0 || (int)cellX >= (int)this._controller.BoardSize.x || (int)cellY < 0 || (int)cellY >= (int)this._controller.BoardSize.y)
					{
						result = false;
						// The break only leaves the inner loop, but result stays false, so one
						// failing cell decides the answer.
						break;
					}
					if (!this._cells[(int)cellY][(int)cellX].IsEmpty)
					{
						result = false;
						break;
					}
				}
			}
			return result;
		}

		public bool ValidatePosition(int x, int y)
		{
			// A shot position is valid when it lies on the board and that cell has not been hit
			// yet.
			return x >= 0 && x < (int)this._controller.BoardSize.x && y >= 0 && y < (int)this._controller.BoardSize.y && !this._cells[y][x].IsHit;
		}

		/// <summary>
		/// Conditions are tried left, right, up, down, and evaluation stops at the first true one.
		/// Each neighbour check first bounds-tests the neighbour, then asks
		/// ValidateBotHitInDirection about it. If all four fail, straight-line scans from (x, y)
		/// look for a hit ship. Up means y - 1 and down means y + 1.
		/// </summary>
		public bool ValidateBotHitPosition(int x, int y)
		{
			return (x - 1 >= 0 && this.ValidateBotHitInDirection(Vector2.left, x - 1, y)) || (x + 1 < (int)this._controller.BoardSize.x && this.ValidateBotHitInDirection(Vector2.right, x + 1, y)) || (y - 1 >= 0 && this.ValidateBotHitInDirection(Vector2.up, x, y - 1)) || (y + 1 < (int)this._controller.BoardSize.y && this.ValidateBotHitInDirection(Vector2.down, x, y + 1)) || this.HasAShipInDirection(Vector2.down, x, y) || this.HasAShipInDirection(Vector2.left, x, y) || this.HasAShipInDirection(Vector2.right, x, y) || this.HasAShipInDirection(Vector2.up, x, y);
		}

		/// <summary>
		/// Looks up the ship covering cell (x, y) and scans its cell grid, where i indexes width
		/// and j height. At the first hit cell whose direction and orientation case applies, it
		/// returns whether the chosen neighbouring entry is hit. It returns false when there is no
		/// ship or no case matches.
		/// </summary>
		private bool ValidateBotHitInDirection(Vector2 direction, int x, int y)
		{
			BattleshipShip ship = this.FindShipWithCell(this._cells[y][x]);
			if (ship != null)
			{
				BattleshipCell[,] battleShipCells = ship.BattleShipCells;
				int width = battleShipCells.GetLength(0);
				int height = battleShipCells.GetLength(1);
				for (int i = 0; i < width; i++)
				{
					for (int j = 0; j < height; j++)
					{
						if (battleShipCells[i, j] != null && battleShipCells[i, j].IsHit)
						{
							if (direction == Vector2.up)
							{
								if ((ship.Direction == BattleshipShipDirection.VERTICAL && j > 0 && battleShipCells[i, j - 1].IsHit) || (ship.Direction == BattleshipShipDirection.HORIZONTAL && i < width - 1))
								{
									return battleShipCells[i + 1, j].IsHit;
								}
							}
							else if (direction == Vector2.down)
							{
								if ((ship.Direction == BattleshipShipDirection.VERTICAL && j < height - 1) || (ship.Direction == BattleshipShipDirection.HORIZONTAL && i > 0))
								{
									return battleShipCells[i - 1, j].IsHit;
								}
							}
							else if (direction == Vector2.right)
							{
								if ((ship.Direction == BattleshipShipDirection.VERTICAL && j > 0) || (ship.Direction == BattleshipShipDirection.HORIZONTAL && i > 0 && battleShipCells[i - 1, j].IsHit))
								{
									return battleShipCells[i, j + 1].IsHit;
								}
							}
							else if (direction == Vector2.left)
							{
								if ((ship.Direction == BattleshipShipDirection.VERTICAL && j < height - 1) || (ship.Direction == BattleshipShipDirection.HORIZONTAL && i < width - 1))
								{
									return battleShipCells[i, j - 1].IsHit;
								}
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Walks from (x, y), starting cell included, one step at a time until the board edge. It
		/// returns true at the first occupied cell whose ship is hit. Left and right change x,
		/// while up lowers y and down raises y.
		/// </summary>
		public bool HasAShipInDirection(Vector2 direction, int x, int y)
		{
			while (x >= 0 && x < (int)this._controller.BoardSize.x && y >= 0 && y < (int)this._controller.BoardSize.y)
			{
				if (!this._cells[y][x].IsEmpty && this._cells[y][x].ShipRef.IsHit)
				{
					return true;
				}
				if (direction == Vector2.left)
				{
					x--;
				}
				else if (direction == Vector2.right)
				{
					x++;
				}
				else if (direction == Vector2.up)
				{
					y--;
				}
				else if (direction == Vector2.down)
				{
					y++;
				}
			}
			return false;
		}

		/// <summary>
		/// Same walk as HasAShipInDirection, but it starts at the placement ship's coordinate and
		/// stops at any cell whose PlacementShip is a different ship.
		/// </summary>
		public bool HasAnAdjacentShipInDirection(BattleshipPlacementShip ship, Vector2 direction)
		{
			int x = ship.coordinate.X;
			int y = ship.coordinate.Y;
			while (x >= 0 && x < (int)this._controller.BoardSize.x && y >= 0 && y < (int)this._controller.BoardSize.y)
			{
				if (this._cells[y][x].PlacementShip != null && this._cells[y][x].PlacementShip != ship)
				{
					return true;
				}
				if (direction == Vector2.left)
				{
					x--;
				}
				else if (direction == Vector2.right)
				{
					x++;
				}
				else if (direction == Vector2.up)
				{
					y--;
				}
				else if (direction == Vector2.down)
				{
					y++;
				}
			}
			return false;
		}

		public bool ValidatePlacementPosition(Vector2 size, Vector3 position)
		{
			// Compares world positions against the container's position. The upper limit grows by
			// size/2 - 0.5, so with a container at x 0 and BoardSize.x 10, a size-3 ship may sit
			// at x in [0, 11), and a size-1 ship at x in [0, 10).
			return position.x >= this._boardContainer.position.x && position.x < this._boardContainer.position.x + this.BoardSize.x + (size.x / 2f - 0.5f) && position.y >= this._boardContainer.position.y && position.y < this._boardContainer.position.y + this.BoardSize.y + (size.y / 2f - 0.5f);
		}

		/// <summary>
		/// Returns the first cell in row order whose renderer bounds contain the point, or null
		/// when none does. The test uses 3D bounds, so z counts too.
		/// </summary>
		public BattleshipCell GetCellAtWorldPosition(Vector3 position)
		{
			foreach (List<BattleshipCell> row in this._cells)
			{
				foreach (BattleshipCell cell in row)
				{
					if (cell.Render.bounds.Contains(position))
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Claims the on-board cells of a footprint around position. Loop bounds use int casts,
		/// which truncate toward zero. Cells outside the board are skipped, not rejected.
		/// </summary>
		public BattleshipShip PlaceShip(BattleshipShip ship, Vector2 position, int? rotation = null)
		{
			for (int y = (int)(position.y - ship.BoardSize.y / 2f); y <= (int)(position.y + ship.BoardSize.y / 2f); y++)
			{
				for (int x = (int)(position.x - ship.BoardSize.x / 2f); x <= (int)(position.x + ship.BoardSize.x / 2f); x++)
				{
					int firstX = (int)(position.x - ship.BoardSize.x / 2f);
					int lastX = (int)(position.x + ship.BoardSize.x / 2f);
					int firstY = (int)(position.y - ship.BoardSize.y / 2f);
					int lastY = (int)(position.y + ship.BoardSize.y / 2f);
					// For even widths the index offset is shifted: with no rotation or 90 degrees,
					// firstX and firstY both gain 1. With 180 degrees, firstX loses 1 and firstY
					// gains 1. Other angles leave them unshifted. Only firstX and firstY feed the
					// array index below.
					if (ship.BoardSize.x % 2f == 0f)
					{
						if (rotation.HasValue)
						{
							int angle = rotation.Value;
							if (angle != 90)
							{
								if (angle == 180)
								{
									firstX -= 1;
									lastX -= 1;
									firstY += 1;
									lastY += 1;
								}
							}
							else
							{
								firstX += 1;
								lastX += 1;
								firstY += 1;
								lastY += 1;
							}
						}
						else
						{
							firstX += 1;
							lastX += 1;
							firstY += 1;
							lastY += 1;
						}
					}
					if (x >= 0 && x < (int)this._controller.BoardSize.x && y >= 0 && y < (int)this._controller.BoardSize.y)
					{
						// When the footprint reaches column 0, the ship's Position is set from
						// that column's cell, raised by half its height minus half a cell.
						if (x == 0)
						{
							Vector2 cellPosition = this._cells[y][x].Position;
							ship.Position = new Vector2(cellPosition.x, cellPosition.y + ship.BoardSize.y / 2f - 0.5f);
						}
						// Links cell and ship both ways: the ship's grid entry points to the cell,
						// and the cell records the ship and stops being empty.
						ship.BattleShipCells[x - firstX, y - firstY] = this._cells[y][x];
						this._cells[y][x].IsEmpty = false;
						this._cells[y][x].ShipRef = ship;
					}
				}
			}
			// The ship is appended without a Contains check, unlike AddShip.
			this._placedShips.Add(ship);
			this.ResetCellsColor();
			ship.Board = this;
			// Cell is set to the cell under the board's centre, found through GetCenter, not to a
			// cell of the ship.
			ship.Cell = this.GetCellAtWorldPosition(this.GetCenter());
			return ship;
		}

		/// <summary>
		/// Claims a footprint of (int)(p - s/2) through (int)(p + s/2) - 1 on each axis. For
		/// example, width 3 at x = 4 takes columns 2 to 4, and width 2 at x = 4 takes columns 3 and
		/// 4.
		/// </summary>
		public void AddShip(BattleshipShip ship, Vector2 position)
		{
			int firstX = (int)(position.x - ship.BoardSize.x / 2f);
			int lastX = (int)(position.x + ship.BoardSize.x / 2f) - 1;
			int firstY = (int)(position.y - ship.BoardSize.y / 2f);
			int lastY = (int)(position.y + ship.BoardSize.y / 2f) - 1;
			// If the footprint leaves the board, nothing changes: the ship is not listed and no
			// cell is touched.
			if (firstX < 0 || lastX >= (int)this._controller.BoardSize.x || firstY < 0 || lastY >= (int)this._controller.BoardSize.y)
			{
				return;
			}
			if (!this._placedShips.Contains(ship))
			{
				this._placedShips.Add(ship);
			}
			// A fresh cell array replaces any earlier one. It is sized to the floored ship size,
			// matching the footprint width, so i - firstX and j - firstY index it from 0.
			ship.BattleShipCells = new BattleshipCell[(int)Mathf.Floor(ship.BoardSize.x), (int)Mathf.Floor(ship.BoardSize.y)];
			for (int i = firstX; i <= lastX; i++)
			{
				for (int j = firstY; j <= lastY; j++)
				{
					ship.BattleShipCells[i - firstX, j - firstY] = this._cells[j][i];
					this._cells[j][i].IsEmpty = false;
					this._cells[j][i].ShipRef = ship;
					this.ResetCellsColor();
					ship.Board = this;
					ship.Cell = this.GetCellAtWorldPosition(this.GetCenter());
				}
			}
		}

		/// <summary>
		/// Frees the footprint computed from BoardCoordinate with the same formula as AddShip, then
		/// unlists the ship and resets its Cell and BoardCoordinate. Ships not in the list are
		/// ignored.
		/// </summary>
		public void RemoveShip(BattleshipShip ship)
		{
			if (!this._placedShips.Contains(ship))
			{
				return;
			}
			// No bounds check happens here, so BoardCoordinate must describe a footprint that lies
			// on the board.
			for (int i = (int)(ship.BoardCoordinate.x - ship.BoardSize.x / 2f); i <= (int)(ship.BoardCoordinate.x + ship.BoardSize.x / 2f) - 1; i++)
			{
				for (int j = (int)(ship.BoardCoordinate.y - ship.BoardSize.y / 2f); j <= (int)(ship.BoardCoordinate.y + ship.BoardSize.y / 2f) - 1; j++)
				{
					this._cells[j][i].IsEmpty = true;
				}
			}
			this._placedShips.Remove(ship);
			ship.Cell = null;
			ship.BoardCoordinate = new Vector2(0f, 0f);
		}

		/// <summary>
		/// Registers the placement ship once, then links it to its cells and appends those cells to
		/// its tiles list.
		/// </summary>
		public void AddEmptyShip(BattleshipPlacementShip ship)
		{
			if (!this._emptyPlacedShips.Contains(ship))
			{
				this._emptyPlacedShips.Add(ship);
			}
			int firstX = (int)(ship.coordinate.X - ship.boardSize.X / 2f);
			// lastX and lastY use the same expression as firstX and firstY. For example,
			// coordinate X 4 with width 3 gives firstX = lastX = 2, so each loop runs once and a
			// single cell is linked.
			int lastX = (int)(ship.coordinate.X - ship.boardSize.X / 2f);
			int firstY = (int)(ship.coordinate.Y - ship.boardSize.Y / 2f);
			int lastY = (int)(ship.coordinate.Y - ship.boardSize.Y / 2f);
			for (int i = firstX; i <= lastX; i++)
			{
				for (int j = firstY; j <= lastY; j++)
				{
					this._cells[j][i].PlacementShip = ship;
					ship.tiles.Add(this._cells[j][i]);
				}
			}
		}

		/// <summary>
		/// Undoes AddEmptyShip on the same single cell and unlists the ship. Ships never registered
		/// are ignored.
		/// </summary>
		public void RemoveEmptyShip(BattleshipPlacementShip ship)
		{
			if (!this._emptyPlacedShips.Contains(ship))
			{
				return;
			}
			int firstX = (int)(ship.coordinate.X - ship.boardSize.X / 2f);
			int lastX = (int)(ship.coordinate.X - ship.boardSize.X / 2f);
			int firstY = (int)(ship.coordinate.Y - ship.boardSize.Y / 2f);
			int lastY = (int)(ship.coordinate.Y - ship.boardSize.Y / 2f);
			for (int i = firstX; i <= lastX; i++)
			{
				for (int j = firstY; j <= lastY; j++)
				{
					this._cells[j][i].PlacementShip = null;
				}
			}
			this._emptyPlacedShips.Remove(ship);
		}

		/// <summary>
		/// Matches by cell Position, not by reference, and returns the first listed ship that has a
		/// matching non-null entry, or null.
		/// </summary>
		public BattleshipShip FindShipWithCell(BattleshipCell cell)
		{
			foreach (BattleshipShip ship in this._placedShips)
			{
				for (int i = 0; i < ship.BattleShipCells.GetLength(0); i++)
				{
					for (int j = 0; j < ship.BattleShipCells.GetLength(1); j++)
					{
						if (ship.BattleShipCells[i, j] != null && cell.Position == ship.BattleShipCells[i, j].Position)
						{
							return ship;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Picks uniformly among occupied cells whose ship is not hit. The int Random.Range
		/// excludes its upper bound, so chosen runs from 0 to count - 1. The loop then returns the
		/// chosen-th match: with 3 matches and chosen 2, it returns the third.
		/// </summary>
		public BattleshipCell GetRandomCell()
		{
			List<BattleshipCell> cells = new List<BattleshipCell>();
			foreach (List<BattleshipCell> row in this._cells)
			{
				foreach (BattleshipCell rowCell in row)
				{
					cells.Add(rowCell);
				}
			}
			int chosen = UnityEngine.Random.Range(0, BattleshipUtils.CountTrue<BattleshipCell>(cells, (BattleshipCell cell) => !cell.IsEmpty && !cell.ShipRef.IsHit));
			int matched = 0;
			for (int i = 0; i < cells.Count; i++)
			{
				if (!cells[i].IsEmpty && !cells[i].ShipRef.IsHit)
				{
					if (matched == chosen)
					{
						return cells[i];
					}
					matched++;
				}
			}
			// Reached when no cell matches: chosen is then 0, no match is ever counted, and the
			// method returns null.
			return null;
		}

		/// <summary>
		/// Same selection, restricted to cells that are empty and available.
		/// </summary>
		public BattleshipCell GetRandomEmptyCell()
		{
			List<BattleshipCell> cells = new List<BattleshipCell>();
			foreach (List<BattleshipCell> row in this._cells)
			{
				foreach (BattleshipCell rowCell in row)
				{
					cells.Add(rowCell);
				}
			}
			int chosen = UnityEngine.Random.Range(0, BattleshipUtils.CountTrue<BattleshipCell>(cells, (BattleshipCell cell) => cell.IsEmpty && cell.IsAvailable));
			int matched = 0;
			for (int i = 0; i < cells.Count; i++)
			{
				if (cells[i].IsEmpty && cells[i].IsAvailable)
				{
					if (matched == chosen)
					{
						return cells[i];
					}
					matched++;
				}
			}
			return null;
		}

		/// <summary>
		/// Same selection over every cell not yet hit, occupied or not.
		/// </summary>
		public BattleshipCell GetRandomEmptyCellBot()
		{
			List<BattleshipCell> cells = new List<BattleshipCell>();
			foreach (List<BattleshipCell> row in this._cells)
			{
				foreach (BattleshipCell rowCell in row)
				{
					cells.Add(rowCell);
				}
			}
			int chosen = UnityEngine.Random.Range(0, BattleshipUtils.CountTrue<BattleshipCell>(cells, (BattleshipCell cell) => !cell.IsHit));
			int matched = 0;
			for (int i = 0; i < cells.Count; i++)
			{
				if (!cells[i].IsHit)
				{
					if (matched == chosen)
					{
						return cells[i];
					}
					matched++;
				}
			}
			return null;
		}

		/// <summary>
		/// Deterministic: returns the first un-hit cell of the first listed ship, walking its array
		/// with the last index varying fastest, or null when all are hit.
		/// </summary>
		public BattleshipCell GetRandomShipCell()
		{
			foreach (BattleshipShip ship in this._placedShips)
			{
				foreach (BattleshipCell cell in ship.BattleShipCells)
				{
					if (cell != null && !cell.IsHit)
					{
						return cell;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// With Init's row order, this is cell (0,0) and GetCornerMax's cell is the last one of the
		/// last row, so both need an initialised board.
		/// </summary>
		public Vector3 GetCornerMin()
		{
			BattleshipCell cell = this._allCells[0];
			return cell.Render.bounds.min;
		}

		public Vector3 GetCornerMax()
		{
			BattleshipCell cell = this._allCells[this._allCells.Count - 1];
			return cell.Render.bounds.max;
		}

		/// <summary>
		/// Midpoint of the two corner cells' outer bound corners, which is the grid's centre in
		/// world space.
		/// </summary>
		public Vector3 GetCenter()
		{
			Vector3 cornerMin = this.GetCornerMin();
			Vector3 cornerMax = this.GetCornerMax();
			return (cornerMin + cornerMax) / 2f;
		}

		/// <summary>
		/// Instantly shows every cell and its ship at the given opacity and enables the background
		/// with alpha 0. It reads ShipRef on every cell, empty ones included.
		/// </summary>
		public void RevealAllShips(float opacity = 1f)
		{
			this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().enabled = true;
			foreach (BattleshipCell cell in this._allCells)
			{
				cell.ShipRef.BattleShipRender.color = new Color(1f, 1f, 1f, opacity);
				cell.ShipRef.Render.enabled = true;
				cell.Render.enabled = true;
			}
		}

		/// <summary>
		/// Fades the background alpha from 0 to 1 over 1 s while the mask fades in over 0.5 s. The
		/// mask value runs 1 to 0, so 1 - value raises its alpha from 0 to 1.
		/// </summary>
		public void RevealAllShipsAnimated(float opacity = 1f)
		{
			DG.Tweening.Tween boardFade = DOTween.To(delegate(float value)
			{
				Color color = this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().color;
				color.a = value;
				this._boardContainer.Find("Board").GetComponent<SpriteRenderer>().color = color;
			}, 0f, 1f, 1f);
			DOTween.To(delegate(float value)
			{
				Color color = this._boardMask.GetComponent<SpriteRenderer>().color;
				color.a = 1f - value;
				this._boardMask.GetComponent<SpriteRenderer>().color = color;
			}, 1f, 0f, 0.5f);
			Sequence sequence = DOTween.Sequence();
			foreach (BattleshipCell cell in this._allCells)
			{
				// Only ships not already hit are faded in. They start transparent so the delayed
				// fade is what makes them appear.
				if (!cell.IsEmpty && !cell.ShipRef.IsHit)
				{
					cell.ShipRef.BattleShipRender.color = new Color(1f, 1f, 1f, 0f);
					cell.ShipRef.BattleShipRender.enabled = true;
					cell.ShipRef.Render.enabled = true;
					// Each fade starts after the 1 s background fade plus 0.11 s per unit of
					// distance from the min corner, so a cell 5 units away starts at 1.55 s. A
					// ship spanning several cells gets one fade per cell, and its earliest one
					// shows it first.
					sequence.Insert(boardFade.Duration() + Vector2.Distance(this.GetCornerMin(), cell.Render.transform.position) * 0.11f, cell.ShipRef.BattleShipRender.DOFade(opacity, 0.2f));
				}
			}
		}
	}
}
