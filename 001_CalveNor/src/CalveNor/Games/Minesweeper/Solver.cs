using System.Collections.Generic;
using CalveNor.Games.Minesweeper.Engine;

namespace CalveNor.Games.Minesweeper
{
	/// <summary>
	/// A dug cell and how many of its neighbours are flagged and how many are still covered.
	/// </summary>
	public class Node
	{
		public int x, y;
		public int flagged, unflagged;

		public Node(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// A move: what to do (op) on which cells.
	/// </summary>
	public struct Turn
	{
		public List<Node> nodes;
		public NodeOperation op;

		public Turn(List<Node> nodes, NodeOperation op)
		{
			this.nodes = nodes;
			this.op = op;
		}
	}

	/// <summary>
	/// The board's size and mine count, as the solver knows them.
	/// </summary>
	public class State
	{
		public int width, height, mineCount;

		public State(int width, int height, int mineCount)
		{
			this.width = width;
			this.height = height;
			this.mineCount = mineCount;
		}
	}

	/// <summary>
	/// Works only from what the player can see: dug cells' numbers and the flags.
	/// </summary>
	public class Solver
	{
		public class FirstPass
		{
			public List<Node> covereds = new List<Node>();
		}

		private readonly State state;
		private readonly List<Node> nodes;
		private readonly CellType?[,] knownType;

		public Solver(State state, List<Node> nodes, CellType?[,] knownType)
		{
			this.state = state;
			this.nodes = nodes;
			this.knownType = knownType;
		}

		/// <summary>
		/// One covered cell to dig: a sure one when the numbers prove it (a number whose mines are all
		/// known), else the covered cell least likely to be a mine. Flags count as mines.
		/// </summary>
		public FirstPass Solve1()
		{
			FirstPass fp = new FirstPass();
			bool[,] mines = new bool[state.width, state.height];
			int knownMines = 0;
			for (int x = 0; x < state.width; x++)
				for (int y = 0; y < state.height; y++)
					if (knownType[x, y] == CellType.FLAG)
					{
						mines[x, y] = true;
						knownMines++;
					}

			bool changed = true;
			while (changed)
			{
				changed = false;
				foreach (Node n in nodes)
				{
					if (!IsNumber(n, out int number))
						continue;
					List<Node> covered = Covered(n, mines, out int found);
					if (covered.Count == 0)
						continue;
					if (found == number)
					{
						fp.covereds.Add(covered[0]);
						return fp;
					}
					if (number - found == covered.Count)
					{
						foreach (Node c in covered)
							mines[c.x, c.y] = true;
						knownMines += covered.Count;
						changed = true;
					}
				}
			}

			// No sure cell: each covered cell's risk is the highest its numbered neighbours give it,
			// or the share of mines left among the covered cells when no number touches it.
			int unknown = 0;
			for (int x = 0; x < state.width; x++)
				for (int y = 0; y < state.height; y++)
					if (knownType[x, y] == null && !mines[x, y])
						unknown++;
			float[,] risk = new float[state.width, state.height];
			for (int x = 0; x < state.width; x++)
				for (int y = 0; y < state.height; y++)
					risk[x, y] = unknown > 0 ? (state.mineCount - knownMines) / (float)unknown : 1f;
			foreach (Node n in nodes)
			{
				if (!IsNumber(n, out int number))
					continue;
				List<Node> covered = Covered(n, mines, out int found);
				foreach (Node c in covered)
					if (risk[c.x, c.y] < (number - found) / (float)covered.Count)
						risk[c.x, c.y] = (number - found) / (float)covered.Count;
			}

			Node best = null;
			for (int x = 0; x < state.width; x++)
				for (int y = 0; y < state.height; y++)
					if (knownType[x, y] == null && !mines[x, y] && (best == null || risk[x, y] < risk[best.x, best.y]))
						best = new Node(x, y);
			if (best != null)
				fp.covereds.Add(best);
			return fp;
		}

		private bool IsNumber(Node n, out int number)
		{
			CellType? type = knownType[n.x, n.y];
			number = type == null ? 0 : (int)type.Value;
			return type != null && type.Value <= CellType.EIGHT;
		}

		// The neighbours of n that are covered and not known mines; found counts the known mines.
		private List<Node> Covered(Node n, bool[,] mines, out int found)
		{
			List<Node> covered = new List<Node>();
			found = 0;
			for (int x = n.x - 1; x <= n.x + 1; x++)
				for (int y = n.y - 1; y <= n.y + 1; y++)
				{
					if (x < 0 || y < 0 || x >= state.width || y >= state.height || (x == n.x && y == n.y))
						continue;
					if (mines[x, y])
						found++;
					else if (knownType[x, y] == null)
						covered.Add(new Node(x, y));
				}
			return covered;
		}
	}
}
