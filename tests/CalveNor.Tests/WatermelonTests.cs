/*
 * Checks Watermelon from its prefab, with UnityEngine.Random seeded to 7 before each instance
 * loads the game. InPlay reads the private allBalls set by reflection. Put places a fruit by
 * writing its index and its coordinates times 100 into a Base64Writer, then passing the reader to
 * the private DeserializeFruit, which hands the fruit back in args[1].
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalveNor.Games.Watermelon;
using CalveNor.SyviRex;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Watermelon from its prefab: fruits dropped by taps across the top, merging as they touch.</summary>
	public class WatermelonTests : Sandbox
	{
		GameObject game;
		WatermelonGame w;

		public WatermelonTests()
		{
			Random.InitState(7);
			Load();
		}

		void Load()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/watermelon"));
			w = game.GetComponent<WatermelonGame>();
			PlayerLoop.Run(0.5f);
		}

		HashSet<Fruit> InPlay => (HashSet<Fruit>)typeof(WatermelonGame).GetField("allBalls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w);

		// A fruit in play at a place, read in as a saved game's fruit is.
		Fruit Put(int index, float x, float y)
		{
			Base64Writer writer = new Base64Writer();
			writer.Write(index);
			writer.Write((int)(x * 100));
			writer.Write((int)(y * 100));
			object[] args = { new Base64Reader(writer.GetBase64String()), null, true, false };
			typeof(WatermelonGame).GetMethod("DeserializeFruit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(w, args);
			return (Fruit)args[1];
		}

		void Tap(string place)
		{
			HostInput.Tap(game.transform.Find(place).gameObject);
			PlayerLoop.Run(1.5f);
		}

		[Fact]
		public void TappedFruitsMergeScoreAndPileUpToGameOver()
		{
			// Drops at Drop3 until the game ends or 60 taps pass; merges must have made a fruit
			// above index 4.
			for (int i = 0; i < 60 && !w.ended; i++)
				Tap("Drop3");
			PlayerLoop.Run(5f);
			Assert.True(w.score > 0);
			Assert.Contains(InPlay, f => f.index > 4);
			Assert.True(w.ended);
			Assert.False(w.gameWon);
			Assert.True(game.transform.Find("BoardFull").gameObject.activeSelf);
		}

		[Fact]
		public void TwoEqualFruitsThatTouchBecomeOneOfTheNextSize()
		{
			// Two index 2 fruits placed so they touch merge into one index 3 and score 6.
			Put(2, 500f, 420f);
			Put(2, 540f, 540f);
			PlayerLoop.Run(2f);
			Assert.Equal(new[] { 3 }, InPlay.Select(f => f.index));
			Assert.Equal(6, w.score);
		}

		[Fact]
		public void UnequalFruitsStayApart()
		{
			Put(2, 500f, 420f);
			Put(3, 540f, 560f);
			PlayerLoop.Run(2f);
			Assert.Equal(new[] { 2, 3 }, InPlay.Select(f => f.index).OrderBy(i => i));
			Assert.Equal(0, w.score);
		}

		[Fact]
		public void AFruitAboveTheTopLineTooLongEndsTheGame()
		{
			// Six index 10 fruits stack up from y 600 in steps of 250, alternating x 380 and 700,
			// and reach above the top line. The game is not over after 3 seconds but is over after
			// 7.
			for (int i = 0; i < 6; i++)
				Put(10, i % 2 == 0 ? 380f : 700f, 600f + i * 250f);
			PlayerLoop.Run(3f);
			Assert.False(w.ended);
			PlayerLoop.Run(4f);
			Assert.True(w.ended);
		}

		[Fact]
		public void AGameInProgressIsSavedAndUndoTakesBackADrop()
		{
			Tap("Drop1");
			Tap("Drop5");
			Assert.Equal(2, InPlay.Count);
			// Destroying the game and loading a new prefab restores both drops; Undo then removes
			// one.
			Object.Destroy(game);
			PlayerLoop.Frame();
			Load();
			Assert.Equal(2, InPlay.Count);
			HostInput.Tap(game.transform.Find("Undo").gameObject);
			PlayerLoop.Run(0.5f);
			Assert.Single(InPlay);
		}
	}
}
