using CalveNor.NPlayers.PingPong;
using CalveNor.Shared.NPlayers;
using UnityEngine;

namespace CalveNor.Scenes
{
	/// <summary>
	/// The table tennis prefab, Games/pingPong, in metres: the table along z round the origin (its top at y 0), red's
	/// racket south at z -1.8 (RacchettaRossa) and blue's north at 1.8 (RacchettaBlu), each a trigger the ball meets and
	/// a touch area (a swipe on its half of the screen aims its shot); behind each racket the zone a missed ball reaches
	/// (CampoCentroSud/Nord, a point to the other side), the floor below (layer Pavimento: a ball landing there is a
	/// point to the side it landed on), the ball (Pallina) with its shadow.
	/// </summary>
	static class PingPong
	{
		static void Register()
		{
			Resources.AddPrefab("Games/pingPong", Build);
		}

		static GameObject Build()
		{
			GameObject root = new GameObject("pingPong");
			root.AddComponent<AtmosRef>();
			ControllerPingPong c = root.AddComponent<ControllerPingPong>();
			c.scoreToWin = 5;
			Camera camera = Make.LocalChild(root, "Camera", new Vector3(0f, 3f, -4f)).AddComponent<Camera>();
			c.NORD = Voce(root, "VoceNord");
			c.SUD = Voce(root, "VoceSud");
			c.vincoloDX = Make.LocalChild(root, "VincoloDX", new Vector3(1f, 0f, 0f)).transform;
			c.vincoloSX = Make.LocalChild(root, "VincoloSX", new Vector3(-1f, 0f, 0f)).transform;
			Make.LocalChild(root, "Tavolo", Vector3.zero);

			GameObject ball = Make.LocalChild(root, "Pallina", Vector3.zero);
			Pallina p = ball.AddComponent<Pallina>();
			Rigidbody body = ball.AddComponent<Rigidbody>();
			body.isKinematic = true;
			body.useGravity = false;
			p.raggioPallina = 0.03f;
			SphereCollider sphere = ball.AddComponent<SphereCollider>();
			sphere.radius = p.raggioPallina;
			sphere.isTrigger = true;
			p.trailRenderer = ball.AddComponent<TrailRenderer>();
			p.controller = c;
			p.tempoAnimazioneIniziale = 2f;
			p.tempoAnimazione = 1.2f;
			p.curvaAnimazione = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			p.modificatoreDirezione = 0.5f;
			p.modificatoreSpin = 0.2f;
			p.modificatorePotenza = 0.3f;
			p.coordinataPavimento = -0.76f;
			p.layerMaskCollisori = LayerMask.GetMask("Barriera", "Pavimento");
			p.bezierPuntoIniziale = Make.LocalChild(root, "BezierInizio", new Vector3(0f, 0.2f, -1.8f)).transform;
			p.bezierManigliaPuntoIniziale = Make.LocalChild(root, "BezierManiglia1", new Vector3(0f, 0.9f, -0.6f)).transform;
			p.bezierManigliaPuntoFinale = Make.LocalChild(root, "BezierManiglia2", new Vector3(0f, 0.7f, 1.2f)).transform;
			p.bezierPuntoFinale = Make.LocalChild(root, "BezierFine", new Vector3(0f, -0.7f, 3.5f)).transform;
			p.puntoCentraleCampoNord = Make.LocalChild(root, "CentroNord", new Vector3(0f, 0f, 0.7f)).transform;
			p.puntoCentraleCampoSud = Make.LocalChild(root, "CentroSud", new Vector3(0f, 0f, -0.7f)).transform;
			p.posizioneServizioNord = Make.LocalChild(root, "ServizioNord", new Vector3(0f, 0.2f, 1.5f)).transform;
			p.posizioneServizioSud = Make.LocalChild(root, "ServizioSud", new Vector3(0f, 0.2f, -1.5f)).transform;
			p.suoniPallina = new[] { Clip("ball0"), Clip("ball1") };
			OmbraPallina shadow = Make.LocalChild(root, "Ombra", new Vector3(0f, 0f, 0f)).AddComponent<OmbraPallina>();
			shadow.target = ball.transform;
			shadow.modificatoreAltezza = 1f;
			shadow.riduzioneScala = 1f;

			c.racchettaRossa = p.racchettaSud = Racket(root, "RacchettaRossa", Player.Red, -1.8f, TipoCollisore.RacchettaSud, p, c, camera);
			c.racchettaBlu = p.racchettaNord = Racket(root, "RacchettaBlu", Player.Blue, 1.8f, TipoCollisore.RacchettaNord, p, c, camera);
			Zone(root, "CampoCentroSud", new Vector3(0f, 0f, -2.6f), new Vector3(1.8f, 2f, 1f), TipoCollisore.CampoCentroSud);
			Zone(root, "CampoCentroNord", new Vector3(0f, 0f, 2.6f), new Vector3(1.8f, 2f, 1f), TipoCollisore.CampoCentroNord);
			// Where a swipe starts, in screen pixels, on each half of the screen.
			Make.LocalChild(root, "SwipeSud", new Vector3(540f, 480f, 0f));
			Make.LocalChild(root, "SwipeNord", new Vector3(540f, 1440f, 0f));
			GameObject floor = Make.LocalChild(root, "Pavimento", new Vector3(0f, -0.8f, 0f));
			floor.layer = LayerMask.NameToLayer("Pavimento");
			floor.AddComponent<BoxCollider>().size = new Vector3(20f, 0.08f, 20f);
			return root;
		}

		static Racchetta Racket(GameObject root, string name, Player player, float z, TipoCollisore tipo, Pallina pallina, ControllerPingPong c, Camera camera)
		{
			GameObject go = Zone(root, name, new Vector3(0f, 0.2f, z), new Vector3(0.4f, 1.6f, 0.3f), tipo);
			Racchetta r = go.AddComponent<Racchetta>();
			r.giocatore = player;
			r.velocitaCPU = 0.02f;
			r.lerpVelocitaRacchetta = 3f;
			r.controllerLivello = c;
			r.parametri = new Racchetta.Parametri();
			r.altezzaRacchetta = 0.2f;
			r.secondiSuCuiFareIlSampling = 0.2f;
			r.angoloMassimoConsentitoGesture = 60f;
			r.pallina = pallina;
			// The touches anywhere: the racket takes those begun on its half of the screen.
			Touchable touch = go.AddComponent<Touchable>();
			touch.dontRequirePressesToBeOnGameObject = true;
			touch.telecamera = camera;
			touch.eventiTocco = new EventiTocco();
			touch.onKeep.AddPersistentListener(r, "OnKeep");
			touch.onRelease.AddPersistentListener(r, "OnRelease");
			return r;
		}

		static GameObject Zone(GameObject root, string name, Vector3 at, Vector3 size, TipoCollisore tipo)
		{
			GameObject go = Make.LocalChild(root, name, at);
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = true;
			go.AddComponent<Collisore>().tipoCollisore = tipo;
			return go;
		}

		static ControllerPingPong.Voce Voce(GameObject root, string name)
		{
			return new ControllerPingPong.Voce { suoneria = Make.LocalChild(root, name, Vector3.zero).AddComponent<AudioSource>(), suoniG = new[] { Clip(name + "0"), Clip(name + "1") } };
		}

		static AudioClip Clip(string name)
		{
			return AudioClip.Create("pingPong_" + name, 4410, 1, 44100, false);
		}
	}
}
