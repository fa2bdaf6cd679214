/*
 * Checks Word Finder through the menu and from its prefab. Spell presses the key of the first
 * letter and drags through the positions of the rest, and KeyOf takes the first key with the given
 * letter. Grid renders the top-left 3 by 3 as three rows separated by '/'. Progress is read from
 * the NextLevel panel and the keys' letters.
 */
using System.Collections.Generic;
using System.Linq;
using CalveNor.Games.Wordfinder;
using TMPro;
using UnityEngine;
using Xunit;
using WordfinderGame = CalveNor.Games.Wordfinder.Wordfinder;

namespace CalveNor.Tests
{
	/// <summary>Word Finder: drag across the letter keys to spell the crossword's words. Level 1 is CAT, ACT (down) and AT.</summary>
	public class WordfinderTests : Sandbox
	{
		GameObject game;

		void Prefab()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/wordfinder"));
			PlayerLoop.Run(1f);
		}

		Key KeyOf(char c) => game.GetComponentsInChildren<Key>().First(k => k.letter == c);

		// The crossword's top-left 3 by 3 as shown, rows from the top: '.' a hidden cell, ' ' an empty one.
		string Grid => string.Join("/", Enumerable.Range(0, 3).Select(y => new string(Enumerable.Range(0, 3).Select(x =>
		{
			Transform t = game.transform.Find("Canvas/Grid/Row" + y + "/Tile" + x);
			return t.gameObject.activeSelf ? t.Find("Letter").GetComponent<TMP_Text>().text[0] : '.';
		}).ToArray())));

		void Spell(string word)
		{
			HostInput.Drag(KeyOf(word[0]).gameObject, word.Skip(1).Select(c => KeyOf(c).transform.position).ToArray());
			PlayerLoop.Run(1f);
		}

		void Tap(string path)
		{
			HostInput.Tap(game.transform.Find(path).gameObject);
			PlayerLoop.Run(1f);
		}

		[Fact]
		public void LevelCompletedFromTheMenuWithAWrongWordAHintAndAShuffleThenTheNextLevel()
		{
			game = GamesFromMenu.Start("wordfinder");
			PlayerLoop.Run(1f);
			Assert.Equal("001", GamesFromMenu.Text("Main/Game/UI/TopBar/Level/Text"));
			// TAC is refused. CAT across the top row and ACT down the middle column then fill
			// their tiles, sharing the A.
			Assert.Equal("   /. ./  .", Grid);
			Spell("TAC");
			Assert.Equal("   /. ./  .", Grid);
			Spell("CAT");
			Spell("ACT");
			Assert.Equal("CAT/.C./ T.", Grid);
			// The hint reveals the A of AT on the bottom row, and Shuffle leaves the set of key
			// positions the same.
			Tap("Canvas/Hint");
			Assert.Equal("CAT/.C./AT.", Grid);
			List<Vector3> before = game.GetComponentsInChildren<Key>().Select(k => k.transform.position).ToList();
			Tap("Canvas/Shuffle");
			List<Vector3> after = game.GetComponentsInChildren<Key>().Select(k => k.transform.position).ToList();
			Assert.Equal(before.OrderBy(p => p.x).ThenBy(p => p.y), after.OrderBy(p => p.x).ThenBy(p => p.y));
			Spell("AT");
			Assert.True(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);

			Tap("Canvas/NextLevel/Next");
			Assert.False(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);
			// Level 2 starts with a new grid and the keys D, O and G.
			Assert.Equal("   / . /.. ", Grid);
			Assert.Equal("DOG", new string(game.GetComponentsInChildren<Key>().Select(k => k.letter).ToArray()));
		}

		string GuessText => game.transform.Find("Canvas/Guess").GetComponent<TMP_Text>().text;

		[Fact]
		public void AFoundWordFillsItsTilesOnceAndAnUnknownOneIsRefused()
		{
			Prefab();
			string start = Grid;
			// A refused word changes no tile and leaves the guess text empty. Spelling CAT twice
			// fills it once and does not end the level.
			Spell("TAC");
			Assert.Equal(start, Grid);
			Assert.Equal("", GuessText);
			Spell("CAT");
			Assert.Equal("CAT", Grid.Substring(0, 3));
			string found = Grid;
			Spell("CAT");
			Assert.Equal(found, Grid);
			Assert.False(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);
		}

		[Fact]
		public void TheCrosswordPlacesWordsAcrossAndDownFromTheTop()
		{
			Prefab();
			// The three entries give a 3 by 3 grid with key letters CAT. Placing them records CAT
			// and AT across and ACT down, with indexOriginal following the entries' order.
			Crossword cw = Crossword.CreateFromPuzzle(new List<string> { "CAT,0,2,1,0", "ACT,1,2,0,-1", "AT,0,0,1,0" });
			Assert.Equal((3, 3), (cw.width, cw.height));
			Assert.Equal("CAT", cw.KeyLetters);
			List<WordPlacement> placed = new List<WordPlacement>();
			game.GetComponentInChildren<CrosswordGrid>().PlaceCrosswordIntoGrid(cw, false, placed);
			Assert.Equal(new[] { (true, 0, 0), (false, 0, 1), (true, 0, 2) }, placed.Select(w => (w.horiz, w.index, w.indexOriginal)));
			Assert.Equal("   /. ./  .", Grid);
		}

		[Fact]
		public void TheLevelEndsWhenEveryWordIsFoundAndTheNextOneIsSaved()
		{
			Prefab();
			// The level finishes only once the third word is found, in any order; after Next, a
			// reloaded prefab starts level 2.
			Spell("CAT");
			Spell("AT");
			Assert.False(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);
			Spell("ACT");
			Assert.True(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);
			Tap("Canvas/NextLevel/Next");
			Object.Destroy(game);
			PlayerLoop.Run(0.5f);
			Prefab();
			Assert.Equal("DOG", new string(game.GetComponentsInChildren<Key>().Select(k => k.letter).ToArray()));
		}

		[Fact]
		public void ALevelLeftAtItsEndOffersTheNextOneOnReturn()
		{
			// Leaving after the last word but before Next brings the NextLevel panel back on
			// reload.
			Prefab();
			Spell("CAT");
			Spell("AT");
			Spell("ACT");
			Object.Destroy(game);
			PlayerLoop.Run(0.5f);
			Prefab();
			Assert.True(game.transform.Find("Canvas/NextLevel").gameObject.activeSelf);
			Tap("Canvas/NextLevel/Next");
			Assert.Equal("DOG", new string(game.GetComponentsInChildren<Key>().Select(k => k.letter).ToArray()));
		}

		[Fact]
		public void ARestartPlaysTheSameLevelAgain()
		{
			Prefab();
			Spell("CAT");
			// TryRestart reports success, and the CAT found earlier is cleared while the keys stay
			// CAT.
			Assert.True(game.GetComponent<WordfinderGame>().TryRestart());
			PlayerLoop.Run(1f);
			// Only the hint an easy level starts with.
			Assert.Equal(1, Grid.Count(char.IsLetter));
			Assert.Equal("CAT", new string(game.GetComponentsInChildren<Key>().Select(k => k.letter).ToArray()));
		}
	}
}
