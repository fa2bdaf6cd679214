namespace CalveNor.NPlayers.Tris
{
	using UnityEngine;

	public class TrisTrigger : MonoBehaviour
	{
		public ControllerTris controllerTris;
		public int numeroCella;

		/// <summary>
		/// Public so input code can call it; numeroCella picks the cell.
		/// </summary>
		public void OnTap()
		{
		}
	}
}
