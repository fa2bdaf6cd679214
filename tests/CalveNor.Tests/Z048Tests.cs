using System.Reflection;
using CalveNor.Games.Z048;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	public class Z048Tests : Sandbox
	{
		static Z048Controller Start(out GameObject game)
		{
			game = Object.Instantiate(Resources.Load<GameObject>("Games/z048"));
			PlayerLoop.Run(0.5f);
			return game.GetComponent<Z048Controller>();
		}

		static Z048GameModel Model(Z048Controller c) =>
			(Z048GameModel)typeof(Z048Controller).GetField("gameState", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);

		static int[,] Shown(GameObject game)
		{
			int[,] shown = new int[4, 4];
			foreach (Block b in game.GetComponentsInChildren<Block>())
				if (b.node != null)
					shown[b.node.boardXY.x, b.node.boardXY.y] = b.value;
			return shown;
		}

		[Fact]
		public void KeysSlideMergeAndScore()
		{
			Z048Controller c = Start(out GameObject game);
			Z048GameModel model = Model(c);
			model.field = new int[,] { { 2, 2, 0, 0 }, { 0, 0, 0, 0 }, { 4, 0, 0, 4 }, { 0, 0, 0, 0 } };
			c.GetType().GetMethod("ApplyGameState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { model.field });
			HostInput.Key(KeyCode.DownArrow);
			PlayerLoop.Run(5f);
			System.Console.WriteLine(Z048GameLogic.ArrToString(model.field) + " / " + Z048GameLogic.ArrToString(Shown(game)) + " score " + model.Score);
			Assert.Equal(4, model.field[0, 0]);
			Assert.Equal(8, model.field[2, 0]);
			Assert.Equal(12, model.Score);
			Assert.Equal(model.field, Shown(game));
		}
	}
}
