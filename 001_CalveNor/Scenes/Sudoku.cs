/*
 * Builds the Sudoku prefab as UI. Build makes a 1080 x 1920 root with the controller and a
 * 900-pixel board frame used as both origins. It adds a cell prefab from Cell, per-state colours,
 * the puzzle list read by List, the number pad, the four action buttons, a timer, a game-over
 * panel, a win animation and five lives with their particles. Cell and Bottone wire clicks through
 * persistent listeners named with nameof, so a renamed method is caught by the compiler. Numbers
 * starts every digit button disabled.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.TwoPlayers.Sudoku;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static CalveNor.Scenes.Make;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The Sudoku prefab, Games/sudoku: the controller with its board (Sudoku/Board, where the cells "row_column" are
	/// made), the number buttons (Sudoku/Numbers/1..9), the Hint, Notes, Undo and Erase buttons (Sudoku/Buttons/...),
	/// five lives, the game-over panel and the puzzles from Resources/sudoku.txt (one solution a line, a row a number).
	/// </summary>
	static class Sudoku
	{
		static void Register()
		{
			Resources.AddPrefab("Games/sudoku", Build);
		}

		static GameObject Build()
		{
			GameObject root = Ui("Sudoku", null, 1080f, 1920f);
			SudokuController controller = root.AddComponent<SudokuController>();
			controller.frame = (RectTransform)Ui("Board", root.transform, 900f, 900f).transform;
			controller.originLeft = controller.originRight = controller.frame;
			controller.cellPrefab = PlayerLoop.BuildPrefab(Cell);
			// There is one scheme for each of the five cell states.
			controller.colorSchemes = new[]
			{
				Scheme(CellState.Normal, Color.white, Color.blue), Scheme(CellState.Selected, Color.cyan, Color.blue),
				Scheme(CellState.GivenCell, new Color(0.9f, 0.9f, 0.9f), Color.black), Scheme(CellState.WrongCell, new Color(1f, 0.8f, 0.8f), Color.red),
				Scheme(CellState.NoHitbox, Color.grey, Color.black),
			};
			controller.sudokuList = List();
			controller.numbers = Numbers(root.transform);
			controller.buttons = Buttons(root.transform, controller);
			controller.timeText = Text("Time", root.transform, "");
			controller.gameOver = Ui("GameOver", root.transform);
			controller.gameOver.SetActive(false);
			controller.winAnimation = Ui("WinAnimation", root.transform).AddComponent<WinAnimation>();
			controller.particlePrefab = PlayerLoop.BuildPrefab(() => new GameObject("Particle", typeof(ParticleSystem)));
			controller.delayHint = 0.1f;
			controller.delayBetweenLayers = 0.1f;

			Transform lives = Ui("Lives", root.transform).transform;
			controller.livesObject = new GameObject[5];
			controller.liveParticles = new ParticleSystem[5];
			// Life i and particle i share an index in their two arrays.
			for (int i = 0; i < 5; i++)
			{
				controller.livesObject[i] = Ui("Life" + i, lives, 50f, 50f, typeof(Image));
				controller.liveParticles[i] = Ui("LifeParticle" + i, lives, 50f, 50f).AddComponent<ParticleSystem>();
			}
			foreach (string clip in new[] { "buttonSound", "setValueSound", "setWrongValueSound", "setNotesSound", "animationSound", "loseSound", "winSound" })
				Set(controller, clip, AudioClip.Create(clip, 4410, 1, 44100, false));
			return root;
		}

		static SudokuController.ColorScheme Scheme(CellState state, Color background, Color number)
		{
			return new SudokuController.ColorScheme { state = state, backgroundColor = background, numberColor = number };
		}

		// Each line: the solution's nine rows as numbers.
		static SudokuList List()
		{
			SudokuList list = ScriptableObject.CreateInstance<SudokuList>();
			// Lines are split on '\n' with empty entries dropped, so a trailing newline adds no
			// puzzle. A '\r' left by Windows line endings still parses, since int.Parse allows
			// trailing white space. Two spaces in a row, however, give an empty token, and
			// int.Parse throws FormatException, stopping the whole list.
			list.puzzles = Resources.Load<TextAsset>("sudoku").text.Split('\n', System.StringSplitOptions.RemoveEmptyEntries)
				.Select(line => new SudokuPuzzle { puzzleBits = line.Split(' ').Select(int.Parse).ToArray() }).ToArray();
			// The count is taken from the array just built, so the two always match.
			list.numberOfPuzzles = list.puzzles.Length;
			return list;
		}

		static GameObject Cell()
		{
			GameObject go = Ui("Cell", null, 100f, 100f);
			Cell cell = go.AddComponent<Cell>();
			cell.background = go.AddComponent<Image>();
			go.AddComponent<Button>().onClick.AddPersistentListener(cell, nameof(TwoPlayers.Sudoku.Cell.Click));
			cell.valueText = Text("Value", go.transform, "");
			cell.notes = Ui("Notes", go.transform).AddComponent<PossibleNumbers>();
			// Index d - 1 holds digit d in both the note values and their texts, so note 1 is at 0
			// and note 9 at 8.
			cell.notes.noteValues = new NoteValue[9];
			cell.notesText = new TMP_Text[9];
			for (int d = 1; d <= 9; d++)
			{
				cell.notesText[d - 1] = Text(d.ToString(), cell.notes.transform, d.ToString());
				cell.notes.noteValues[d - 1] = cell.notesText[d - 1].gameObject.AddComponent<NoteValue>();
				cell.notes.noteValues[d - 1].number = d;
				// Every note text starts hidden.
				cell.notesText[d - 1].gameObject.SetActive(false);
			}
			cell.givenSprites = Ui("Given", go.transform, 100f, 100f, typeof(Image)).AddComponent<GivenSprites>();
			cell.givenSprites.gameObject.SetActive(false);
			cell.cellHighlight = new Color(0.9f, 0.9f, 1f);
			cell.cellFocused = new Color(0.8f, 0.8f, 1f);
			return go;
		}

		// Disabled at first: Setup turns on each number that can be chosen.
		static SudokuNumbers Numbers(Transform parent)
		{
			SudokuNumbers numbers = Ui("Numbers", parent).AddComponent<SudokuNumbers>();
			Image[] backgrounds = new Image[9];
			TMP_Text[] texts = new TMP_Text[9];
			Button[] buttons = new Button[9];
			ParticleSystem[] particles = new ParticleSystem[9];
			for (int i = 0; i < 9; i++)
			{
				GameObject go = Ui((i + 1).ToString(), numbers.transform, 100f, 100f);
				backgrounds[i] = go.AddComponent<Image>();
				buttons[i] = go.AddComponent<Button>();
				// Only the Button component is disabled, so the digit's image and text still show.
				buttons[i].enabled = false;
				texts[i] = Text("Text", go.transform, (i + 1).ToString());
				particles[i] = Ui("Particle", go.transform).AddComponent<ParticleSystem>();
			}
			Set(numbers, "numberBackgrounds", backgrounds);
			Set(numbers, "numberTexts", texts);
			Set(numbers, "numberButtons", buttons);
			Set(numbers, "numberParticles", particles);
			// There are four schemes, one per pairing of isAvailable and isInNotesMode.
			// Unavailable digits get a clear number colour, so only their grey background shows.
			numbers.colorSchemes = new List<SudokuNumbers.ColorScheme>
			{
				new SudokuNumbers.ColorScheme { isAvailable = true, isInNotesMode = false, backgroundColor = Color.white, numberColor = Color.blue },
				new SudokuNumbers.ColorScheme { isAvailable = true, isInNotesMode = true, backgroundColor = Color.white, numberColor = Color.grey },
				new SudokuNumbers.ColorScheme { isAvailable = false, isInNotesMode = false, backgroundColor = Color.grey, numberColor = Color.clear },
				new SudokuNumbers.ColorScheme { isAvailable = false, isInNotesMode = true, backgroundColor = Color.grey, numberColor = Color.clear },
			}.ToArray();
			return numbers;
		}

		static SudokuButtons Buttons(Transform parent, SudokuController controller)
		{
			SudokuButtons buttons = Ui("Buttons", parent).AddComponent<SudokuButtons>();
			// Each call also fills that button's icon and background fields through its out
			// parameters.
			buttons.hint = Bottone("Hint", buttons, controller, nameof(SudokuController.Hint), out buttons.hintIcon, out buttons.hintBackground);
			buttons.notes = Bottone("Notes", buttons, controller, nameof(SudokuController.SetNotes), out buttons.notesIcon, out buttons.notesBackground);
			buttons.undo = Bottone("Undo", buttons, controller, nameof(SudokuController.Undo), out buttons.undoIcon, out buttons.undoBackground);
			buttons.clear = Bottone("Erase", buttons, controller, nameof(SudokuController.Erase), out buttons.clearIcon, out buttons.clearBackground);
			// notesImage is the same Image as notesIcon.
			buttons.notesImage = buttons.notesIcon;
			buttons.notesActive = Ui("Active", buttons.notes.transform);
			buttons.hintLoading = Ui("Loading", buttons.hint.transform);
			buttons.hintLoaded = Ui("Loaded", buttons.hint.transform);
			// Active icons and the active notes image are blue and inactive ones grey, while
			// backgrounds stay white in both states.
			buttons.iconActive = buttons.notesImageColorActive = Color.blue;
			buttons.iconInactive = buttons.notesImageColorNormal = Color.grey;
			buttons.backgroundActive = buttons.backgroundInactive = Color.white;
			return buttons;
		}

		static Bottone Bottone(string name, SudokuButtons parent, SudokuController controller, string method, out Image icon, out Image background)
		{
			GameObject go = Ui(name, parent.transform, 100f, 100f);
			background = go.AddComponent<Image>();
			// Clicking the Button calls the named method on the controller, not on the Bottone.
			go.AddComponent<Button>().onClick.AddPersistentListener(controller, method);
			icon = Ui("Icon", go.transform, 80f, 80f).AddComponent<Image>();
			Bottone bottone = go.AddComponent<Bottone>();
			bottone.elementi = new List<Bottone.Elemento>();
			// The Bottone starts with no elements, set active and interactable.
			Set(bottone, "attivo", true);
			Set(bottone, "interactable", true);
			return bottone;
		}
	}
}
