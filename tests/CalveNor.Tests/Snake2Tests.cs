using System.Linq;
using CalveNor.Games.Snake2;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>Snake from its prefab, steered by swipes on its swipe area.</summary>
	public class Snake2Tests : Sandbox
	{
		readonly GameObject game;
		readonly SnakeGame snake;
		readonly Transform head;

		public Snake2Tests()
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/snake2"));
			snake = game.GetComponent<SnakeGame>();
			head = game.transform.Find("Grid/Head");
			PlayerLoop.Frame();
		}

		void Swipe(Vector2 dir) => HostInput.Drag(game.transform.Find("Swipe").gameObject, new Vector3(540f, 960f) + (Vector3)(dir * 300f));

		Vector2 Head => head.localPosition;

		Vector2[] Body => game.transform.Find("Grid").Cast<Transform>().Where(t => t.name.StartsWith("Segment") && t.gameObject.activeSelf).Select(t => (Vector2)t.localPosition).ToArray();

		Transform FoodObject => game.transform.Find("Grid").Cast<Transform>().First(t => t.name.StartsWith("Food") && t.gameObject.activeSelf);

		Vector2 Food => FoodObject.localPosition;

		// Runs frames until the head has moved to another cell (and a physics step more, for what it ran into) or the run is over.
		int Steps;

		void Step()
		{
			Steps++;
			Vector2 from = Head;
			for (int i = 0; i < 120 && Head == from && !snake.ended; i++)
				PlayerLoop.Frame();
			PlayerLoop.Run(0.05f);
		}

		[Fact]
		public void SwipesSteerTheSnakeToTheFoodItGrowsThenAWallEndsTheRun()
		{
			Assert.Equal(Vector2.zero, Head);
			Assert.Equal(new[] { new Vector2(0, -1), new Vector2(0, -2) }, Body);
			Vector2 food = Food;
			// Towards the food a cell at a time, never straight back into the body (it starts facing up).
			Vector2 dir = Vector2.up;
			for (bool moving = false; snake.score == 0 && !snake.ended && Steps < 60; moving = true)
			{
				Vector2 d = food - Head;
				Vector2 want = d.x != 0 && new Vector2(Mathf.Sign(d.x), 0) != -dir ? new Vector2(Mathf.Sign(d.x), 0)
					: d.y != 0 && new Vector2(0, Mathf.Sign(d.y)) != -dir ? new Vector2(0, Mathf.Sign(d.y)) : new Vector2(dir.y, dir.x);
				if (want != dir || !moving)
					Swipe(dir = want);
				Step();
			}
			Assert.Equal(1, snake.score);
			Assert.NotEqual(food, Food);
			Assert.DoesNotContain(Food, Body.Append(Head));
			// A turn towards the middle, then straight on to the wall.
			Vector2 tail = Body.Last();
			Swipe(dir.x != 0 ? new Vector2(0, Head.y <= 0 ? 1 : -1) : new Vector2(Head.x <= 0 ? 1 : -1, 0));
			Step();
			Assert.Equal(3, Body.Length);
			Assert.Equal(tail, Body.Last()); // the new segment keeps the cell the tail left

			while (!snake.ended && Steps < 80)
				Step();
			Assert.True(snake.ended);
			Assert.False(snake.gameWon);
			Assert.True(Mathf.Abs(Head.x) == 5 || Mathf.Abs(Head.y) == 7);
		}

		[Fact]
		public void TheSnakeWaitsForASwipeThenMovesThreeCellsASecondWithItsBodyFollowing()
		{
			FoodObject.localPosition = new Vector3(-5f, -7f); // out of the way
			PlayerLoop.Run(1f);
			Assert.Equal(Vector2.zero, Head);

			Swipe(Vector2.right);
			Step();
			PlayerLoop.Run(0.9f);
			Assert.Equal(new Vector2(3, 0), Head);
			Assert.Equal(new[] { new Vector2(2, 0), new Vector2(1, 0) }, Body);

			Step();
			Swipe(Vector2.up);
			Step();
			Assert.Equal(new Vector2(4, 1), Head);
			Assert.Equal(new[] { new Vector2(4, 0), new Vector2(3, 0) }, Body);
		}

		[Fact]
		public void TurningBackIntoTheBodyEndsTheRun()
		{
			Swipe(Vector2.down);
			Step();

			Assert.True(snake.ended);
			Assert.Equal(Vector2.zero, Head);
			Assert.Equal(0, snake.score);
		}
	}
}
