/*
 * Holds the cell size and gives the world-space shift of each board when three or more players
 * place their boards around a centre.
 */
using System;
using UnityEngine;

namespace CalveNor.NPlayers.Battleship
{
	[Serializable]
	public class BattleshipDifficultySettings
	{
		public float CellSize = 1f;

		public Vector2 GetOffset(int boardIndex)
		{
			if (ControllerBattleship.Settings.Players < 3
			    || ControllerBattleship.Settings.Players == 3 && boardIndex == 2)
			{
				return Vector2.zero;
			}

			// One board's span is 8 cells plus three paddings. With CellSize 1 and a padding of
			// 0.5, size is 9.5 and offsetSize is 19.
			float size = 8 * CellSize + 3 * ControllerBattleship.BoardPadding * CellSize;
			float offsetSize = 2 * size;
			Vector2 offset;
			switch (boardIndex)
			{
				case 0:
					offset = new Vector2(0, offsetSize);
					break;
				case 1:
					// Board 0 sits straight up. Boards 1 and 2 sit at x = ±offsetSize/√3 and y =
					// -offsetSize/2, which gives (±10.97, -9.5) for offsetSize 19.
					offset = new Vector2(offsetSize / Mathf.Sqrt(3), -offsetSize / 2);
					break;
				case 2:
					offset = new Vector2(-offsetSize / Mathf.Sqrt(3), -offsetSize / 2);
					break;
				default:
					return Vector2.zero;
			}

			return offset;
		}
	}
}
