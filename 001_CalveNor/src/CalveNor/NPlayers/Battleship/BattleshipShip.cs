/*
 * Models one ship: its length, its rotation in quarter turns, the board cells it covers and its
 * sprite. Init sets the rotation, picking one at random when none is given, and turns the graphics
 * to match. Placement code fills Board, BoardCoordinate and BattleShipCells. AddPlacedCells then
 * registers the ship, stores the cells as a list and moves the ship to their centre. CellsHit,
 * CellsLeft and HasBeenHit scan that list on every read, so they need SetCells to have run first.
 */
using System;
using System.Collections;
using CalveNor.Shared.NPlayers.Enums;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	public class BattleshipShip : MonoBehaviour
	{
		[SerializeField]
		private float _size;
		[SerializeField]
		private int _id;
		[SerializeField] [Header("References")]
		private Transform _graphicsContainer;
		[SerializeField]
		private SpriteRenderer _graphics;
		[SerializeField]
		private Transizione _transition;
		private int _rotation;
		private ControllerBattleship _controller;
		private List<BattleshipCell> _cells;
		private bool _isDestroyed;

		public float Size => _size;
		public int Id => _id;
		/// <summary>
		/// A ship of length 4 gives true and a ship of length 3 gives false.
		/// </summary>
		public bool EvenSize => _size % 2 == 0;
		public event Action onMove;
		public event Action onReveal;
		/// <summary>The board this ship lies on, its cells there (by column and row) and the cells it covers in board units.</summary>
		public BattleshipBoard Board { get; set; }
		public BattleshipCell Cell { get; set; }
		public BattleshipCell First { get; set; }
		public BattleshipCell[,] BattleShipCells { get; set; } = new BattleshipCell[0, 0];
		public Vector2 BoardCoordinate { get; set; }
		public Vector2 Position { get; set; }
		/// <summary>
		/// Rotations 0 and 2 give (1, size), a column. Rotations 1 and 3 give (size, 1), a row. A
		/// length-3 ship at rotation 1 gives (3, 1).
		/// </summary>
		public Vector2 BoardSize => GetSizeWithRotation(_rotation * 90);
		/// <summary>
		/// An even rotation is vertical, which matches the (1, size) shape of BoardSize.
		/// </summary>
		public BattleshipShipDirection Direction => _rotation % 2 == 0 ? BattleshipShipDirection.VERTICAL : BattleshipShipDirection.HORIZONTAL;
		public bool IsHit => HasBeenHit;
		public bool IsHidden => !HasBeenHit;
		public SpriteRenderer Render => _graphics;
		public SpriteRenderer BattleShipRender => _graphics;
		/// <summary>From the first cell to the ship's centre.</summary>
		public Vector3 PositionOffset => (Vector3)(BoardSize - Vector2.one) / 2f * _controller.CellSize;

		public Vector2 GetSizeWithRotation(int rotation)
		{
			// Takes degrees. Any multiple of 180 gives the vertical shape.
			return rotation % 180 == 0 ? new Vector2(1, _size) : new Vector2(_size, 1);
		}

		public void HideRenderer(float time)
		{
			// Tweens only the sprite's alpha to zero over the given seconds. The renderer stays
			// enabled.
			_graphics.DOFade(0f, time);
		}

		/// <summary>Lays the ship on its board at BoardCoordinate and takes the cells it covers.</summary>
		public void AddPlacedCells()
		{
			Board.AddShip(this, BoardCoordinate);
			// The 2D array is flattened in its own enumeration order. The ship is then centred
			// between the first and last cells. For cells at (0,0), (0,1) and (0,2) it lands at
			// (0,1). If BattleShipCells is still the default 0x0 array, cells[0] throws.
			List<BattleshipCell> cells = new List<BattleshipCell>();
			foreach (BattleshipCell cell in BattleShipCells)
				cells.Add(cell);
			SetCells(cells);
			transform.position = (Vector3)(cells[0].Position + cells[cells.Count - 1].Position) / 2f;
			// Listeners hear about the move only after the new position is set.
			onMove?.Invoke();
		}

		public void RemoveCells()
		{
			Board.RemoveShip(this);
		}

		public void Reveal()
		{
			// Fades the ship in and then raises onReveal.
			SetActive(true, true);
			onReveal?.Invoke();
		}
		/// <summary>
		/// Like BoardSize but uses 0 on the short axis. Rotation 0 or 2 gives (0, size).
		/// </summary>
		public Vector2 VectorSize
		{
			get
			{
				if (_rotation == 0 || _rotation == 2)
					return new Vector2(0, _size);
				return new Vector2(_size, 0);
			}
		}
		public int Rotation => _rotation;
		public List<BattleshipCell> Cells => _cells;
		public Transform GraphicsContainer => _graphicsContainer;
		public Sprite ShipSprite => _graphics.sprite;
		public int CellsHit
		{
			get
			{
				// Throws if SetCells has not run, because _cells is still null.
				int hit = 0;
				foreach (BattleshipCell cell in _cells)
				{
					if (cell.HasBeenHit)
					{
						++ hit;
					}
				}
				return hit;
			}
		}

		/// <summary>
		/// A length-3 ship with one hit cell has 2 left.
		/// </summary>
		public int CellsLeft => _cells.Count - CellsHit;
		public bool HasBeenHit
		{
			get
			{
				// True as soon as any one cell is hit, so IsHidden stays true until the first hit.
				foreach (BattleshipCell cell in _cells)
				{
					if (cell.HasBeenHit)
					{
						return true;
					}
				}
				return false;
			}
		}

		public void Init(ControllerBattleship controller, int? rotation = null)
		{
			_controller = controller;
			// The integer Random.Range excludes its maximum, so the rotation is 0 to 3. Each step
			// turns the graphics by -90 degrees.
			_rotation = rotation ?? UnityEngine.Random.Range(0, 4);
			_graphicsContainer.transform.localRotation = Quaternion.Euler(0, 0, _rotation * -90);
		}

		public bool IsDestroyed => _isDestroyed;

		// animated param is used for UI editor
		public void SetActive(bool active, bool animated = false)
		{
			if (animated)
			{
				if (active)
					_transition.Show();
				else
					_transition.Hide();
				return;
			}

			// Without animation the ship appears or disappears at once, with no fade.
			if (active)
				_transition.ShowNoFade();
			else
				_transition.HideNoFade();
		}

		public void SetCells(List<BattleshipCell> cells)
		{
			_cells = cells;
		}

		public void SetColor(Color color)
		{
			_graphics.color = color;
		}

		public Color GetColor()
		{
			return _graphics.color;
		}

		/// <summary>
		/// Walks the cells in list order and returns the first unhit neighbour of a hit cell,
		/// trying the earlier neighbour first. For cells A, B, C with only B hit it returns A. If A
		/// is hit too it returns C. It returns null when no hit cell has an unhit neighbour.
		/// </summary>
		public BattleshipCell GetCellAdjacentToHit()
		{
			for (int i = 0; i < _cells.Count; ++ i)
			{
				BattleshipCell cell = _cells[i];
				if (cell.HasBeenHit)
				{
					if (i > 0 && !_cells[i - 1].HasBeenHit)
						return _cells[i - 1];
					if (i < _cells.Count - 1 && !_cells[i + 1].HasBeenHit)
						return _cells[i + 1];
				}
			}
			return null;
		}

		/// <summary>
		/// Sets only the flag. No visuals or cells change.
		/// </summary>
		public void SetDestroyed(bool destroyed)
		{
			_isDestroyed = destroyed;
		}

		private IEnumerator SetDestroyedRoutine(bool destroyed)
		{
			yield break;
		}
	}
}
