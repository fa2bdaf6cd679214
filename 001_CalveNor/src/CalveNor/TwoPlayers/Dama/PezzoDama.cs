/*
 * Holds one checkers piece's owner, king flag and per-turn move flags, which ControllerDama sets
 * and reads. It colours its sprite by owner, switches the crown and selection markers, and asks
 * the controller to clear its tile when it dies.
 */
using UnityEngine;
using CalveNor.Shared.NPlayers; //necessario per Player

namespace CalveNor.TwoPlayers.Dama
{
    public class PezzoDama : MonoBehaviour
	{
		public Player player;
		public Color coloreRosso;
		public Color coloreBlu;

		public SpriteRenderer sprite;
		public GameObject corona;
		public GameObject selettore;

		public bool isKing;		//diventa re
		public bool puoMangiare;
		public bool puoMuoversi;

		public ControllerDama controller;

		public bool IsPedinaRossa => player == Player.Red;
		public bool IsPedinaBlu => player == Player.Blue;

		public void Inizializza(Player giocatore, ControllerDama controller)
		{
			player = giocatore;
			this.controller = controller;
			isKing = false;
			sprite.color = player == Player.Red ? coloreRosso : coloreBlu;
		}

		public void Seleziona()
		{
			selettore.SetActive(true);
		}

		public void Deseleziona()
		{
			selettore.SetActive(false);
		}

		//rendi visibile la pedina obbligatoria
		public void SegnaComeObbligatorio()
		{
			corona.SetActive(true);
		}

		//spegni la pedina obbligatoria
		public void RimuoviSelezioneObbligatoria()
		{
			// A king keeps its crown shown; a plain piece hides it.
			corona.SetActive(isKing);
		}

		//diventa re
		public void Promuovi()
		{
			isKing = true;
			corona.SetActive(true);
		}

		//lascia la sua casella
		public void Muori()
		{
			// The piece must still be on a tile, because GetSquare returns null otherwise.
			controller.GetSquare(pezzo: this).CancellaPedina();
		}
	}
}
