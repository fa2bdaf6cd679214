using UnityEngine;

namespace CalveNor.NPlayers.PingPong
{
	// Namespace: CalveNor.NPlayers.PingPong
	public class Collisore : MonoBehaviour
	{
		// Fields
		public TipoCollisore tipoCollisore; // 0x18

		// The ball touching this zone tells it which zone it met.
		private void OnTriggerEnter(Collider other)
		{
			Pallina pallina = other.GetComponent<Pallina>();
			if (pallina != null)
				pallina.Collisione(tipoCollisore);
		}
	}

	// Namespace: CalveNor.NPlayers.PingPong
	public enum TipoCollisore
	{
		// Fields
		RacchettaNord = 0,
		RacchettaSud = 1,
		/// <summary>
		/// Tells apart the two paddles and the table so a collision can be routed by what was
		/// struck.
		/// </summary>
		Tavolo = 2,
		CampoCentroNord,
		CampoCentroSud,
		RetinaFacciataNord,
		RetinaFacciataSud,
		CampoBloccoNord,
		CampoBloccoSud,
		CampoSbagliatoNord,
		CampoSbagliatoSud,
		RetinaToccanteNord,
		RetinaToccanteSud,
	}
}
