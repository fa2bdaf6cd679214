using System;
using System.Collections.Generic;
using System.Linq;
using CalveNor.SyviRex;
using UnityEngine;

namespace CalveNor.Games.Z248
{
	/// <summary>
	/// The board: cols × rows nodes under this object, row 0 at the top, and queries over the blocks on them.
	/// </summary>
	public class Z248Grid : MonoBehaviour
	{
		public int rows;
		public int cols;
		public float cellSize = 1f;
		readonly List<Node> nodes = new List<Node>();

		// Makes the nodes afresh, row by row from the top, telling each one as it is made.
		public void CreateGrid(Action<Node> onCreated)
		{
			foreach (Node old in nodes)
				Destroy(old.gameObject);
			nodes.Clear();
			for (int y = 0; y < rows; y++)
				for (int x = 0; x < cols; x++)
				{
					Node node = new GameObject("Node" + x + "_" + y).AddComponent<Node>();
					node.transform.SetParent(transform, false);
					node.transform.localPosition = new Vector3((x - (cols - 1) / 2f) * cellSize, ((rows - 1) / 2f - y) * cellSize);
					node.BoardXY = new Vector2Int(x, y);
					node.row = y;
					nodes.Add(node);
					onCreated(node);
				}
		}

		public Node GetNodeAtPos(int x, int y) => GetNodeAtPos(new Vector2Int(x, y));

		public Node GetNodeAtPos(Vector2Int pos) => nodes.Find(n => n.BoardXY == pos);

		// From the bottom row up.
		public List<Node> GetInverseNodeList() => Enumerable.Reverse(nodes).ToList();

		public List<T> GetInverseList<T>() where T : Block => GetInverseNodeList().Where(n => !n.IsEmpty()).Select(n => (T)n.OccupiedBlock).ToList();

		public List<T> GetGroup<T>(Predicate<T> match) where T : Block => GetInverseList<T>().FindAll(match);

		// The blocks of at least the value, within distance of near (anywhere without one).
		public List<T> GetGroupGreaterOrEqual<T>(double value, int distance, T near, bool group) where T : Block =>
			GetGroup<T>(b => b.number >= value && (near == null || Distance(b.node, near.node) <= distance));

		public T GetHighest<T>(List<T> blocks, Func<T, double> valueOf) => blocks.MaxElement(valueOf);

		// Nodes touch when they are side by side or corner to corner.
		public static int Distance(Node a, Node b) => Math.Max(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y));

		// Stuck: a full board where no block touches one of its own value, so no chain can start.
		public bool AreWeStuck() => nodes.All(a => !a.IsEmpty() && !nodes.Any(b => b != a && !b.IsEmpty() && Distance(a, b) == 1 && a.OccupiedBlock.number == b.OccupiedBlock.number));
	}
}
