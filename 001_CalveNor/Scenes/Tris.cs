/*
 * Builds the Tris prefab from code and registers Build under Games/tris. Build adds ControllerTris
 * to the root and fills its fields: camera, grid parent, two PoolSystem objects that share the
 * Segni container, nine cell objects whose TrisTrigger and Button point back at the controller,
 * and one hidden line plus one Tripletta per entry of Triplette. The controller's griglia and
 * posizioniGriglia arrays share the cell index i, and its righeBianche and tripletteDaControllare
 * arrays share the triple index t.
 */
using CalveNor.NPlayers.Tris;
using CalveNor.Shared.NPlayers;
using UnityEngine;
using UnityEngine.UI;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Tris prefab: a 3x3 grid of tappable cells (Tris/Griglia/Cella0..8, row by row from the top), X and O
	/// pools, and a win line per triple (Tris/Righe/Riga0..7: rows, columns, diagonals).
	/// </summary>
	static class Tris
	{
		const float Passo = 300f;
		/// <summary>
		/// An entry's index t is also its Riga t and the indice of its Tripletta, so reordering
		/// entries changes which line belongs to which triple.
		/// </summary>
		static readonly int[][] Triplette =
		{
			new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 6, 7, 8 },
			new[] { 0, 3, 6 }, new[] { 1, 4, 7 }, new[] { 2, 5, 8 },
			new[] { 0, 4, 8 }, new[] { 2, 4, 6 },
		};

		static void Register()
		{
			Resources.AddPrefab("Games/tris", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("Tris");
			root.AddComponent<AtmosRef>();
			ControllerTris controller = root.AddComponent<ControllerTris>();
			controller.scoreToWin = 3;
			controller.differenceOfScoreForExtremeDifficulty = 3;
			controller.tempoAttesa = 0.5f;
			controller.botStartAtCenterPercentage = 0.5f;
			controller.telecamera = Make.Child(root, "Camera").AddComponent<Camera>();
			controller.trisTransform = Make.Child(root, "Griglia").transform;
			controller.containerSegni = Make.Child(root, "Segni").transform;
			controller.pool_X = Pool(root, "PoolX", "X", controller.containerSegni);
			controller.pool_O = Pool(root, "PoolO", "O", controller.containerSegni);
			Make.Child(root, "Audio").AddComponent<AudioManager>().numeroCanali = 2;
			controller.suonoSegno = AudioClip.Create("Segno", 0, 1, 44100, false);
			controller.suonoRigaBianca = AudioClip.Create("RigaBianca", 0, 1, 44100, false);

			controller.posizioniGriglia = new Transform[9];
			controller.griglia = new ControllerTris.Cella[9];
			for (int i = 0; i < 9; i++)
			{
				GameObject cella = Make.Child(controller.trisTransform.gameObject, "Cella" + i);
				// Column i % 3 and row i / 3 shift by Passo from the centre 540,960, and y falls
				// as rows go down: cell 0 sits at 240,1260, cell 4 at 540,960 and cell 8 at
				// 840,660.
				cella.transform.position = new Vector3(540f + (i % 3 - 1) * Passo, 960f - (i / 3 - 1) * Passo);
				cella.AddComponent<SpriteRenderer>();
				TrisTrigger trigger = cella.AddComponent<TrisTrigger>();
				trigger.controllerTris = controller;
				trigger.numeroCella = i;
				// The click goes to OnTap on this cell's own trigger, which holds the controller
				// and the numeroCella set just above.
				cella.AddComponent<Button>().onClick.AddPersistentListener(trigger, nameof(TrisTrigger.OnTap));
				controller.posizioniGriglia[i] = cella.transform;
				controller.griglia[i] = new ControllerTris.Cella { indiceCella = i };
			}

			GameObject righe = Make.Child(root, "Righe");
			controller.righeBianche = new GameObject[Triplette.Length];
			controller.tripletteDaControllare = new ControllerTris.Tripletta[Triplette.Length];
			for (int t = 0; t < Triplette.Length; t++)
			{
				controller.righeBianche[t] = Make.Child(righe, "Riga" + t);
				controller.righeBianche[t].AddComponent<SpriteRenderer>();
				controller.righeBianche[t].SetActive(false);
				// These are new Cella objects that carry only indiceCella and are separate from
				// the entries of griglia.
				ControllerTris.Cella[] celle = new ControllerTris.Cella[3];
				for (int c = 0; c < 3; c++)
					celle[c] = new ControllerTris.Cella { indiceCella = Triplette[t][c] };
				controller.tripletteDaControllare[t] = new ControllerTris.Tripletta { indice = t, celle = celle };
			}
			return root;
		}

		static PoolSystem Pool(GameObject root, string name, string segno, Transform container)
		{
			PoolSystem pool = Make.Child(root, name).AddComponent<PoolSystem>();
			pool.prefab = Make.Child(pool.gameObject, segno);
			pool.prefab.AddComponent<SpriteRenderer>();
			pool.prefab.SetActive(false);
			pool.numeroOggetti = 5;
			pool.disattivaOggettiPool = true;
			pool.container = container;
			return pool;
		}
	}
}
