/*
 * Support types for battleship placement and play. CellAnalyzer answers grid queries for one
 * BattleshipBoard, and the controller replaces its static Instance whenever a player starts
 * placing, so the queries follow that player's board. The geometry tests use a 0.01 margin, so
 * ships lying edge to edge or flush with the border pass.
 */
using System;
using System.Collections.Generic;
using CalveNor.NPlayers.Battleship.Placement;
using DG.Tweening;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	/// <summary>
	/// GameOn starts once both fleets are confirmed; Placement comes back after a fleet sinks,
	/// which blocks further shots.
	/// </summary>
	public enum BoardControllerState
	{
		Placement,
		GameOn,
	}

	public static class BattleshipUtils
	{
		public static int CountTrue<T>(List<T> list, Func<T, bool> predicate)
		{
			int count = 0;
			foreach (T item in list)
				if (predicate(item))
					count++;
			return count;
		}

		/// <summary>
		/// Example: a spans x 0 to 1 and b spans 1 to 2; 1 &lt; 1 - 0.01 fails, so a shared edge,
		/// or any overlap thinner than 0.01, is not an intersection.
		/// </summary>
		public static bool CeilIntersects(this Bounds a, Bounds b)
		{
			// Touching edges do not count: only a real overlap of the two areas.
			return a.min.x < b.max.x - 0.01f && b.min.x < a.max.x - 0.01f && a.min.y < b.max.y - 0.01f && b.min.y < a.max.y - 0.01f;
		}
	}

	/// <summary>Where each ship waits before it is placed, in cell units.</summary>
	[Serializable]
	public class BattleshipBoardSetup
	{
		[Serializable]
		public class ShipProps
		{
			public int id;
			public Vector3 start;
		}

		public List<ShipProps> ships = new List<ShipProps>();

		/// <summary>
		/// An unknown id gets a fresh entry at the origin that is not stored, so each call for that
		/// id builds a new one.
		/// </summary>
		public ShipProps GetSelectedShipProps(int id)
		{
			return ships.Find(p => p.id == id) ?? new ShipProps { id = id };
		}
	}

	/// <summary>The grid of the board being placed on: cells by position, its borders and sides.</summary>
	public class CellAnalyzer
	{
		public class Sides
		{
			public Vector3 up = Vector3.up, down = Vector3.down, left = Vector3.left, right = Vector3.right;
		}

		public static CellAnalyzer Instance;

		public BattleshipBoard Board;
		public int CellSize = 1;
		public Sides CellsSide = new Sides();
		public CellAnalyzer Grid => this;
		public List<BattleshipCell> Cells => Board.AllCells;
		/// <summary>
		/// A board with no rows throws here, since the column count comes from the first row.
		/// </summary>
		public int RowsTotal => Board.Cells.Count;
		public int ColumnsTotal => Board.Cells[0].Count;
		public Vector3 GridOrigin => Board.GetCornerMin();
		public float Left => Board.GetCornerMin().x;
		public float Bottom => Board.GetCornerMin().y;
		public float Right => Board.GetCornerMax().x;
		public float Top => Board.GetCornerMax().y;

		/// <summary>
		/// Cells are indexed row first; coordinates outside the board give null instead of
		/// throwing.
		/// </summary>
		public BattleshipCell GetCellInGrid(int x, int y)
		{
			return Board.IsCoordinateInsindeBoard(x, y) ? Board.Cells[y][x] : null;
		}

		/// <summary>
		/// Only x and y of the position count; z is set to the board's own depth before the lookup.
		/// </summary>
		public BattleshipCell GetCellAtPosition(Vector3 position)
		{
			return Board.GetCellAtWorldPosition(new Vector3(position.x, position.y, Board.GetCornerMin().z));
		}

		/// <summary>
		/// On a tie the first cell found wins; cells holding a ship are skipped, and null comes
		/// back when no cell is free.
		/// </summary>
		public BattleshipCell GetNearestFreeCell(Vector3 position)
		{
			BattleshipCell nearest = null;
			foreach (BattleshipCell cell in Cells)
				if (cell.ship == null && (nearest == null || Vector2.Distance(cell.Position, position) < Vector2.Distance(nearest.Position, position)))
					nearest = cell;
			return nearest;
		}

		/// <summary>
		/// Unlike GetNearestFreeCell, this also takes occupied cells. The grid coordinate reads
		/// Cells as rows of ColumnsTotal, e.g. index 19 with 8 columns gives (3, 2).
		/// </summary>
		public Vector3 GetNearestCellPosition(Vector3 position, int rotation, float size, out Vector2Int grid)
		{
			BattleshipCell nearest = null;
			foreach (BattleshipCell cell in Cells)
				if (nearest == null || Vector2.Distance(cell.Position, position) < Vector2.Distance(nearest.Position, position))
					nearest = cell;
			grid = new Vector2Int(Cells.IndexOf(nearest) % ColumnsTotal, Cells.IndexOf(nearest) / ColumnsTotal);
			return nearest.transform.position;
		}

		/// <summary>
		/// The box is centred on the offset position and sized by the turned size times CellSize;
		/// the 0.01 slack keeps a ship flush with the border inside.
		/// </summary>
		public bool IsInsideBoard(BattleshipPlacementShip ship)
		{
			Bounds bounds = new Bounds(ship.PositionWithOffset, ship.RotatedSize * CellSize);
			return bounds.min.x >= Left - 0.01f && bounds.max.x <= Right + 0.01f && bounds.min.y >= Bottom - 0.01f && bounds.max.y <= Top + 0.01f;
		}
	}

	/// <summary>Sizes of a board cell: its centre, scale and the centre offset a lifted ship keeps.</summary>
	public class MisureManager
	{
		public class Misure
		{
			public Vector3 centro, scala = Vector3.one, offsetCentro;
		}

		public static MisureManager I = new MisureManager();
		public Misure Cell = new Misure();
	}
}

namespace CalveNor.Shared.NPlayers.Enums
{
	public enum BattleshipShipDirection
	{
		VERTICAL,
		HORIZONTAL,
	}
}

namespace CalveNor.Utility
{
	public enum EnumTouchPhase
	{
		START,
		KEEP,
		END,
	}

	public static class ColorExtension
	{
		/// <summary>
		/// Color is a struct, so the caller's colour is left as it was.
		/// </summary>
		public static Color WithAlpha(Color color, float alpha)
		{
			color.a = alpha;
			return color;
		}
	}
}

namespace CalveNor.Shared.Utils
{
	public static class ObjectUtils
	{
		public static GameObject SpawnObject(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return UnityEngine.Object.Instantiate(prefab, position, rotation);
		}

		/// <summary>
		/// Immediate destroys the object at once; otherwise Unity destroys it at the end of the
		/// frame.
		/// </summary>
		public static void Destroy(bool immediate, GameObject go)
		{
			if (immediate)
				UnityEngine.Object.DestroyImmediate(go);
			else
				UnityEngine.Object.Destroy(go);
		}
	}

	public static class TweenUtils
	{
		public static void RevealGameObject(GameObject go, float time, Action callback, bool unscaled, bool fromZero)
		{
			go.SetActive(true);
			DG.Tweening.ShortcutExtensions.DOScale(go.transform, 1f, time).OnComplete(() => callback?.Invoke());
		}

		/// <summary>
		/// This only shrinks the object to zero scale; the object stays active.
		/// </summary>
		public static void HideGameObject(GameObject go, float time, Action callback, bool unscaled, bool destroy)
		{
			DG.Tweening.ShortcutExtensions.DOScale(go.transform, 0f, time).OnComplete(() => callback?.Invoke());
		}
	}
}

/// <summary>The app's sound effects by index.</summary>
public static class Audio
{
	public static List<AudioClip> sfx = new List<AudioClip>();

	/// <summary>
	/// An index at or past the end gives null.
	/// </summary>
	public static AudioClip getSFX(int index)
	{
		return index < sfx.Count ? sfx[index] : null;
	}

	public static void PlayOneShot(AudioClip clip)
	{
	}
}

namespace CalveNor.NPlayers.Battleship
{
	public partial class BattleshipBoard
	{
		// The mask over the board, faded out when the ships are revealed.
		private Transform _boardMask => this._boardContainer.Find("Mask");
	}
}
