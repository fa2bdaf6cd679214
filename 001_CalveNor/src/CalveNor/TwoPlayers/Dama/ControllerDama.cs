/*
 * Runs a two-player checkers game on an 8×8 grid of Casella tiles. Initialize indexes the child
 * tiles by coordinates, spawns pieces from a pool and starts Red's turn. Each turn, IniziaTurno
 * works out which of the current player's pieces can move or take, and marks the ones that can
 * take. If nothing can move, it credits the opponent. Taps go through OnTap, SelectPiece and
 * MovePiece: MovePiece captures the jumped piece and promotes on the far row, then either keeps
 * the same piece in hand for another jump or calls FineTurno, which flips turno through
 * CambiaTurno and calls IniziaTurno again. Pieces are found by walking the active children of the
 * pieces transform, and a piece's tile by scanning the board, so the two must stay in step.
 * Against the computer, Blue's turns go through TurnoComputer, which asks CheckersEngine for a
 * move and replays it along the same selection and move path.
 */
using System.Collections.Generic;
using CalveNor.SyviRex;
using UnityEngine;
using UnityEngine.Events;
using CalveNor.Shared;
using CalveNor.Shared.NPlayers;

namespace CalveNor.TwoPlayers.Dama {
	public class ControllerDama : LevelControllerExt {

		/// <summary>
		/// Player to move; set to Red in Initialize and flipped only in CambiaTurno.
		/// </summary>
		public Player turno;
		/// <summary>
		/// Scelta while the player is choosing a piece; PedinaInMano while a piece is held and
		/// OnTap waits for a tap on a highlighted tile.
		/// </summary>
		public StatoDelGioco statoDelGioco;
		
		/// <summary>
		/// Indexed [x, y] by each tile's own coordinates; a coordinate with no tile stays null, and
		/// GetSquare and GeneraPezzi would then throw when they read it.
		/// </summary>
		public Casella[,] scacchiera;
		
		/// <summary>
		/// Tiles currently highlighted as destinations; OnTap matches a tapped marker to one of
		/// them by local position, and RemoveHighlightedBoxes replaces the list with an empty one.
		/// </summary>
		public List<Casella> listaCaselleEvidenziate;
		public PoolSystem poolEvidenziatori;
		public PoolSystem poolPezzi;

		/// <summary>
		/// Incremented in GeneraPezzo and decremented in KillPiece; a zero on either side makes
		/// FineTurno award the game and makes OnTap ignore further taps.
		/// </summary>
		[ReadOnly]
		public int numeroPezziRossi;	//dei pezzi ancora dentro alla scacchiera
		[ReadOnly]
		public int numeroPezziBlu;
		/// <summary>
		/// Piece currently in hand; cleared at the start of every turn, so TurnoComputer's IndexOf
		/// gives -1 until a piece has been selected.
		/// </summary>
		[ReadOnly]
		public PezzoDama pezzoSelezionato;
		/// <summary>
		/// Counts calls to CambiaTurno; TurnoComputer compares it before and after a move to tell
		/// whether the turn has already passed.
		/// </summary>
		[ReadOnly]
		public int numeroTurno;
		
		[Header("References")]
		public AudioClip suonoMangiato;
		public AudioClip[] suonoMosso;
		public AudioClip suonoSelezionato;
		public AudioClip suonoPromosso;
		
		public Camera telecamera;

		public DamaUI mUI;
		public GeneralManager generalManager = new GeneralManager();
		public HierarchyManager hierarchyManager = new HierarchyManager();
		
		/// <summary>
		/// Set when a move captures, or after a promotion that is allowed to continue; MovePiece
		/// reads it to decide whether the same piece keeps moving, and CambiaTurno clears it.
		/// </summary>
		bool haMangiato;
		/// <summary>
		/// Rebuilt by IniziaTurno at each turn start; SelectPiece refuses any piece not in it.
		/// </summary>
		private List<PezzoDama> piecesEligibleToMove;
		/// <summary>
		/// Both flags are read from the persisted game settings in Start, so they stay fixed for
		/// the whole game.
		/// </summary>
		private bool takesForced;
		private bool canContinueMoveAfterPromotion;

		private SmartToast haveToTakeToast;
		private SmartToast haveToKeepTakingToast;

		/// <summary>
		/// Locked in Start and restarted at each turn start and each turn change.
		/// </summary>
		private Timer timeSinceLastMove;

		[SerializeField]
		private JTransition endTurnRed;
		[SerializeField]
		private JTransition endTurnBlue;
		private bool hidingButton;

		/// <summary>
		/// True on small frames: a 900×600 frame gives true because its width is under 1000, while
		/// 1200×600 gives false.
		/// </summary>
		public bool ShowHaveToKeepTakingToastWhenThinking {
			get {
				return SyviRexFunc.HorizontalFrameSize < 1000 ||
					SyviRexFunc.VerticalFrameSize < 500;
			}
		}

		public int HaveToKeepTakingToastThinkingLimit {
			get {
				return 60;
			}
		}

		/// <summary>
		/// Adds the turn count and both piece counts to the base tracking data. Keys with the same
		/// names are overwritten.
		/// </summary>
		protected override void FillTrackingInf(Dictionary<string, object> inf) {
			base.FillTrackingInf(inf);
			inf["turns"] = numeroTurno;
			inf["redPieces"] = numeroPezziRossi;
			inf["bluePieces"] = numeroPezziBlu;
		}

		/// <summary>
		/// IniziaTurno uses the toasts and the timer created here, so Start must run before
		/// Initialize starts the first turn.
		/// </summary>
		public override void Start() {
			base.Start();

			haveToTakeToast = mUI.ASmartToast();
			haveToTakeToast.overlay.Close();
			haveToKeepTakingToast = mUI.ASmartToast();
			haveToKeepTakingToast.overlay.Close();

			timeSinceLastMove = generalManager.AddTimer();
			timeSinceLastMove.IsLocked = true;

			// With the fill at zero, Update will not count down; it hides a button only while its
			// transition is shown.
			endTurnRed.SmartBtn.filler.fillAmount = 0;
			endTurnBlue.SmartBtn.filler.fillAmount = 0;
			HideButton(endTurnRed);
			HideButton(endTurnBlue);

			// Forced takes and continuing after promotion come from the saved checker settings.
			takesForced = GameSettingsPersist.Instance.GetCheckerTake();
			canContinueMoveAfterPromotion = GameSettingsPersist.Instance.GetCheckerPromote();
		}

		//costruisci la scacchiera dalle caselle, genera i pezzi e inizia il primo turno (Rosso)
		public override void Initialize() {
			base.Initialize();

			// A fresh array on each Initialize. A tile with a repeated coordinate overwrites the
			// earlier one, and one outside 0..7 throws.
			scacchiera = new Casella[8, 8];
			// Without the includeInactive argument, GetComponentsInChildren skips inactive
			// objects, so every tile must be active when the board is built.
			foreach (Casella casella in GetComponentsInChildren<Casella>()) {
				scacchiera[casella.coordinates.x, casella.coordinates.y] = casella;
			}
			// The view refresh shows whose turn it is.
			mUI.mainView.onAggiorna = () => gameView.ChangeTurn(turno);
			GeneraPezzi();
			turno = Player.Red;
			IniziaTurno();
		}

		/// <summary>
		/// Only tiles where x + y is even get a piece: (0,0) and (1,1) qualify, (1,0) does not. The
		/// row is chosen by the tile's local y against the ±442 limits. Tiles between those limits
		/// get no piece, and their giocatore is left as it was.
		/// </summary>
		public void GeneraPezzi() {
			//per tutte le caselle
			for (int x = 0; x < scacchiera.GetLength(dimension: 0); x++) {
				for (int y = 0; y < scacchiera.GetLength(dimension: 1); y++) {
					//solo le caselle scure
					if ((x + y) % 2 != 0) {
						continue;
					}
					//se è rossa e v >
					if (scacchiera[x, y].transform.localPosition.y >= 442.0000f) {
						scacchiera[x, y].giocatore = Player.Red;
						GeneraPezzo(casella: scacchiera[x, y], giocatore: Player.Red);
					}
					//se è blu e v < 
					else if (scacchiera[x, y].transform.localPosition.y <= -442.0000f) {
						scacchiera[x, y].giocatore = Player.Blue;
						GeneraPezzo(casella: scacchiera[x, y], giocatore: Player.Blue);
					}
				}
			}
		}

		/// <summary>
		/// The piece is parented under the pieces transform because GetAllPieces finds pieces only
		/// there. It is counted for its side, and it is activated last, after placement and
		/// scaling.
		/// </summary>
		private void GeneraPezzo(Casella casella, Player giocatore) {
			PezzoDama pedina;
			pedina = poolPezzi.Ottieni().GetComponent<PezzoDama>();

			pedina.Inizializza(giocatore: giocatore, controller: this);

			pedina.gameObject.transform.SetParent(hierarchyManager.piecesTransform);
			casella.AggiungiPedina(pezzo: pedina);
			if (giocatore == Player.Red) {
				numeroPezziRossi++;
			} else {
				numeroPezziBlu++;
			}
			pedina.gameObject.transform.localScale = new Vector3(x: 39f, y: 39f, z: 39f); //adatta la pedina nella casella
			pedina.gameObject.SetActive(true);
		}

		/// <summary>
		/// Returns null for any coordinate outside 0..7, which is how Diagonale and InBounds detect
		/// the board edge.
		/// </summary>
		public Casella TrovaCasella(Vector2Int coordinate) {
			Casella casellaToReturn;
			casellaToReturn = null;

			//se non è fuori x o y
			if (!IsCoordinataFuoriDallaScacchiera(coordinata: coordinate)) {
				casellaToReturn = scacchiera[coordinate.x, coordinate.y];
			}

			return casellaToReturn;
		}

		/// <summary>
		/// Example: (8,3) and (-1,0) are outside; (7,0) and (0,7) are inside.
		/// </summary>
		public bool IsCoordinataFuoriDallaScacchiera(Vector2Int coordinata) {
			bool resultToReturn;
			// Callers step up to two tiles past the edge (Diagonale with ±2).
			resultToReturn = coordinata.x < 0 || coordinata.y < 0 || coordinata.x > 7 || coordinata.y > 7;

			return resultToReturn;
		}

		/// <summary>
		/// Starts the turn for turno and is the only place where piecesEligibleToMove and the
		/// puoMuoversi and puoMangiare flags are rebuilt. A player with no movable piece loses
		/// here, and the method returns before the timer and the computer turn.
		/// </summary>
		public void IniziaTurno() {
			Debug.Log("IniziaTurno");

			mUI.mainView.AggiornaView();

			RimuoviSegnaliniObbligatori();
			pezzoSelezionato = null;

			// Clears the flags left over from this player's previous turn before recomputing them.
			foreach (PezzoDama p in GetPiecesForPlayer(giocatore: turno)) {
				p.puoMangiare = false;
				p.puoMuoversi = false;
			}

			//controllo se ha mosse disponibili
			piecesEligibleToMove = new List<PezzoDama>{ };
			// A piece counts as eligible if it has any destination; puoMangiare is then set only
			// for eligible pieces.
			foreach (PezzoDama p in GetPiecesForPlayer(giocatore: turno)) {
				if (CanPieceBeMoved(pezzo: p)) {
					p.puoMuoversi = true;
					p.puoMangiare = CanPieceTake(pezzo: p);

					piecesEligibleToMove.Add(item: p);
				}
			}

			if (piecesEligibleToMove.Count > 0) {
				//tutti i pezzi che possono mangiare
				List<PezzoDama> pieces = new List<PezzoDama>{ };
				foreach (PezzoDama pedina in GetPiecesForPlayer(giocatore: turno)) {
					//se è del giocatore giusto e può muoversi allora ok
					if (pedina.player == turno && pedina.puoMuoversi && pedina.puoMangiare) {
						pieces.Add(item: pedina);
					}
				}

				//se esiste almeno un pezzo che può mangiare allora segnalali
				if (pieces.Count > 0) {
					// Each piece that can take is marked, and its crown object is switched on even
					// if it is not a king.
					foreach (PezzoDama piece in pieces) {
						SegnaPedinaComeObbligatoria(pezzo: piece);

						piece.corona.SetActive(true);
					}

					// && binds tighter than ||, so this reads as (Red to move and Blue has 12 or
					// fewer) or (Blue to move and Red has 12 or fewer).
					if (turno == Player.Red && numeroPezziBlu <= 12 || turno == Player.Blue && numeroPezziRossi <= 12) {
						haveToTakeToast.overlay.Show(title: Loc["haveToTake"]);
					}
				}
			}

			else {
				//nessuna mossa: perde chi deve muovere
				DichiaraVincitore(vincitore: turno == Player.Red ? Player.Blue : Player.Red);
				return;
			}

			timeSinceLastMove.Restart();

			// Against the computer, Blue's turn is played automatically, and OnTap ignores Blue's
			// taps.
			if (isVsComputer && turno == Player.Blue) {
				TurnoComputer();
			}
		}

		/// <summary>
		/// Only adds to the winner's score; the turn and state are left as they are.
		/// </summary>
		private void DichiaraVincitore(Player vincitore) {
			IncreasePlayerScore(player: vincitore);
		}

		// The computer plays Blue: the engine names the piece, MaybeDoCleverMove moves it after a
		// pause, and a capture that goes on is played the same way.
		private void TurnoComputer() {
			List<PezzoDama> pieces = GetAllPieces();
			CheckersEngine.MyEngine.GetBestMove(pieces: pieces, fileDiLog: CheckersEngine.MyEngine.fileDiLog, pezzoDaMuovere: pieces.IndexOf(item: pezzoSelezionato));
			if (CheckersEngine.MyEngine.bestMove == null) {
				FineTurno();
				return;
			}
			// Snapshot of the turn number. One second later TurnoComputer runs again only if the
			// turn has not passed, Blue still moves, a piece is still held and Red still has
			// pieces, which is the case of a capture that can go on.
			int turnoPrima = numeroTurno;
			// The engine's from square gives the piece to move. MaybeDoCleverMove waits at least
			// 0.8 s in total before playing it.
			MaybeDoCleverMove(pieceToMove: TrovaCasella(coordinate: CheckersEngine.MyEngine.bestMove.from).heldPiece, minDelay: 0.8f);
			mUI.AddActionFor(var: 1f, action: () => {
				if (numeroTurno == turnoPrima && turno == Player.Blue && pezzoSelezionato != null && numeroPezziRossi > 0) {
					TurnoComputer();
				}
			});
		}

		// A piece can take when one of its destinations is a jump, two rows away; a king never jumps.
		private bool CanPieceTake(PezzoDama pezzo) {
			foreach (Casella casella in GetAllTilesThatPieceCanMoveTo(pezzo: pezzo)) {
				// Example: from (3,2) to (5,4), |4 − 2| = 2, so the piece can take; a single step
				// gives 1.
				if (!pezzo.isKing && Mathf.Abs(casella.coordinates.y - GetSquare(pezzo: pezzo).coordinates.y) == 2) {
					return true;
				}
			}
			return false;
		}

		private void SegnaPedinaComeObbligatoria(PezzoDama pezzo) {
			pezzo.SegnaComeObbligatorio();
		}

		/// <summary>
		/// Destroys every child of the highlighters transform, which covers both the marks placed
		/// this turn and the pooled destination highlighters.
		/// </summary>
		private void RimuoviSegnaliniObbligatori() {
			//controlla tutti gli elementi di highlighters e distruggili
			for (int i = hierarchyManager.highlightersTransform.childCount - 1; i > -1; i--) {
				Destroy(obj: hierarchyManager.highlightersTransform.GetChild(i).gameObject);
			}
		}

		public void FineTurno() {
			// The win check comes first; when a side has no pieces left, the other side is
			// credited and the turn is not switched. For example, 0 red pieces gives the point to
			// Blue.
			if (numeroPezziRossi == 0 || numeroPezziBlu == 0) {
				DichiaraVincitore(vincitore: numeroPezziRossi == 0 ? Player.Blue : Player.Red);
				return;
			}
			Debug.Log("FineTurno");

			//chiudi sezioni gui
			RimuoviSegnaliniObbligatori();

			//cambia stato
			CambiaStato(stato: StatoDelGioco.Scelta);

			CambiaTurno();
		}

		/// <summary>
		/// The turn counter and haMangiato change before IniziaTurno, so the new player's first
		/// move starts without a pending capture.
		/// </summary>
		public void CambiaTurno() {
			Debug.Log("CambiaTurno");

			pezzoSelezionato = null;
			turno = turno == Player.Red ? Player.Blue : Player.Red;
			numeroTurno++;

			timeSinceLastMove.Restart();

			haMangiato = false;

			IniziaTurno();
		}

		/// <summary>
		/// Filters GetAllPieces by owner, so only active pieces under the pieces transform are
		/// returned.
		/// </summary>
		private List<PezzoDama> GetPiecesForPlayer(Player giocatore) {
			List<PezzoDama> listaPezziGiocatore;
			listaPezziGiocatore = new List<PezzoDama>{ };

			//prendi tutte le pedine
			foreach (PezzoDama pedina in GetAllPieces()) {
				if (pedina.player == giocatore) {
					listaPezziGiocatore.Add(item: pedina);
				}
			}

			return listaPezziGiocatore;
		}

		/// <summary>
		/// Pieces come back in child order. The engine receives this list and refers to pieces by
		/// index, so both calls must see the same order.
		/// </summary>
		private List<PezzoDama> GetAllPieces() {
			List<PezzoDama> pieces;
			pieces = new List<PezzoDama>{ };

			Transform piecesTransform = hierarchyManager.piecesTransform;
			int count = piecesTransform.childCount;

			for (int i = 0; i < count; i++) {
				if (piecesTransform.GetChild(i).gameObject.activeInHierarchy) {
					pieces.Add(item: piecesTransform.GetChild(i).GetComponent<PezzoDama>());
				}
			}

			return pieces;
		}

		/// <summary>
		/// Handles one tap: select a piece, move the held piece to a tapped marker, or drop the
		/// selection. Taps are ignored once a side has no pieces, and during the computer's turn.
		/// </summary>
		public void OnTap(Tocco tocco) {
			if (numeroPezziRossi == 0 || numeroPezziBlu == 0) {
				return;
			}
			//contro il computer il turno blu è suo
			if (isVsComputer && turno == Player.Blue) {
				return;
			}
			// Taps count only while the general timer runs and no countdown is on screen.
			if (!generalManager.generalTimer.isPaused && mUI.countdownController.displayedCountdown <= 0) {
				//se la pedina è diversa da null, se la pedina è del giocatore giusto, se non ha già selezionato allora seleziona
				if (tocco.gameObject.GetComponent<PezzoDama>() != null && tocco.gameObject.GetComponent<PezzoDama>().player == turno && pezzoSelezionato == null) {
					if (SelectPiece(pezzoToccato: tocco.gameObject.GetComponent<PezzoDama>())) {
						//prima deseleziona vecchio pezzo se c'era
						if (pezzoSelezionato != null) {
							pezzoSelezionato.Deseleziona();
						}

						pezzoSelezionato = tocco.gameObject.GetComponent<PezzoDama>();

						//evidenzia le caselle su cui poter muovere la pedina
						List<Casella> listaDaEvindenziare;
						listaDaEvindenziare = GetAllTilesThatPieceCanMoveTo(pezzo: pezzoSelezionato);
						HighlightBoxes(listaCaselleDaEvidenziare: listaDaEvindenziare);

						CambiaStato(stato: StatoDelGioco.PedinaInMano);
					}
				}
				//sennò se sta già osservando le mosse di un altro pezzo aspetta la destinazione
				else if (statoDelGioco == StatoDelGioco.PedinaInMano) {
					//se toccata è tipo circle
					bool toccatoSegno;
					// Markers are told apart by object name; a name containing "Circle" or
					// "Signal" counts as a tap on a destination.
					toccatoSegno = tocco.gameObject.name.Contains(value: "Circle") || tocco.gameObject.name.Contains(value: "Signal");

					//se sto toccando un segno
					if (toccatoSegno) {
						Casella destinazione;
						// Highlighters are placed at their tile's localPosition in HighlightBoxes,
						// so equal local positions pick the tile under the tapped marker; Find
						// returns null when none matches.
						destinazione = listaCaselleEvidenziate.Find(match: c => c.transform.localPosition == tocco.gameObject.transform.localPosition);
						Casella origine;
						origine = GetBoxInMiddle(
							casella1: GetSquare(pezzo: pezzoSelezionato),
							casella2: destinazione
						);

						// The move is made only when the destination is empty.
						if (destinazione.heldPiece == null) {
							// MovePiece leaves the state as the move left it: waiting for the next jump, or a new turn.
							MovePiece(pezzoDaMuovere: pezzoSelezionato, casellaDestinazione: destinazione);
						}
					}
				}
				//altrimenti resetta
				else {
					if (pezzoSelezionato != null) {
						pezzoSelezionato.Deseleziona();
					}
					pezzoSelezionato = null;
					CambiaStato(stato: StatoDelGioco.Scelta);
				}
			}
		}

		/// <summary>
		/// Closes any shown toast before deciding, then shows it again if the piece is refused.
		/// Example: with forced takes on, piece A can take and B cannot; tapping B returns false
		/// and brings back the "have to take" toast if it was open.
		/// </summary>
		private bool SelectPiece(PezzoDama pezzoToccato) {
			bool toReturn;
			bool takenToast, toKeepTakingToast;
			toReturn = false;

			takenToast = false;
			if (haveToTakeToast.overlay.IsShown) {
				haveToTakeToast.overlay.Close();
				takenToast = true;
			}
			toKeepTakingToast = false;
			if (haveToKeepTakingToast.overlay.IsShown) {
				haveToKeepTakingToast.overlay.Close();
				toKeepTakingToast = true;
			}

			if (piecesEligibleToMove.Contains(item: pezzoToccato)) {
				// With forced takes on, only a piece flagged puoMangiare may be chosen, or any when
				// none can take. With them off, any piece that can move is accepted.
				if (takesForced) {
					//se può mangiare allora ritorna true
					if (pezzoToccato.puoMangiare) {
						toReturn = true;
					}
					else {
						//altrimenti solo se nessun pezzo può mangiare
						toReturn = true;
						// Accepts a piece that cannot take only when no piece of the player to
						// move has puoMangiare set.
						foreach (PezzoDama p in GetPiecesForPlayer(giocatore: turno)) {
							if (p.puoMangiare) {
								toReturn = false;
								break;
							}
						}
					}
				}
				else {
					toReturn = true;
				}
			}

			if (!toReturn) {
				// The "keep taking" toast takes priority over the "have to take" one when both
				// were open.
				if (toKeepTakingToast) {
					haveToKeepTakingToast.overlay.Show(title: Loc["haveToKeepTaking"]);
				}
				else if (takenToast) {
					haveToTakeToast.overlay.Show(title: Loc["haveToTake"]);
				}
			}
			return toReturn;
		}

		/// <summary>
		/// Integer midpoint of the two coordinates. A jump (2,2)→(4,4) gives (3,3), the jumped
		/// tile. A step (2,2)→(3,3) gives (2,2), the start tile, because the division truncates. A
		/// king's slide (0,0)→(4,4) gives (2,2).
		/// </summary>
		private Casella GetBoxInMiddle(Casella casella1, Casella casella2) {
			Casella boxToReturn;
			//calcola la casella che si trova nel mezzo
			int x;
			int y;
			x = (casella1.coordinates.x + casella2.coordinates.x) / 2;
			y = (casella1.coordinates.y + casella2.coordinates.y) / 2;
			boxToReturn = TrovaCasella(
				coordinate: new Vector2Int(
					x: x,
					y: y
				)
			);
			return boxToReturn;
		}

		/// <summary>
		/// Captures the midpoint piece if there is one, moves the piece, then either promotes,
		/// keeps the piece in hand for another jump, or ends the turn.
		/// </summary>
		private void MovePiece(PezzoDama pezzoDaMuovere, Casella casellaDestinazione) {
			PezzoDama pieceToMove;
			pieceToMove = pezzoDaMuovere;

			Casella piece;
			Casella dest;
			piece = GetSquare(pezzo: pieceToMove);
			dest = casellaDestinazione;

			//calcola la casella che si trova nel mezzo
			Casella middle;
			middle = GetBoxInMiddle(casella1: piece, casella2: dest);

			//se nel mezzo c'è qualcosa muori (un passo semplice dà la casella di partenza)
			if (middle.heldPiece != null && middle != piece) {
				KillPiece(pezzo: middle.heldPiece);
				haMangiato = true;
			}

			//aggiorna il sistema dopo aver mosso
			piece.CancellaPedina();
			dest.AggiungiPedina(pezzo: pieceToMove);

			// Red promotes on row 7 and Blue on row 0, and kings are skipped; && binds tighter
			// than ||.
			if(turno == Player.Red && dest.coordinates.y == 7 && !pezzoDaMuovere.isKing || turno == Player.Blue && dest.coordinates.y == 0 && !pezzoDaMuovere.isKing) {
				//promuovilo
				PromotePiece(pezzo: pezzoDaMuovere);

				PezzoDama pieceAfter;
				// Reads the promoted piece back from its tile before testing whether it can go on.
				pieceAfter = GetSquare(pezzo: pezzoDaMuovere).heldPiece;
				// The turn ends unless the setting allows continuing and the new king has a
				// destination. If it may go on, haMangiato is set so that the next move is treated
				// as a continuation.
				if (!canContinueMoveAfterPromotion || pieceAfter == null || !CanPieceBeMoved(pezzo: pieceAfter)) {
					FineTurno();
				} else {
					haMangiato = true;
				}

			} else {
				//aggiorna la gui
				mUI.mainView.AggiornaView();
				// Recomputed from the new tile, so it tells whether a further jump is open from
				// here.
				pieceToMove.puoMangiare = CanPieceTake(pezzo: pieceToMove);

				//se ha mangiato e non può ancora mangiare allora finisci il turno
				if (haMangiato && !pieceToMove.puoMangiare && pieceToMove.puoMuoversi) {
					FineTurno();
				}
				else {
					//se ha mangiato e può ancora mangiare allora aggiorna anche statodelgioco
					if (haMangiato && pieceToMove.puoMangiare) {
						List<Casella> listaDaEvindenziare;
						listaDaEvindenziare = GetAllTilesThatPieceCanMoveTo(pieceToMove);
						HighlightBoxes(listaDaEvindenziare);

						CambiaStato(StatoDelGioco.PedinaInMano);
					}
					else {
						//fine turno
						FineTurno();
					}
				}
			}
		}

		/// <summary>
		/// Returns the object to the pool, clears its tile through Muori, lowers its side's count
		/// and plays the capture sound. Muori finds the tile by scanning the board, so it does not
		/// depend on the pool call.
		/// </summary>
		private void KillPiece (PezzoDama pezzo) {
			poolPezzi.Recupera(itemToFree: pezzo.gameObject);
			pezzo.Muori();
			if (pezzo.player == Player.Red) {
				numeroPezziRossi--;
			} else {
				numeroPezziBlu--;
			}

			AudioManager.Instance.Play(suono: suonoMangiato);
		}

		private void PromotePiece (PezzoDama pezzo) {
			//lo promuove
			pezzo.Promuovi();

			AudioManager.Instance.Play(suono: suonoPromosso);
		}

		private void CambiaStato(StatoDelGioco stato) {
			statoDelGioco = stato; 
		}

		/// <summary>
		/// Clears the old highlights first, so only this list stays marked. Each highlighter sits
		/// under the highlighters transform at the tile's localPosition, which is what OnTap
		/// matches against.
		/// </summary>
		public void HighlightBoxes(List<Casella> listaCaselleDaEvidenziare) {
			RemoveHighlightedBoxes();
			foreach (Casella casella in listaCaselleDaEvidenziare) {
				//istanzia
				GameObject evidenziatore = poolEvidenziatori.Ottieni();
				evidenziatore.transform.SetParent(hierarchyManager.highlightersTransform);
				evidenziatore.transform.localPosition = casella.transform.localPosition;
				//piazzalo sulla casella
				evidenziatore.transform.localScale = new Vector3(x: 1, y: 1, z: 1);
				listaCaselleEvidenziate.Add(item: casella);

				//attiva
				evidenziatore.SetActive(true);
			}
		}

		/// <summary>
		/// Deactivates the highlighters instead of destroying them, so the pool can hand them out
		/// again.
		/// </summary>
		public void RemoveHighlightedBoxes() {
			//disattiva evidenziatori
			for (int i = 0; i < hierarchyManager.highlightersTransform.childCount; i++) {
				if (hierarchyManager.highlightersTransform.GetChild(i).gameObject.activeInHierarchy) {
					hierarchyManager.highlightersTransform.GetChild(index: i).gameObject.SetActive(false);
				}
			}
			listaCaselleEvidenziate = new List<Casella>{};
		}

		/// <summary>
		/// True if the piece has at least one destination, whether a step or a jump.
		/// </summary>
		public bool CanPieceBeMoved(PezzoDama pezzo) {
			bool canBeMoved;
			canBeMoved = GetAllTilesThatPieceCanMoveTo(pezzo, isFirstMove: true).Count != 0;

			return canBeMoved;
		}

		/// <summary>
		/// Kings slide along each diagonal until the first occupied tile or the board edge. Plain
		/// pieces jump over a piece not owned by turno into an empty tile two away, and step one
		/// tile onto empty tiles. Every call in this file passes or defaults isFirstMove to true,
		/// so steps in both row directions are included. Off-board neighbours come back null from
		/// Diagonale and are skipped.
		/// </summary>
		private List<Casella> GetAllTilesThatPieceCanMoveTo(PezzoDama pezzo, bool isFirstMove = true) {
			List<Casella> listToReturn;
			listToReturn = new List<Casella>{ };

			Casella location;
			// A null piece is logged and replaced by the held piece.
			if (pezzo == null) {
				Debug.LogError(message: "SURPRISE MOTHERFUCKER " + pezzo);

				pezzo = pezzoSelezionato;
			}
			location = GetSquare(pezzo: pezzo);

			if (pezzo.isKing) {
				Vector2Int representOffset;
				//away
				representOffset = new Vector2Int(x: -1, y: 1);
				// Example: a king at (3,3) going (-1,+1) checks (2,4), (1,5) and (0,6), then stops
				// because (-1,7) is off the board; it also stops early at any occupied tile.
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += -1;
					representOffset.y += 1;
				}
				representOffset = new Vector2Int(x: 1, y: 1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += 1;
					representOffset.y += 1;
				}
				representOffset = new Vector2Int(x: -1, y: -1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += -1;
					representOffset.y += -1;

				}
				representOffset = new Vector2Int(x: 1, y: -1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += 1;
					representOffset.y += -1;

				}

				//towards
				representOffset = new Vector2Int(x: -1, y: 1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += -1;
					representOffset.y += 1;
				}
				representOffset = new Vector2Int(x: 1, y: 1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += 1;
					representOffset.y += 1;
				}
				representOffset = new Vector2Int(x: -1, y: -1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += -1;
					representOffset.y += -1;
				}
				representOffset = new Vector2Int(x: 1, y: -1);
				while (InBounds(coordinate: representOffset + location.coordinates)) {
					if (Diagonale(casella: location, offset: representOffset).heldPiece == null) {
						Casella box;
						box = Diagonale(casella: location, offset: representOffset);
						listToReturn.Insert(index: 0, item: box);
					} else {
						break;
					}
					representOffset.x += 1;
					representOffset.y += -1;
				}
			} else {
				if (pezzo.player == Player.Red) {
					//away for take
					Casella awayForTake;
					awayForTake = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: 1));
					// A capture needs an enemy on the adjacent diagonal and an empty tile right
					// behind it; off the board Diagonale gives no tile.
					if (awayForTake != null && awayForTake.heldPiece != null && awayForTake.heldPiece.player != turno) {
						Casella afterTheAwayForTake;
						afterTheAwayForTake = Diagonale(casella: location, offset: new Vector2Int(x: -2, y: 2));
						if (afterTheAwayForTake != null && afterTheAwayForTake.heldPiece == null) {
							Casella box;
							box = afterTheAwayForTake;
							listToReturn.Add(item: box);
						}
					}
					awayForTake = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: 1));
					if (awayForTake != null && awayForTake.heldPiece != null && awayForTake.heldPiece.player != turno) {
						Casella afterTheAwayForTake;
						afterTheAwayForTake = Diagonale(casella: location, offset: new Vector2Int(x: 2, y: 2));
						if (afterTheAwayForTake != null && afterTheAwayForTake.heldPiece == null) {
							Casella box;
							box = afterTheAwayForTake;
							listToReturn.Add(item: box);
						}
					}
					
					//away
					Casella away;
					away = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: 1));
					if (away != null && away.heldPiece == null) {
						Casella box;
						box = away;
						listToReturn.Insert(index: 0, item: box);
					}
					away = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: 1));
					if (away != null && away.heldPiece == null) {
						Casella box;
						box = away;
						listToReturn.Insert(index: 0, item: box);
					}

					//towards for take
					Casella towardsForTake;
					towardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: -1));
					if (towardsForTake != null && towardsForTake.heldPiece != null && towardsForTake.heldPiece.player != turno) {
						Casella afterTheTowardsForTake;
						afterTheTowardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: -2, y: -2));
						if (afterTheTowardsForTake != null && afterTheTowardsForTake.heldPiece == null) {
							Casella box;
							box = afterTheTowardsForTake;
							listToReturn.Add(item: box);
						}
					}
					towardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: -1));
					if (towardsForTake != null && towardsForTake.heldPiece != null && towardsForTake.heldPiece.player != turno) {
						Casella afterTheTowardsForTake;
						afterTheTowardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: 2, y: -2));
						if (afterTheTowardsForTake != null && afterTheTowardsForTake.heldPiece == null) {
							Casella box;
							box = afterTheTowardsForTake;
							listToReturn.Add(item: box);
						}
					}

					// True in every call here, so Red's steps toward lower rows are also offered.
					if (isFirstMove)
					{
						//towards
						Casella towards;
						towards = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: -1));
						if (towards != null && towards.heldPiece == null) {
							Casella box;
							box = towards;
							listToReturn.Add(item: box);
						}
						towards = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: -1));
						if (towards != null && towards.heldPiece == null) {
							Casella box;
							box = towards;
							listToReturn.Add(item: box);
						}
					}
					
				} else {
					//away for take
					Casella awayForTake;
					awayForTake = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: -1));
					if (awayForTake != null && awayForTake.heldPiece != null && awayForTake.heldPiece.player != turno) {
						Casella afterTheAwayForTake;
						afterTheAwayForTake = Diagonale(casella: location, offset: new Vector2Int(x: -2, y: -2));
						if (afterTheAwayForTake != null && afterTheAwayForTake.heldPiece == null) {
							Casella box;
							box = afterTheAwayForTake;
							listToReturn.Insert(index: 0, item: box);
						}
					}
					awayForTake = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: -1));
					if (awayForTake != null && awayForTake.heldPiece != null && awayForTake.heldPiece.player != turno) {
						Casella afterTheAwayForTake;
						afterTheAwayForTake = Diagonale(casella: location, offset: new Vector2Int(x: 2, y: -2));
						if (afterTheAwayForTake != null && afterTheAwayForTake.heldPiece == null) {
							Casella box;
							box = afterTheAwayForTake;
							listToReturn.Insert(index: 0, item: box);
						}
					}

					//away
					Casella away;
					away = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: -1));
					if (away != null && away.heldPiece == null) {
						Casella box;
						box = away;
						listToReturn.Add(item: box);
					}
					away = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: -1));
					if (away != null && away.heldPiece == null) {
						Casella box;
						box = away;
						listToReturn.Add(item: box);
					}

					//towards for take
					Casella towardsForTake;
					towardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: 1));
					if (towardsForTake != null && towardsForTake.heldPiece != null && towardsForTake.heldPiece.player != turno) {
						Casella afterTheTowardsForTake;
						afterTheTowardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: -2, y: 2));
						if (afterTheTowardsForTake != null && afterTheTowardsForTake.heldPiece == null) {
							Casella box;
							box = afterTheTowardsForTake;
							listToReturn.Insert(index: 0, item: box);
						}
					}
					towardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: 1));
					if (towardsForTake != null && towardsForTake.heldPiece != null && towardsForTake.heldPiece.player != turno) {
						Casella afterTheTowardsForTake;
						afterTheTowardsForTake = Diagonale(casella: location, offset: new Vector2Int(x: 2, y: 2));
						if (afterTheTowardsForTake != null && afterTheTowardsForTake.heldPiece == null) {
							Casella box;
							box = afterTheTowardsForTake;
							listToReturn.Insert(index: 0, item: box);
						}
					}

					if (isFirstMove)
					{
						//towards
						Casella towards;
						towards = Diagonale(casella: location, offset: new Vector2Int(x: -1, y: 1));
						if (towards != null && towards.heldPiece == null) {
							Casella box;
							box = towards;
							listToReturn.Add(item: box);
						}
						towards = Diagonale(casella: location, offset: new Vector2Int(x: 1, y: 1));
						if (towards != null && towards.heldPiece == null) {
							Casella box;
							box = towards;
							listToReturn.Add(item: box);
						}
					}
				}
			}

			return listToReturn;
		}

		/// <summary>
		/// Returns null when casella plus offset is off the board, for example (7,7) plus (1,1).
		/// </summary>
		private Casella Diagonale(Casella casella, Vector2Int offset) {
				Vector2Int coordIncrementate; //casella coordinate incrementate
				coordIncrementate = casella.coordinates + offset;
				return TrovaCasella(coordIncrementate);
		}

		private bool InBounds(Vector2Int coordinate) {
			//se è dentro il riquadro la casella è differente da null
			return TrovaCasella(coordinate) != null;
		}

		//la casella su cui sta il pezzo
		public Casella GetSquare(PezzoDama pezzo) {
			// Linear scan over all 64 tiles; returns null when no tile holds the piece.
			foreach (Casella casella in scacchiera) {
				if (casella.heldPiece == pezzo) {
					return casella;
				}
			}
			return null;
		}

		/// <summary>
		/// Hides both end-turn buttons by playing their transitions.
		/// </summary>
		private void ResetEndTurnButtons() {
			HideButton(endTurnRed);
			HideButton(endTurnBlue);
		}

		private void HideButton(JTransition obj) {
			obj.transition.Play();
		}

		/// <summary>
		/// Clicks are ignored while Update is hiding the button itself.
		/// </summary>
		public void OnEndTurnRedButtonClicked() {
			if (hidingButton) {
				return;
			}

			HideButton(endTurnRed);
		}

		public void OnEndTurnBlueButtonClicked() {
			if (hidingButton) {
				return;
			}

			HideButton(endTurnBlue);
		}

		/// <summary>
		/// Each button's fill drains over time, at 0.68 per second for Red and 0.73 for Blue; a
		/// full fill of 1 takes about 1.47 s and 1.37 s. Once the fill reaches zero and the button
		/// is shown, it is hidden with hidingButton raised around the call.
		/// </summary>
		private void Update() {
			if (endTurnRed.SmartBtn.filler.fillAmount > 0) {
				endTurnRed.SmartBtn.filler.fillAmount -= Time.deltaTime * 0.68f;
			}
			else if (endTurnRed.transition.IsShown) {
				hidingButton = true;
				HideButton(endTurnRed);
				hidingButton = false;
			}
			if (endTurnBlue.SmartBtn.filler.fillAmount > 0) {
				endTurnBlue.SmartBtn.filler.fillAmount -= Time.deltaTime * 0.73f;
			}
			else if (endTurnBlue.transition.IsShown) {
				hidingButton = true;
				HideButton(endTurnBlue);
				hidingButton = false;
			}
		}

		/// <summary>
		/// Returns an empty Move when the piece has no destination (with justEndTurn set), when the
		/// engine finds nothing, or when the engine's best move starts from another piece's tile.
		/// </summary>
		private CheckersEngine.Move FindCheckersEngineMove(PezzoDama pieceToMove, out bool justEndTurn) {
			justEndTurn = false;
			if (GetAllTilesThatPieceCanMoveTo(pezzo: pieceToMove, isFirstMove: true).Count == 0)
			{
				// No point in trying a move, because we have to end the turn now (the engine would
				// make the same determination).

				justEndTurn = true;
				return new CheckersEngine.Move { };
			}

			List<PezzoDama> allPieces;
			allPieces = GetAllPieces();
			int iToMove;
			// The engine receives the pieces as an indexed list, the piece to move by its index;
			// its from and to values are squares.
			iToMove = allPieces.IndexOf(item: pieceToMove);
			string fileDiLog;
			fileDiLog = CheckersEngine.MyEngine.fileDiLog;
			//starta engine
			CheckersEngine.MyEngine.GetBestMove(pieces: allPieces, fileDiLog: fileDiLog, pezzoDaMuovere: iToMove);

			CheckersEngine.Move bestMove;
			bestMove = CheckersEngine.MyEngine.bestMove;

			if (bestMove == null) {
				// If the engine said it is time to go, ignore that, because
				// we just verified that we can move normally during this turn.
				return new CheckersEngine.Move { };
			}

			if (GetSquare(pezzo: pieceToMove).coordinates != bestMove.from) {

				// Better moves are available in other pieces.
				return new CheckersEngine.Move { };
			}

			return bestMove;
		}

		/// <summary>
		/// Times the engine call in milliseconds, then schedules the move after the rest of
		/// minDelay. Example: 300 ticks is 0.3 s, so with minDelay 0.8 the action waits 0.5 s. It
		/// returns true only when the action was scheduled.
		/// </summary>
		private bool MaybeDoCleverMove(PezzoDama pieceToMove, float minDelay) {
			bool triedCleverMove;
			triedCleverMove = false;

			int t1;
			t1 = SyviRexFunc.getTicks();

			bool justEndTurn;
			CheckersEngine.Move move;
			move = FindCheckersEngineMove(pieceToMove: pieceToMove, justEndTurn: out justEndTurn);

			int t2;
			t2 = SyviRexFunc.getTicks();

			float thinkingTimeSpent;
			thinkingTimeSpent = (t2 - t1) * 1f / 1000;
			if (thinkingTimeSpent < minDelay)
			{
				triedCleverMove = true;
				// The delayed action looks up the board afresh, because other moves may have
				// happened during the wait.
				mUI.AddActionFor(var: (float)(minDelay - thinkingTimeSpent), action: () => {
					Casella toMove;
					toMove = GetSquare(pezzo: pieceToMove);

					if (justEndTurn) {
						FineTurno();
					}
					else {
						List<Casella> moves;
						moves = GetAllTilesThatPieceCanMoveTo(pezzo: pieceToMove, isFirstMove: true);

						List<Casella> destinations;
						destinations = new List<Casella>{ };
						destinations.Add(item: TrovaCasella(coordinate: move.to));

						HighlightBoxes(listaCaselleDaEvidenziare: destinations);

						List<Casella> sortedDestinations;
						sortedDestinations = new List<Casella>{ };
						float distance;
						Casella nearest;
						// Builds a nearest-first list across all eligible pieces: a tile goes to
						// the front when it is closer to its own piece than the current front tile
						// is to that piece; otherwise it is appended.
						foreach (PezzoDama piece in piecesEligibleToMove) {
							toMove = GetSquare(pezzo: piece);
							moves = GetAllTilesThatPieceCanMoveTo(pezzo: piece, isFirstMove: true);
							foreach (Casella tile in moves) {
								distance = Vector2.Distance(a: toMove.transform.localPosition, b: tile.transform.localPosition);
								nearest = sortedDestinations.Count == 0 ? null: sortedDestinations[0];
								bool distanceIsSmaller;
								distanceIsSmaller =  nearest == null ||
									distance < Vector2.Distance(a: toMove.transform.localPosition, b: nearest.transform.localPosition);
								if (distanceIsSmaller) {
									sortedDestinations.Insert(index: 0, item: tile);
								}
								else {
									sortedDestinations.Add(item: tile);
								}
							}
						}
						destinations = sortedDestinations;

						// The engine's from tile gives the piece, and selecting it through
						// SelectPiece applies the same forced-take rule as a human tap.
						toMove = TrovaCasella(coordinate: move.from);
						{
							PezzoDama piece;
							piece = toMove.heldPiece;
							Casella destination;
							destination = TrovaCasella(coordinate: move.to);

							bool selezionato;
							selezionato = SelectPiece(pezzoToccato: piece);
							if (selezionato) {
								//prima deseleziona vecchio pezzo se c'era
								if (pezzoSelezionato != null) {
									pezzoSelezionato.Deseleziona();
								}

								pezzoSelezionato = piece;

								pezzoSelezionato.Seleziona();
								HighlightBoxes(listaCaselleDaEvidenziare: destinations);

								CambiaStato(stato: StatoDelGioco.PedinaInMano);
							}

							{
								//cancella evidenziatori se non erano già spariti
								RemoveHighlightedBoxes();
								//resetta stato
								CambiaStato(stato: StatoDelGioco.Scelta);
							}
							bool toccatoSegno;
							// The move is made only if the selection took the piece.
							toccatoSegno = selezionato;
							if (toccatoSegno) {
								Casella origine;
								origine = GetBoxInMiddle(
									casella1: GetSquare(pezzo: pezzoSelezionato),
									casella2: destination
								);

								// The move is played only onto an empty destination, as in OnTap.
								if (destination.heldPiece == null) {
									MovePiece(pezzoDaMuovere: pezzoSelezionato, casellaDestinazione: destination);
								}
							}
						}
					}
				});
			}

			return triedCleverMove;
		}

		/// <summary>
		/// Becomes true after the first turn change.
		/// </summary>
		public override bool GameHasDoneSomething() {
			return numeroTurno != 0;
		}
	}
}
