// Stand-in for UnityEngine.Grid: unit cells laid out from the object's origin, moved, scaled and turned with its transform.
namespace UnityEngine
{
	public partial class Grid : Behaviour
	{
		public Vector3Int WorldToCell(Vector3 worldPosition)
		{
			Vector3 p = transform.InverseTransformPoint(worldPosition);
			return new Vector3Int(Mathf.FloorToInt(p.x), Mathf.FloorToInt(p.y), Mathf.FloorToInt(p.z));
		}

		public Vector3 GetCellCenterWorld(Vector3Int position)
		{
			return transform.TransformPoint(new Vector3(position.x + 0.5f, position.y + 0.5f, position.z));
		}
	}
}
