/*
 * Forwards a tap on one cell to ControllerTris, filling it with the current player's sign only
 * while taps are allowed and the cell is empty.
 */
namespace CalveNor.NPlayers.Tris
{
	using UnityEngine;

	public class TrisTrigger : MonoBehaviour
	{
		public ControllerTris controllerTris;
		public int numeroCella;

		public void OnTap()
		{
			if (controllerTris.canTap && controllerTris.griglia[numeroCella].contenuto == ControllerTris.TipoTris.VUOTO)
				controllerTris.RiempiCella(numeroCella, ControllerTris.Segno(controllerTris.turno));
		}
	}
}
