/*
 * Runs a tic-tac-toe match between Red (X) and Blue (O), played by two people or by a person
 * against the CPU. Taps and turn timeouts fill a cell through RiempiCella, which places a pooled
 * sign and then either ends the round with a win, schedules a new round on a draw, or passes the
 * turn. CambiaTurno and NuovoRound schedule TurnoCPU with Invoke after tempoAttesa whenever the
 * CPU is to move. Each Tripletta reads the shared griglia through a back-reference that Initialize
 * sets, so Initialize must run before any triple is checked. canTap gates human input and is false
 * on the CPU's turns and between rounds.
 */
namespace CalveNor.NPlayers.Tris
{
	using CalveNor.Shared.NPlayers;
	using Lorraria;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class ControllerTris : LevelController
	{
		public enum TipoTris
		{
			VUOTO,
			X,
			O
		}

		/// <summary>
		/// indice is also the index into righeBianche that VittoriaTris lights up, so each triple's
		/// indice must match the position of its white line.
		/// </summary>
		[Serializable]
		public class Tripletta
		{
			public int indice;
			public Cella[] celle;
			internal ControllerTris controllerTris;

			public bool IsVinto(Player player)
			{
				foreach (Cella cella in celle)
				{
					if (controllerTris.griglia[cella.indiceCella].contenuto != Segno(player))
						return false;
				}
				return true;
			}

			/// <summary>
			/// The empty cell that completes the triple when the player holds the other two, else -1.
			/// </summary>
			public int PuoVincere(Player player)
			{
				// Example: cells X, X, empty return the empty cell's index for Red; X, X, O leave
				// vuota at -1, and X, O, empty give propri 1, so both return -1.
				int propri = 0;
				int vuota = -1;
				foreach (Cella cella in celle)
				{
					TipoTris contenuto = controllerTris.griglia[cella.indiceCella].contenuto;
					if (contenuto == Segno(player))
						propri++;
					else if (contenuto == TipoTris.VUOTO)
						vuota = cella.indiceCella;
				}
				return propri == 2 ? vuota : -1;
			}

			/// <summary>
			/// The empty cell where the player stops the opponent's triple, else -1.
			/// </summary>
			public int PuoBloccare(Player player)
			{
				// Runs the win check for the opponent, so the cell returned is exactly the one the
				// opponent would complete.
				return PuoVincere(player.Invert());
			}
		}

		[Serializable]
		public class Cella
		{
			public TipoTris contenuto;
			public int indiceCella;
		}

		public Player turno;
		public float tempoAttesa;

		[Range(0f, 1f)]
		public float botStartAtCenterPercentage;

		public Camera telecamera;
		public Transform trisTransform;
		public Transform containerSegni;
		public PoolSystem pool_X;
		public PoolSystem pool_O;

		public Transform[] posizioniGriglia;
		public GameObject[] righeBianche;
		public Cella[] griglia;

		public Tripletta[] tripletteDaControllare;

		public List<GameObject> listaSegni;

		[Header("Sounds")]
		public AudioClip suonoSegno;

		public AudioClip suonoRigaBianca;

		[ButtonInspector("Resetta", null, 0f, 1f, 1.25f, false, false, false)]
		[SerializeField]
		private bool inspector_bottone_35;

		private Tween tweenColore;
		private Player currentPlayer;
		private float botDifficulty;

		/// <summary>
		/// The CPU always plays Blue; in a two-player match this is never true.
		/// </summary>
		private bool cpuIsPlaying => isVsComputer && turno == Player.Blue;

		/// <summary>
		/// Red plays X, Blue (the CPU or the friend) plays O.
		/// </summary>
		public static TipoTris Segno(Player player)
		{
			return player == Player.Red ? TipoTris.X : TipoTris.O;
		}

		public override void Start()
		{
			base.Start();
		}

		public override void Initialize()
		{
			base.Initialize();
			SetControlliCPU(isVsComputer);
			CalculateDifficulty();
			foreach (Tripletta tripletta in tripletteDaControllare)
				tripletta.controllerTris = this;
			Resetta();
			turno = gameView.GetNextStartingPlayer();
			currentPlayer = turno;
			gameView.ChangeTurn(currentPlayer);
			canTap = !cpuIsPlaying;
			if (cpuIsPlaying)
				Invoke(nameof(TurnoCPU), tempoAttesa);
		}

		public void RiempiCella(int numeroCella, TipoTris tipoTris)
		{
			griglia[numeroCella].contenuto = tipoTris;
			PoolSystem pool = tipoTris == TipoTris.X ? pool_X : pool_O;
			GameObject segno = pool.Istanzia(posizioniGriglia[numeroCella].position);
			listaSegni.Add(segno);
			suonoSegno.Play();

			// turno is still the player who just placed the sign, because CambiaTurno runs only
			// after the win and draw checks.
			int triplettaVittoria = ControllaSeVinto(turno);
			if (triplettaVittoria >= 0)
			{
				VittoriaTris(triplettaVittoria);
			}
			else if (ControllaSePareggio())
			{
				// The turn is not changed here; NuovoRound does that after the delay.
				canTap = false;
				Invoke(nameof(NuovoRound), tempoAttesa);
			}
			else
			{
				CambiaTurno();
			}
		}

		/// <summary>
		/// When a human player's timer runs out, a random free cell is filled for them; nothing
		/// happens on the CPU's turn or while input is off.
		/// </summary>
		public override void TurnTimerCompleted()
		{
			if (!cpuIsPlaying && canTap)
				RiempiCella(MettilaDoveVuoi(), Segno(turno));
		}

		/// <summary>
		/// The index of the triple the player filled, or -1.
		/// </summary>
		private int ControllaSeVinto(Player player)
		{
			foreach (Tripletta tripletta in tripletteDaControllare)
			{
				if (tripletta.IsVinto(player))
					return tripletta.indice;
			}
			return -1;
		}

		private bool ControllaSePareggio()
		{
			return IsGrigliaPiena() && ControllaSeVinto(Player.Red) < 0 && ControllaSeVinto(Player.Blue) < 0;
		}

		private void VittoriaTris(int triplettaVittoria)
		{
			canTap = false;
			righeBianche[triplettaVittoria].SetActive(true);
			suonoRigaBianca.Play();
			IncreasePlayerScore(turno, 1d, true, null, tempoAttesa);
			// Once the player's score reaches scoreToWin, no new round is scheduled.
			if (GetPlayerScoreAsDouble(turno) < scoreToWin)
				Invoke(nameof(NuovoRound), tempoAttesa);
		}

		/// <summary>
		/// After a won or drawn round the grid is cleared and the other player starts.
		/// </summary>
		private void NuovoRound()
		{
			Resetta();
			CambiaTurno();
		}

		private void CambiaTurno()
		{
			turno = turno.Invert();
			currentPlayer = turno;
			gameView.ChangeTurn(currentPlayer);
			canTap = !cpuIsPlaying;
			if (cpuIsPlaying)
				Invoke(nameof(TurnoCPU), tempoAttesa);
		}

		private bool IsGrigliaPiena()
		{
			foreach (Cella cella in griglia)
			{
				if (cella.contenuto == TipoTris.VUOTO)
					return false;
			}
			return true;
		}

		private void Resetta()
		{
			foreach (Cella cella in griglia)
				cella.contenuto = TipoTris.VUOTO;
			// Only the grid, the signs and the white lines are cleared; turno is left for
			// CambiaTurno to advance.
			pool_X.DisattivaTutti();
			pool_O.DisattivaTutti();
			listaSegni.Clear();
			foreach (GameObject riga in righeBianche)
				riga.SetActive(false);
		}

		/// <summary>
		/// The CPU wins if it can, else (as often as its difficulty says) blocks, else may open in the
		/// centre, else plays any free cell.
		/// </summary>
		private void TurnoCPU()
		{
			// The difficulty is the chance of blocking: at 0 the CPU never blocks, at 1 it always
			// blocks a pending line.
			botDifficulty = difficultyCalculated;
			int cella = ControllaSePuoiVincereCPU();
			if (cella < 0 && UnityEngine.Random.value < botDifficulty)
				cella = ControllaSePuoiBloccare();
			if (cella < 0 && BotCanPlayOnCenterAtTheStart())
				cella = 4;
			if (cella < 0)
				cella = MettilaDoveVuoi();
			RiempiCella(cella, Segno(turno));
		}

		private int ControllaSePuoiVincereCPU()
		{
			foreach (Tripletta tripletta in tripletteDaControllare)
			{
				int cella = tripletta.PuoVincere(turno);
				if (cella >= 0)
					return cella;
			}
			return -1;
		}

		private int ControllaSePuoiBloccare()
		{
			foreach (Tripletta tripletta in tripletteDaControllare)
			{
				int cella = tripletta.PuoBloccare(turno);
				if (cella >= 0)
					return cella;
			}
			return -1;
		}

		/// <summary>
		/// On its first sign of the round, with the centre free, the CPU takes the centre with
		/// probability botStartAtCenterPercentage.
		/// </summary>
		private bool BotCanPlayOnCenterAtTheStart()
		{
			int segni = 0;
			foreach (Cella cella in griglia)
			{
				if (cella.contenuto != TipoTris.VUOTO)
					segni++;
			}
			// At most one sign means the grid is empty or holds only the opponent's opening sign.
			return segni <= 1 && griglia[4].contenuto == TipoTris.VUOTO && UnityEngine.Random.value < botStartAtCenterPercentage;
		}

		private int MettilaDoveVuoi()
		{
			List<int> vuote = new List<int>();
			foreach (Cella cella in griglia)
			{
				if (cella.contenuto == TipoTris.VUOTO)
					vuote.Add(cella.indiceCella);
			}
			// With int bounds Random.Range excludes the upper bound, so every free cell can be
			// picked; at least one free cell is needed.
			return vuote[UnityEngine.Random.Range(0, vuote.Count)];
		}
	}
}
