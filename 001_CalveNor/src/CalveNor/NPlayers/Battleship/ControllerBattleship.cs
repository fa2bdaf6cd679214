using System.Collections;
using System.Collections.Generic;
using CalveNor.NPlayers.Battleship.Placement;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	/// <summary>
	/// Battleship: Red and Blue each lay a fleet on an 8 x 8 board (random or dragged), then take turns shooting at
	/// the other's board; a shot is a miss, a hit or, on a ship's last cell, a sink. Whoever sinks the whole other
	/// fleet wins. Blue is the bot or a friend.
	/// </summary>
	public class ControllerBattleship : LevelController
	{
		public static class Settings
		{
			public static int Players = 2;
		}

		public static float BoardPadding = 0.5f;
		public static ControllerBattleship ShipManager;
		/// <summary>The game's music; a ship being dragged mutes it.</summary>
		public static GameObject MusicManager;

		[SerializeField] private Vector2 _boardSize = new Vector2(8, 8);
		[SerializeField] private BattleshipDifficultySettings _difficultySettings = new BattleshipDifficultySettings();
		[SerializeField] private List<Transform> _boardContainers;
		[SerializeField] private BattleshipCell _cellPrefab;
		[SerializeField] private List<BattleshipShip> _ships;
		[SerializeField] private List<BattleshipCanon> _canons;
		[SerializeField] private BattleshipGameUI _gameUI;
		[SerializeField] private BattleshipPlacementUI _placementUI;
		[SerializeField] private BattleshipBoardSetup _boardSetup = new BattleshipBoardSetup();
		[SerializeField] private GameObject _music;
		[SerializeField] private float _botDelay = 0.5f;

		private Transform _boardContainer;
		private readonly Dictionary<Player, BattleshipBoard> _boards = new Dictionary<Player, BattleshipBoard>();
		private Player _turn;

		public BoardControllerState State { get; private set; }
		public ControllerBattleship BoardController => this;
		public Vector2 BoardSize => _boardSize;
		public float CellSize => _difficultySettings.CellSize;
		public Transform BoardContainer => _boardContainer;
		public CellAnalyzer BoardAnalatyzer => CellAnalyzer.Instance;
		public BattleshipBoardSetup BoardSetup => _boardSetup;
		public Player PlacingPlayer { get; private set; }
		public Player Turn => _turn;
		public int Shots { get; private set; }
		public int Hits { get; private set; }

		public BattleshipBoard GetBoard(Player owner)
		{
			return _boards[owner];
		}

		private void Awake()
		{
			ShipManager = this;
			MusicManager = _music;
		}

		public override void Initialize()
		{
			base.Initialize();
			_gameUI.Initialize(this);
			_placementUI.Initialize(this);
			int index = 0;
			foreach (Player player in new[] { Player.Red, Player.Blue })
			{
				_boardContainer = _boardContainers[index++];
				BattleshipBoard board = new BattleshipBoard();
				board.Init(this, player);
				board.SetActive(true);
				_boards[player] = board;
			}
			State = BoardControllerState.Placement;
			StartPlacement(Player.Red);
		}

		public BattleshipCell CreateCell(Vector2 position, Vector2 coordinate, BattleshipBoard board)
		{
			BattleshipCell cell = Instantiate(_cellPrefab, _boardContainer);
			cell.transform.localPosition = position;
			cell.Init(this, (int)coordinate.x, (int)coordinate.y);
			return cell;
		}

		public Vector3 GetWorldPosition(Vector3 screenPosition)
		{
			Vector3 position = Camera.main.ScreenToWorldPoint(screenPosition);
			position.z = 0f;
			return position;
		}

		private void StartPlacement(Player player)
		{
			PlacingPlayer = player;
			CellAnalyzer.Instance = new CellAnalyzer { Board = _boards[player], CellSize = (int)CellSize };
			bool isBot = gameView.IsPlayerBot(player);
			_placementUI.ChangePlayer(player, isBot);
			// The placing player's ships to drag: those under its (now the only active) placement container.
			foreach (BattleshipPlacementShip piece in _placementUI.GetComponentsInChildren<BattleshipPlacementShip>())
				piece.Init(this, Color.white);
			if (isBot)
			{
				RandomPlacement();
				ConfirmPlacement();
			}
		}

		/// <summary>Lays the placing player's fleet at random cells where each ship fits.</summary>
		public void RandomPlacement()
		{
			ClearPlacedShips();
			BattleshipBoard board = _boards[PlacingPlayer];
			foreach (BattleshipShip template in _ships)
			{
				BattleshipShip ship = Instantiate(template, board.Cells[0][0].transform.parent);
				ship.Init(this);
				int x, y;
				do
				{
					x = Random.Range(0, (int)_boardSize.x + 1);
					y = Random.Range(0, (int)_boardSize.y + 1);
				}
				while (!board.ValidateShip(ship.BoardSize, x, y));
				ship.Board = board;
				ship.BoardCoordinate = new Vector2(x, y);
				ship.AddPlacedCells();
				ship.SetActive(!gameView.IsPlayerBot(PlacingPlayer));
			}
			_placementUI.SetOkButtonEnabled(PlacingPlayer, true);
		}

		public void ClearPlacedShips()
		{
			BattleshipBoard board = _boards[PlacingPlayer];
			foreach (BattleshipShip ship in new List<BattleshipShip>(board.PlacedShips))
			{
				foreach (BattleshipCell cell in ship.BattleShipCells)
					cell.ShipRef = null;
				board.RemoveShip(ship);
				Destroy(ship.gameObject);
			}
			foreach (BattleshipPlacementShip piece in _placementUI.GetComponentsInChildren<BattleshipPlacementShip>())
				piece.ResetStartPosition();
			_placementUI.SetOkButtonEnabled(PlacingPlayer, false);
		}

		/// <summary>The placing player's fleet is set: the other places next, or the shooting starts.</summary>
		public void ConfirmPlacement()
		{
			if (_boards[PlacingPlayer].PlacedShips.Count < _ships.Count)
				return;
			_placementUI.SetShipsContainerEnabled(PlacingPlayer, false);
			if (PlacingPlayer == Player.Red)
			{
				if (!gameView.IsPlayerBot(Player.Blue))
					foreach (BattleshipShip ship in _boards[Player.Red].PlacedShips)
						ship.SetActive(false);
				StartPlacement(Player.Blue);
				return;
			}
			if (!gameView.IsPlayerBot(Player.Blue))
				foreach (BattleshipShip ship in _boards[Player.Blue].PlacedShips)
					ship.SetActive(false);
			State = BoardControllerState.GameOn;
			_placementUI.gameObject.SetActive(false);
			ChangeTurn(gameView.GetNextStartingPlayer());
		}

		private void ChangeTurn(Player player)
		{
			_turn = player;
			gameView.ChangeTurn(player);
			_gameUI.ChangePlayer(player);
			canTap = !gameView.IsPlayerBot(player);
			foreach (BattleshipBoard board in _boards.Values)
				foreach (BattleshipCell cell in board.AllCells)
					if (!cell.IsHit)
						cell.SetInteractable(canTap && board.Owner != player);
			if (!canTap)
				StartCoroutine(BotShot());
		}

		/// <summary>A tap on a cell: the player whose turn it is shoots at it, if it is the other's and not shot yet.</summary>
		public void ProcessTiroGiocatore(BattleshipCell cell)
		{
			if (!canTap || State != BoardControllerState.GameOn || cell.Board.Owner == _turn || cell.IsHit)
				return;
			Shoot(cell);
		}

		private void Shoot(BattleshipCell cell)
		{
			canTap = false;
			cell.HasBeenHit = true;
			Shots++;
			BattleshipCanon canon = _canons.Find(c => c.Player == _turn);
			if (canon == null)
			{
				OnShotLanded(cell);
				return;
			}
			canon.LookAt(cell.transform, () => canon.Shoot(cell.transform, () => OnShotLanded(cell)));
		}

		private void OnShotLanded(BattleshipCell cell)
		{
			Player target = cell.Board.Owner.Value;
			// A shot cell keeps its colour: blue water for a miss, red for a hit.
			cell.SetInteractable(false);
			cell.SetRenderColor(cell.IsEmpty ? Color.blue : Color.red);
			if (cell.IsEmpty)
			{
				cell.ShowHitMark(Color.blue);
				ChangeTurn(target);
				return;
			}
			Hits++;
			cell.ShowHitMark(Color.red);
			cell.SetFireEnabled(true);
			BattleshipShip ship = cell.ShipRef;
			if (ship.CellsLeft == 0)
			{
				ship.SetDestroyed(true);
				ship.SetActive(true);
				foreach (BattleshipCell shipCell in ship.Cells)
					shipCell.SetSinkEffectEnabled(true);
				_gameUI.PlaySinkEffect(target, cell.Board.PlacedShips.IndexOf(ship));
				IncreasePlayerScore(_turn, 1, false);
				if (cell.Board.PlacedShips.TrueForAll(s => s.IsDestroyed))
				{
					State = BoardControllerState.Placement;
					_boards[_turn].RevealAllShipsAnimated();
					GameFinished(_turn, 1f);
					return;
				}
			}
			ChangeTurn(target);
		}

		/// <summary>The bot finishes a hit ship first (not on Easy), else shoots a cell it has not shot yet.</summary>
		private IEnumerator BotShot()
		{
			yield return new WaitForSeconds(_botDelay);
			BattleshipBoard board = _boards[_turn == Player.Red ? Player.Blue : Player.Red];
			BattleshipCell cell = null;
			if (difficultySetting != CalveNor.Shared.NPlayers.Difficulty.Easy)
				foreach (BattleshipShip ship in board.PlacedShips)
					if (cell == null && !ship.IsDestroyed)
						cell = ship.GetCellAdjacentToHit();
			if (cell == null)
				cell = board.GetRandomEmptyCellBot();
			Shoot(cell);
		}

		public override void OnDestroy()
		{
			ShipManager = null;
			base.OnDestroy();
		}

		// The placement pieces: a board ship for a placed piece, and its shot at its own cells to mark them taken.
		public BattleshipShip AddShip(Vector3 localPosition, int rotation, int id)
		{
			BattleshipShip ship = Instantiate(_ships.Find(s => s.Id == id), _boardContainer);
			ship.Init(this, rotation / 90);
			ship.transform.localPosition = localPosition;
			ship.Board = _boards[PlacingPlayer];
			return ship;
		}

		public void Shoot(System.Func<BattleshipCell, bool> predicate)
		{
			foreach (BattleshipCell cell in _boards[PlacingPlayer].AllCells)
				cell.SetAvailability(!predicate(cell));
		}

		/// <summary>
		/// A ship dragged onto the board: the board ship with its id is laid centred on the cell at the position (an
		/// even length on that cell's lower edge) if it fits there on free cells, else it stays off the board.
		/// </summary>
		public void OnShipMoved(Vector3 position, int id)
		{
			BattleshipBoard board = _boards[PlacingPlayer];
			BattleshipShip ship = board.PlacedShips.Find(s => s.Id == id);
			if (ship != null)
			{
				foreach (BattleshipCell cell in ship.BattleShipCells)
					cell.ShipRef = null;
				board.RemoveShip(ship);
				Destroy(ship.gameObject);
			}
			BattleshipShip template = _ships.Find(s => s.Id == id);
			Vector2 size = template.GetSizeWithRotation(0);
			int index = board.AllCells.IndexOf(board.GetCellAtWorldPosition(position));
			int x = index % (int)_boardSize.x + (int)size.x % 2, y = index / (int)_boardSize.x + (int)size.y % 2;
			if (index >= 0 && board.ValidateShip(size, x, y))
			{
				ship = Instantiate(template, board.Cells[0][0].transform.parent);
				ship.Init(this, 0);
				ship.Board = board;
				ship.BoardCoordinate = new Vector2(x, y);
				ship.AddPlacedCells();
			}
			_placementUI.SetOkButtonEnabled(PlacingPlayer, _boards[PlacingPlayer].PlacedShips.Count == _ships.Count);
		}
	}
}
