namespace CalveNor.NPlayers.Tris
{
	using CalveNor.Shared.NPlayers;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class ControllerTris : LevelController
	{
		public enum TipoTris
		{
			/// <summary>
			/// Being first, VUOTO is the enum's default, so a newly created Cella holds VUOTO until
			/// something sets it.
			/// </summary>
			VUOTO,
			X,
			O
		}

		/// <summary>
		/// Serializable so Unity can store and edit these inside the controller's inspector arrays.
		/// </summary>
		[Serializable]
		public class Tripletta
		{
			public int indice;
			public Cella[] celle;
			/// <summary>
			/// Private and not marked SerializeField, so Unity does not save it and it stays null
			/// unless code assigns it.
			/// </summary>
			private ControllerTris controllerTris;

			public bool IsVinto(Player player)
			{
				return false;
			}

			public int PuoVincere(Player player)
			{
				return 0;
			}

			public int PuoBloccare(Player player)
			{
				return 0;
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

		/// <summary>
		/// Unity limits the inspector slider to 0–1, so this is a fraction: 0.25 stands for 25%.
		/// </summary>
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

		private bool cpuIsPlaying => false;

		public override void Start()
		{
		}

		public override void Initialize()
		{
		}

		public void RiempiCella(int numeroCella, TipoTris tipoTris)
		{
		}

		public override void TurnTimerCompleted()
		{
		}

		private int ControllaSeVinto(Player player)
		{
			return 0;
		}

		private bool ControllaSePareggio()
		{
			return false;
		}

		private void VittoriaTris(int triplettaVittoria)
		{
		}

		private void CambiaTurno()
		{
		}

		private bool IsGrigliaPiena()
		{
			return false;
		}

		private void Resetta()
		{
		}

		private void TurnoCPU()
		{
		}

		private int ControllaSePuoiVincereCPU()
		{
			return 0;
		}

		private int ControllaSePuoiBloccare()
		{
			return 0;
		}

		private bool BotCanPlayOnCenterAtTheStart()
		{
			return false;
		}

		private int MettilaDoveVuoi()
		{
			return 0;
		}
	}
}
