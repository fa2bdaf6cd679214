/*
 * Builds the Battleship prefab in code when its registered builder runs. Build makes the root with
 * its controller and camera, then the two boards. It adds an inactive holder for the cell and four
 * ship templates, and a canvas with the placement and game UI. Each part reaches the controller,
 * the UI components or the cell through Set, named by the field it fills. The ship list is made
 * once and shared: both players' placement containers build a draggable piece for every ship in
 * it, reading its Id and Size, so the ships must exist before PlacementUI runs.
 */
using System.Collections.Generic;
using CalveNor.NPlayers.Battleship;
using CalveNor.NPlayers.Battleship.Placement;
using CalveNor.Shared.NPlayers;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Battleship prefab, Games/battleship: the controller with its camera, Red's board (BoardRed, below) and
	/// Blue's (BoardBlue, above), 8 x 8 cells of 100 px ("Cell X-Y" once built), a fleet of four ships (4, 3, 3, 2),
	/// the placement UI (Canvas/Placement/Player1|Player2 with OK, Random, Clear and Ships/Ship0-3 to drag onto the board)
	/// and the game UI's ship icons.
	/// </summary>
	static class Battleship
	{
		/// <summary>
		/// One cell in world units. The board offset, each cell's collider, the piece colliders and
		/// the rotate handle's distance all derive from it, and the controller gets it through its
		/// difficulty settings.
		/// </summary>
		const float CellSize = 100f;

		/// <summary>
		/// Builders.RegisterAll finds this by reflection and calls it once, as it does each static
		/// parameterless Register of the namespace, in order of type name.
		/// </summary>
		static void Register()
		{
			// This only registers Build under the path; the prefab itself is made when Build is
			// called.
			Resources.AddPrefab("Games/battleship", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("battleship");
			root.AddComponent<AtmosRef>();
			ControllerBattleship controller = root.AddComponent<ControllerBattleship>();
			// The centre of a 1080 x 1920 layout, with z -10 keeping the camera in front of the
			// sprites made at z 0.
			GameObject camera = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f));
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographic = true;
			// Handing the controller the same 100 keeps its spacing in step with the cells and
			// colliders built here.
			Set(controller, "_difficultySettings", new BattleshipDifficultySettings { CellSize = CellSize });
			// Red's board is element 0, at y 500, and Blue's is element 1, at y 1450, 950 pixels
			// higher.
			Set(controller, "_boardContainers", new List<Transform> { Board(root, "BoardRed", 500f), Board(root, "BoardBlue", 1450f) });
			Set(controller, "_music", Make.Child(root, "Music", Vector3.zero));

			GameObject templates = Make.Child(root, "Templates", Vector3.zero);
			// Inactive, so the cell and ship templates made under it are neither drawn nor updated
			// while they sit here.
			templates.SetActive(false);
			Set(controller, "_cellPrefab", Cell(templates));
			List<BattleshipShip> ships = new List<BattleshipShip>();
			BattleshipBoardSetup setup = new BattleshipBoardSetup();
			// Each id is ships.Count before the ship is added, so the size 4 ship is 0 and the
			// size 2 ship is 3. The waiting starts are 2.5 + 2 x id cells, giving x 2.5, 4.5, 6.5
			// and 8.5, all at y 9.25.
			foreach (int size in new[] { 4, 3, 3, 2 })
			{
				// The ships to drag wait in a row (in cells from their player's Ships).
				setup.ships.Add(new BattleshipBoardSetup.ShipProps { id = ships.Count, start = new Vector3(2.5f + 2f * ships.Count, 9.25f) });
				// Ship reads the same ships.Count as the setup entry above it, and only the Add
				// raises it. This keeps a ship's id equal to its index and to its setup entry's
				// id.
				ships.Add(Ship(templates, ships.Count, size));
			}
			Set(controller, "_ships", ships);
			Set(controller, "_boardSetup", setup);
			// No cannons are built; the controller gets an empty list.
			Set(controller, "_canons", new List<BattleshipCanon>());

			// The canvas matches the camera's 1080 x 1920 layout.
			GameObject canvas = Ui("Canvas", root.transform, 1080f, 1920f, typeof(Canvas));
			Set(controller, "_placementUI", PlacementUI(canvas.transform, ships));
			Set(controller, "_gameUI", GameUI(canvas.transform));
			return root;
		}

		static Transform Board(GameObject root, string name, float y)
		{
			// The board's centre sits half a cell right of the screen centre, at x 590.
			GameObject board = Make.Child(root, name, new Vector3(540f + CellSize / 2f, y));
			// The Board and Mask sprites, battleship_Board and battleship_Mask, both lie on the
			// board's centre.
			foreach (string part in new[] { "Board", "Mask" })
				Make.Child(board, part, Vector3.zero).AddComponent<SpriteRenderer>().sprite = Sprite("battleship_" + part);
			return board.transform;
		}

		static BattleshipCell Cell(GameObject templates)
		{
			GameObject go = Make.Child(templates, "Cell", Vector3.zero);
			BattleshipCell cell = go.AddComponent<BattleshipCell>();
			Set(cell, "_spriteRenderer", Renderer(go, "battleship_cell"));
			go.GetComponent<SpriteRenderer>().sprite = UnityEngine.Sprite.Create(null, new Rect(0f, 0f, CellSize, CellSize), new Vector2(0.5f, 0.5f), 1f);
			Set(cell, "_collider", go.AddComponent<BoxCollider2D>());
			// A 100 x 100 collider covers exactly one cell, so a touch lands on a single cell.
			go.GetComponent<BoxCollider2D>().size = new Vector2(CellSize, CellSize);
			Touchable touchable = go.AddComponent<Touchable>();
			// ~0 sets all 32 bits, so every layer counts for this touch.
			touchable.layerMask = ~0;
			touchable.tapTimeThreshold = 0.3f;
			touchable.longPressTimeThreshold = 0.5f;
			touchable.doubleTapTimeThreshold = 0.3f;
			touchable.doubleTapDistanceThreshold = 0.05f;
			touchable.dragDistanceThreshold = 0.005f;
			// The cell hears the release, not the tap event, so OnTouch runs when the finger
			// lifts.
			touchable.onRelease.AddPersistentListener(cell, "OnTouch");
			Set(cell, "_touchable", touchable);
			GameObject mark = Make.Child(go, "HitMark", Vector3.zero);
			Set(cell, "_hitMark", Renderer(mark, "battleship_hitMark"));
			// The hit mark starts with its renderer off while its object stays active.
			mark.GetComponent<SpriteRenderer>().enabled = false;
			Set(cell, "_hitMarkTransition", mark.AddComponent<Transizione>());
			Set(cell, "_hitMarkFire", Make.Child(go, "Fire", Vector3.zero).AddComponent<ParticleSystem>());
			Set(cell, "_hitMarkSmoke", Make.Child(go, "Smoke", Vector3.zero).AddComponent<ParticleSystem>());
			GameObject sink = Make.Child(go, "Sink", Vector3.zero);
			// The sink effect starts inactive.
			sink.SetActive(false);
			Set(cell, "_shipSinkEffect", sink);
			return cell;
		}

		static BattleshipShip Ship(GameObject templates, int id, int size)
		{
			GameObject go = Make.Child(templates, "Ship" + id, Vector3.zero);
			BattleshipShip ship = go.AddComponent<BattleshipShip>();
			// The size is stored as a float: 4, 3, 3 or 2.
			Set(ship, "_size", (float)size);
			Set(ship, "_id", id);
			GameObject graphics = Make.Child(go, "Graphics", Vector3.zero);
			Set(ship, "_graphicsContainer", graphics.transform);
			// The sprite name comes from the size, so both size 3 ships share battleship_ship3.
			Set(ship, "_graphics", Renderer(graphics, "battleship_ship" + size));
			Set(ship, "_transition", go.AddComponent<Transizione>());
			return ship;
		}

		static BattleshipPlacementUI PlacementUI(Transform canvas, List<BattleshipShip> ships)
		{
			GameObject go = Ui("Placement", canvas, 1080f, 1920f);
			BattleshipPlacementUI ui = go.AddComponent<BattleshipPlacementUI>();
			// Red's ships wait between the boards, Blue's above its board (off the boards' cells, where a drag starts).
			Set(ui, "_player1Container", PlayerContainer(go.transform, "Player1", ships, 0f));
			// The two containers differ only in name and in the y given to their Ships row.
			Set(ui, "_player2Container", PlayerContainer(go.transform, "Player2", ships, 955f));
			// Both messages get a time of 1 second.
			Set(ui, "_timeOutMessageTime", 1f);
			Set(ui, "_allSetMessageTime", 1f);
			return ui;
		}

		/// <summary>
		/// Builds one player's placement panel. It is called once per player with the same ship
		/// list, so each player gets four pieces of their own, each pointing to the shared ship
		/// template.
		/// </summary>
		static BattleshipPlayerContainer PlayerContainer(Transform parent, string name, List<BattleshipShip> ships, float shipsY)
		{
			GameObject go = Ui(name, parent, 1080f, 300f);
			BattleshipPlayerContainer container = go.AddComponent<BattleshipPlayerContainer>();
			// Each field name is built from the button name: Random gives _randomButton and OK
			// gives _okButton.
			foreach (string button in new[] { "OK", "Random", "Clear" })
				Set(container, "_" + button.ToLower() + "Button", Ui(button, go.transform, 200f, 100f, typeof(Image), typeof(Button)).GetComponent<Button>());
			Set(container, "_timerText", Text("Timer", go.transform, ""));
			GameObject shipsContainer = Ui("Ships", go.transform, 1080f, 200f, typeof(Transizione));
			// This sets the world position, so shipsY is a height on screen, not one relative to
			// the panel.
			shipsContainer.transform.position = new Vector3(0f, shipsY);
			Set(container, "_shipsContainer", shipsContainer.GetComponent<Transizione>());
			foreach (BattleshipShip ship in ships)
				Piece(shipsContainer, ship);
			Set(container, "_shipSlots", new List<RectTransform>());
			foreach (string message in new[] { "_timeOutMessage", "_allSetMessage" })
				Set(container, message, Ui(message.Trim('_'), go.transform, 600f, 200f, typeof(Transizione)).GetComponent<Transizione>());
			// These five start inactive and show their own trimmed name as text, so
			// _allSet1stPlayerText shows allSet1stPlayerText.
			foreach (string message in new[] { "_allSet1stPlayerText", "_allSet2ndPlayerText", "_botMessage", "_1stPlayerMessage", "_2ndPlayerMessage" })
			{
				GameObject text = Text(message.Trim('_'), go.transform, message.Trim('_')).gameObject;
				text.SetActive(false);
				Set(container, message, text);
			}
			Set(container, "_1stPlayerMessageTimeText", Text("1stPlayerMessageTime", go.transform, ""));
			Set(container, "_2ndPlayerMessageTimeText", Text("2ndPlayerMessageTime", go.transform, ""));
			return container;
		}

		/// <summary>A ship waiting to be dragged onto the board ("ShipN" under the player's Ships).</summary>
		static void Piece(GameObject parent, BattleshipShip ship)
		{
			GameObject go = Make.Child(parent, "Ship" + ship.Id, parent.transform.position);
			// The touch first: its press and moves reach the ship before the ship's own Update follows them.
			Touchable touchable = go.AddComponent<Touchable>();
			touchable.layerMask = ~0;
			// The piece keeps the template ship as its reference, and its collider and sprite
			// below read that ship's size.
			BattleshipPlacementShip piece = go.AddComponent<BattleshipPlacementShip>();
			Set(piece, "_referenceShip", ship);
			Set(piece, "_touchable", touchable);
			BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
			// GetSizeWithRotation(0) measures the collider in cells, and CellSize turns it into
			// pixels.
			collider.size = ship.GetSizeWithRotation(0) * CellSize;
			Set(piece, "_collider", collider);
			Set(piece, "_transition", go.AddComponent<Transizione>());
			Set(piece, "_standbySize", 0.5f);
			GameObject graphics = Make.Child(go, "Graphics", go.transform.position);
			Renderer(graphics, "battleship_ship" + ship.Size);
			// SortingGroup makes the graphics' renderers sort as one unit against other sprites.
			graphics.AddComponent<SortingGroup>();

			// The handles shown on a ship lying on the board: a tap on Rotate (beyond the ship's end) turns it. Rotate has
			// its own touch, on a layer the ship's touch leaves out, so the tap does not lift the ship.
			int handles = LayerMask.NameToLayer("InputTrigger");
			// ~(1 << handles) clears only the handle layer's bit. With that layer at 8, every
			// layer but 8 counts for the ship, while the handle's own mask below keeps only bit 8.
			touchable.layerMask = ~(1 << handles);
			GameObject edit = LocalChild(go, "EditElements", Vector3.zero, false);
			BattleshipShipEditElements elements = edit.AddComponent<BattleshipShipEditElements>();
			// For a size 4 ship, -(4 + 1) x 100 / 2 = -250. That is half a cell past -200, the end
			// of a 400 long ship centred on its origin. A size 2 ship gives -150.
			GameObject rotate = LocalChild(edit, "Rotate", new Vector3(0f, -(ship.Size + 1f) * CellSize / 2f));
			rotate.layer = handles;
			// The handle's collider is 40 x 40, four tenths of a cell.
			rotate.AddComponent<BoxCollider2D>().size = Vector2.one * CellSize * 0.4f;
			Touchable handle = rotate.AddComponent<Touchable>();
			handle.layerMask = 1 << handles;
			handle.tapTimeThreshold = 0.3f;
			Set(elements, "_rotateElement", rotate);
			Renderer(rotate, "battleship_rotate");
			// Move sits on the ship's centre.
			GameObject move = LocalChild(edit, "Move", Vector3.zero);
			Renderer(move, "battleship_move");
			Set(elements, "_moveElement", move);
			// Both arrows are children of Rotate, so they move with the handle.
			Set(elements, "_rotateArrowUp", Renderer(LocalChild(rotate, "ArrowUp", Vector3.zero), "battleship_arrowUp"));
			Set(elements, "_rotateArrowDown", Renderer(LocalChild(rotate, "ArrowDown", Vector3.zero), "battleship_arrowDown"));
		}

		static BattleshipGameUI GameUI(Transform canvas)
		{
			GameObject go = Ui("GameUI", canvas, 1080f, 1920f);
			BattleshipGameUI ui = go.AddComponent<BattleshipGameUI>();
			Set(ui, "_separator", Ui("Separator", go.transform, 1080f, 10f, typeof(Transizione)).GetComponent<Transizione>());
			Set(ui, "_playerPanels", new List<Transizione>());
			Set(ui, "_uiShipsContainer", (RectTransform)Ui("Ships", go.transform).transform);
			List<UIGameplayPlayerContainer> containers = new List<UIGameplayPlayerContainer>();
			// The panels are named from the enum, RedShips then BlueShips, and go into the list in
			// that order.
			foreach (Player player in new[] { Player.Red, Player.Blue })
			{
				GameObject panel = Ui(player + "Ships", go.transform, 1080f, 100f, typeof(Transizione));
				UIGameplayPlayerContainer container = panel.AddComponent<UIGameplayPlayerContainer>();
				container.player = player;
				container.panel = panel.GetComponent<Transizione>();
				List<Image> icons = new List<Image>();
				// Four icons per panel, one for each ship of the fleet.
				for (int i = 0; i < 4; i++)
					icons.Add(Ui("Ship" + i, panel.transform, 100f, 50f, typeof(Image)).GetComponent<Image>());
				Set(container, "_ships", icons);
				containers.Add(container);
			}
			Set(ui, "_1v1uiShipsContainer", containers);
			return ui;
		}

		/// <summary>
		/// Adds the renderer to the given object itself, not to a new child.
		/// </summary>
		static SpriteRenderer Renderer(GameObject go, string sprite)
		{
			SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = Sprite(sprite);
			return renderer;
		}
	}
}
