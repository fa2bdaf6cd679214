// Stand-in for UnityEngine.Grid: cells of cellSize laid out from the object's origin, moved, scaled and turned with its transform.
namespace UnityEngine
{
	public partial class Grid : Behaviour
	{
		public Vector3 cellSize = Vector3.one;

		public Vector3Int WorldToCell(Vector3 worldPosition)
		{
			Vector3 p = transform.InverseTransformPoint(worldPosition);
			return new Vector3Int(Mathf.FloorToInt(p.x / cellSize.x), Mathf.FloorToInt(p.y / cellSize.y), Mathf.FloorToInt(p.z / cellSize.z));
		}

		public Vector3 GetCellCenterWorld(Vector3Int position)
		{
			return transform.TransformPoint(new Vector3((position.x + 0.5f) * cellSize.x, (position.y + 0.5f) * cellSize.y, (position.z + 0.5f) * cellSize.z));
		}
	}
}
