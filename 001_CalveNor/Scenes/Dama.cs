/*
 * Registers a builder for the checkers game object. The controller gets its UI, camera, audio
 * channels and clips, then the 64 board squares, the parents that hold pieces and markers, two
 * pools and the two end-turn transitions. Tappable makes the piece and marker templates, and Pool
 * moves each under its pool and deactivates it, so the template itself stays hidden. Each
 * template's tap is bound to the controller's OnTap, which is how a touch reaches the game.
 */
using CalveNor.Shared.NPlayers;
using CalveNor.TwoPlayers.Dama;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The checkers prefab, Games/dama: an 8x8 Board of squares (dama/Board/Casella_X_Y, y = 0 on top, 300 layout
	/// units apart as the controller's 442 test expects, the board scaled to 120 world units a square), the pieces'
	/// and markers' parents (Board/Pieces, Board/Highlighters), their pools (a piece, a "Circle" marker, each tappable),
	/// and the two end-turn buttons. A tap on a square's path touches the piece or the marker standing on it.
	/// </summary>
	static class Dama
	{
		/// <summary>
		/// This is the layout step between square centres. Multiplied by the board's 0.4 scale, it
		/// gives 120 world units.
		/// </summary>
		const float Passo = 300f;

		static void Register()
		{
			Resources.AddPrefab("Games/dama", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("dama");
			root.AddComponent<AtmosRef>();
			ControllerDama controller = root.AddComponent<ControllerDama>();
			controller.scoreToWin = 1;
			controller.differenceOfScoreForExtremeDifficulty = 3;
			controller.mUI = root.AddComponent<DamaUI>();
			controller.telecamera = Make.Child(root, "Camera", new Vector3(540f, 960f, -10f)).AddComponent<Camera>();
			Make.Child(root, "Audio", Vector3.zero).AddComponent<AudioManager>().numeroCanali = 2;
			controller.suonoMangiato = Clip("dama_mangiato");
			controller.suonoMosso = new[] { Clip("dama_mosso") };
			controller.suonoSelezionato = Clip("dama_selezionato");
			controller.suonoPromosso = Clip("dama_promosso");

			GameObject board = Make.Child(root, "Board", new Vector3(540f, 960f));
			board.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			for (int x = 0; x < 8; x++)
			{
				for (int y = 0; y < 8; y++)
				{
					GameObject square = Make.Child(board, "Casella_" + x + "_" + y, Vector3.zero);
					// This centres the grid on the board: x 0 lands at (0 - 3.5) * 300 = -1050 and
					// x 7 at +1050. The y axis is flipped, so y 0 sits at +1050, the top row.
					square.transform.localPosition = new Vector3((x - 3.5f) * Passo, (3.5f - y) * Passo);
					// Squares where x + y is even are gray, so corner 0,0 is gray and 1,0 is
					// white.
					square.AddComponent<SpriteRenderer>().color = (x + y) % 2 == 0 ? Color.gray : Color.white;
					square.AddComponent<Casella>().coordinates = new Vector2Int(x, y);
				}
			}
			controller.hierarchyManager.piecesTransform = Make.Child(board, "Pieces", Vector3.zero).transform;
			controller.hierarchyManager.highlightersTransform = Make.Child(board, "Highlighters", Vector3.zero).transform;
			// Both parents are reset to the board's origin, so pieces and markers share the
			// squares' local grid.
			controller.hierarchyManager.piecesTransform.localPosition = Vector3.zero;
			controller.hierarchyManager.highlightersTransform.localPosition = Vector3.zero;

			GameObject piece = Tappable(controller, "Piece", 1.5f);
			PezzoDama pezzo = piece.AddComponent<PezzoDama>();
			pezzo.sprite = piece.AddComponent<SpriteRenderer>();
			pezzo.coloreRosso = Color.red;
			pezzo.coloreBlu = Color.blue;
			pezzo.corona = Make.Child(piece, "Corona", Vector3.zero);
			pezzo.corona.SetActive(false);
			pezzo.selettore = Make.Child(piece, "Selettore", Vector3.zero);
			pezzo.selettore.SetActive(false);
			// 24 covers the twelve pieces each side starts with in checkers. canExpand lets the
			// pool grow past that size.
			controller.poolPezzi = Pool(root, "PoolPezzi", piece, 24);
			controller.poolEvidenziatori = Pool(root, "PoolEvidenziatori", Tappable(controller, "Circle", 140f), 8);

			Make.Set(controller, "endTurnRed", EndTurn(root, "EndTurnRed"));
			Make.Set(controller, "endTurnBlue", EndTurn(root, "EndTurnBlue"));
			return root;
		}

		// A touch on its circle calls ControllerDama.OnTap.
		static GameObject Tappable(ControllerDama controller, string name, float radius)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<CircleCollider2D>().radius = radius;
			Touchable touchable = go.AddComponent<Touchable>();
			touchable.telecamera = controller.telecamera;
			// ~0 sets every bit, so the touch test hits colliders on any layer.
			touchable.layerMask = ~0;
			touchable.canPassThroughUI = true;
			touchable.tapTimeThreshold = 0.5f;
			touchable.longPressTimeThreshold = 1f;
			touchable.doubleTapTimeThreshold = 0.01f;
			touchable.eventiTocco = new EventiTocco { onTap = new EventoTocco() };
			// nameof ties the listener's method name to ControllerDama.OnTap, so renaming that
			// method updates this binding too.
			touchable.eventiTocco.onTap.AddPersistentListener(controller, nameof(ControllerDama.OnTap));
			return go;
		}

		static PoolSystem Pool(GameObject root, string name, GameObject prefab, int size)
		{
			PoolSystem pool = Make.Child(root, name, Vector3.zero).AddComponent<PoolSystem>();
			// SetParent with worldPositionStays false keeps the template's local position, so it
			// sits at the pool's origin. Deactivating it keeps the template from drawing or taking
			// taps.
			prefab.transform.SetParent(pool.transform, false);
			prefab.SetActive(false);
			pool.prefab = prefab;
			pool.numeroOggetti = size;
			pool.canExpand = true;
			pool.disattivaOggettiPool = true;
			return pool;
		}

		static JTransition EndTurn(GameObject root, string name)
		{
			GameObject go = Make.Child(root, name, Vector3.zero);
			JTransition transition = go.AddComponent<JTransition>();
			transition.EXIT = true;
			transition.SmartBtn = new JTransition.SmartButton { filler = Make.Child(go, "Filler", Vector3.zero).AddComponent<Image>() };
			return transition;
		}

		static AudioClip Clip(string name)
		{
			return AudioClip.Create(name, 4410, 1, 44100, false);
		}
	}
}
