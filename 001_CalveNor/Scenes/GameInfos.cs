/*
 * Keeps a table of every game's id, English title and flag setter, and builds GameInfo assets from
 * it. Ids yields the ids in table order. Make finds a row by id, creates the ScriptableObject,
 * fills the fields shared by all games and then runs that row's setter. Text turns each title into
 * a single-language StringaTradotta asset. Menu order and each game's flags live only in this
 * table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.OfflineGames.Game;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The GameInfo asset of every game, in the menu's order: one row per game with its id (the name of its folder and
	/// prefab), English title and the flags its code reads. A game's helper adjusts its own row.
	/// </summary>
	internal static class GameInfos
	{
		/// <summary>
		/// Ids returns games in this order. Each setter runs after id is assigned, so g.id +
		/// "_difficulty" gives connect4_difficulty for the first row. Rows that never set
		/// difficultyKey, such as dotsBoxes, mancala and dama, leave it at its default.
		/// </summary>
		static readonly (string id, string title, Action<GameInfo> set)[] rows =
		{
			("connect4", "Connect 4", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("z248", "2248", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("z048", "2048", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("solitaire", "Solitaire", g => { g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("tris", "Tic Tac Toe", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("freecell", "FreeCell", g => { g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("blockPuzzle", "Block Puzzle", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("cardParty", "Card Party", g => { g.difficultyKey = g.id + "_difficulty"; }),
			("ludo", "Ludo", g => { g.isTwoPlayer = true; g.difficultyKey = g.id + "_difficulty"; }),
			("waterSort", "Water Sort", g => { g.isLevelBased = true; g.difficultyKey = g.id + "_difficulty"; }),
			("battleship", "Battleship", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("dotsBoxes", "Dots and Boxes", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; }),
			("hearts", "Hearts", g => { g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("mancala", "Mancala", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; }),
			("pingPong", "Ping Pong", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("pool", "Pool", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("slidingPuzzle", "Sliding Puzzle", g => { g.isLevelBased = true; g.difficultyKey = g.id + "_difficulty"; }),
			("chessPuzzles", "Chess Puzzles", g => { g.isLevelBased = true; }),
			("flow", "Flow", g => { g.isLevelBased = true; g.difficultyKey = g.id + "_difficulty"; }),
			("hangman", "Hangman", g => { g.hasLanguage = true; g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("minesweeper", "Minesweeper", g => { g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("simon", "Simon", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("snake2", "Snake", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("watermelon", "Watermelon", g => { g.hasSinglePlayerScoreWithHighScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("wordfinder", "Word Finder", g => { g.hasLanguage = true; g.isLevelBased = true; g.difficultyKey = g.id + "_difficulty"; }),
			("wordle", "Wordle", g => { g.hasLanguage = true; g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("chess2", "Chess", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("dama", "Checkers", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; }),
			("flappyDunk", "Flappy Dunk", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; }),
			("memory", "Memory", g => { g.isTwoPlayer = true; g.hasTwoPlayerScore = true; }),
			("sudoku", "Sudoku", g => { g.hasStreakAsScore = true; g.difficultyKey = g.id + "_difficulty"; }),
			("tapMatch", "Tap Match", g => { g.isLevelBased = true; }),
		};

		/// <summary>Every game id, in the menu's order.</summary>
		internal static IEnumerable<string> Ids => rows.Select(r => r.id);

		/// <summary>A new GameInfo asset for the game, as its row sets it.</summary>
		internal static GameInfo Make(string id)
		{
			(string id, string title, Action<GameInfo> set) row = rows.First(r => r.id == id);
			// The lookup above uses First, so an id not in rows throws InvalidOperationException,
			// and a repeated id resolves to its first row.
			GameInfo info = ScriptableObject.CreateInstance<GameInfo>();
			info.name = id;
			// id must be set before row.set runs, because the setters build difficultyKey from
			// g.id.
			info.id = id;
			info.includeInRelease = true;
			info.title = Text(row.title);
			// The description reuses the title's English text, but as a separate asset from the
			// title's.
			info.description = Text(row.title);
			// Scenes.Make is spelled out because, inside this class, Make names this class's own
			// method, which hides the Make class.
			info.graphicIconsSingle = new[] { Scenes.Make.Sprite(id) };
			// The setter runs last, so a row can overwrite any field set above, includeInRelease
			// included.
			row.set(info);
			return info;
		}

		static StringaTradotta Text(string english)
		{
			StringaTradotta text = ScriptableObject.CreateInstance<StringaTradotta>();
			// The text holds only the English translation.
			text.listaTraduzioni = new[] { new Traduzione { lingua = SystemLanguage.English, testo = english } };
			return text;
		}
	}
}
