/*
 * Exercises the component kit under the simulated player loop: buttons and touchables fed
 * synthetic taps and drags, Transizione and JTransition animations, the tween and delayed-call
 * helpers, object pooling, toasts, music fading, a non-repeating randomizer and saves written to
 * disk. Each test builds its objects by hand and sets the fields a scene would supply. It then
 * runs one frame so the components start, advances PlayerLoop by a set time and reads back the
 * state. Sandbox gives every test a reset loop and its own persistent-data folder, which the save
 * test writes into.
 */
using System;
using System.IO;
using System.Linq;
using CalveNor.SyviRex;
using Lorraria;
using UnityEngine;
using Xunit;

namespace CalveNor.Tests
{
	/// <summary>The author's component kit (001_CalveNor/src) run through the engine stand-in's loop.</summary>
	public class RootFrameworkTests : Sandbox
	{
		/// <summary>
		/// SaveManager writes and reads this type; the save test checks that the nome string does
		/// not appear as plain text in the file.
		/// </summary>
		[Serializable]
		public class Record
		{
			public string nome;
			public int punti;
		}

		/// <summary>
		/// The button comes back active and interactive, the state both tap tests start from;
		/// ADeactivatedJButtonIgnoresTaps then undoes it with Deactivate.
		/// </summary>
		static JButton Button(out GameObject go)
		{
			go = new GameObject("Bottone");
			JButton button = go.AddComponent<JButton>();
			// The stand-in's serializer leaves the events of field-initialised callbacks empty.
			button.callback.onTap.evento = new UnityEngine.Events.UnityEvent();
			button.Activate(true);
			button.ActivateInteraction();
			return button;
		}

		[Fact]
		public void ATapOnAJButtonReachesItsCallback()
		{
			JButton button = Button(out GameObject go);
			int taps = 0;
			button.callback.onTap.AddRuntimeListener(() => taps++);
			// A frame lets the button's startup run before any input arrives.
			PlayerLoop.Frame();

			HostInput.Tap(go);

			Assert.Equal(1, taps);
		}

		[Fact]
		public void ADeactivatedJButtonIgnoresTaps()
		{
			JButton button = Button(out GameObject go);
			int taps = 0;
			button.callback.onTap.AddRuntimeListener(() => taps++);
			PlayerLoop.Frame();
			// Deactivating after the startup frame is what this test checks: the listener stays
			// attached but the tap never reaches it.
			button.Deactivate(true);

			HostInput.Tap(go);

			Assert.Equal(0, taps);
		}

		[Fact]
		public void ATapOnABottoneInTheUiWithNoTouchableReachesItsCallback()
		{
			// The RectTransform places the Bottone among UI objects, and it has no Touchable, so
			// the tap has to arrive by the UI route.
			GameObject go = new GameObject("Bottone", typeof(RectTransform));
			Bottone bottone = go.AddComponent<Bottone>();
			bottone.elementi = new System.Collections.Generic.List<Bottone.Elemento>();
			bottone.callback.onTap.evento = new UnityEngine.Events.UnityEvent();
			bottone.SetDisabledDirectly(false, false);
			bottone.AttivaInterazione();
			// A plain tap is far shorter than this half-second long-press threshold, so it counts
			// as a tap.
			bottone.sogliaLongPress = 0.5f;
			int taps = 0;
			bottone.callback.onTap.AddRuntimeListener(() => taps++);
			PlayerLoop.Frame();

			HostInput.Tap(go);
			PlayerLoop.Frame();

			Assert.Equal(1, taps);
		}

		/// <summary>
		/// A main camera at z=-10 and a 100 by 100 box collider centred on (300,400) give the
		/// touchable something to hit. A layerMask of ~0 sets every bit, so every layer is
		/// accepted.
		/// </summary>
		static Touchable TouchableBox(out GameObject go)
		{
			GameObject camera = new GameObject("Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
			go = new GameObject("Oggetto");
			go.transform.position = new Vector3(300, 400, 0);
			go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
			Touchable touchable = go.AddComponent<Touchable>();
			touchable.layerMask = ~0;
			touchable.tapTimeThreshold = 0.3f;
			touchable.longPressTimeThreshold = 0.5f;
			touchable.doubleTapTimeThreshold = 0.3f;
			touchable.doubleTapDistanceThreshold = 0.05f;
			// The drag threshold is tiny, so the 30-unit move in ADragOnATouchableIsNoTap is far
			// past it.
			touchable.dragDistanceThreshold = 0.005f;
			return touchable;
		}

		[Fact]
		public void ATapOnATouchableRaisesPressReleaseAndTap()
		{
			Touchable touchable = TouchableBox(out GameObject go);
			string fasi = "";
			touchable.eventiTocco.onPress.AddListener(t => fasi += "press ");
			touchable.eventiTocco.onRelease.AddListener(t => fasi += "release ");
			touchable.eventiTocco.onTap.AddListener(t => fasi += "tap");
			PlayerLoop.Frame();

			HostInput.Tap(go);

			// The phases arrive in this order, with the tap raised after the release.
			Assert.Equal("press release tap", fasi);
		}

		[Fact]
		public void ADragOnATouchableIsNoTap()
		{
			Touchable touchable = TouchableBox(out GameObject go);
			int drags = 0, taps = 0;
			touchable.eventiTocco.onDrag.AddListener(t => drags++);
			touchable.eventiTocco.onTap.AddListener(t => taps++);
			PlayerLoop.Frame();

			// The finger moves 30 units right from the centre and stays inside the box's 50-unit
			// half-width, so the input is classed as a drag and no tap is raised.
			HostInput.Drag(go, new Vector3(330, 400, 0));

			Assert.True(drags > 0);
			Assert.Equal(0, taps);
		}

		[Fact]
		public void ATransizioneEntersAndLeaves()
		{
			GameObject go = new GameObject("Finestra");
			Transizione transizione = go.AddComponent<Transizione>();
			// With disattivaAllUscita set, the object ends the exit inactive, which the last
			// assertion checks.
			transizione.ENTRATA = transizione.USCITA = true;
			transizione.disattivaAllUscita = true;
			transizione.animazioneEntrata.SCALA = true;
			transizione.animazioneEntrata.scala.parametri = new ParametriAnimazione { durata = 0.5f, scala = { impostato = true, valore = 2f } };
			transizione.animazioneUscita.SCALA = true;
			transizione.animazioneUscita.scala = new Transizione.AnimazioneScala();
			transizione.animazioneUscita.scala.parametri = new ParametriAnimazione { durata = 0.5f, scala = { impostato = true, valore = 0.5f } };
			PlayerLoop.Frame();

			bool entrata = false, uscita = false;
			transizione.Appari(() => entrata = true);
			PlayerLoop.Run(1f);
			Assert.True(entrata);
			// The entry scale of 2 is reached exactly. The exit value of 0.5 then gives 2 × 0.5 =
			// 1, so the exit value scales the current size rather than setting it.
			Assert.Equal(2f, go.transform.localScale.x, 3);
			Assert.True(go.activeSelf);

			transizione.Scompari(() => uscita = true);
			PlayerLoop.Run(1f);
			Assert.True(uscita);
			Assert.Equal(1f, go.transform.localScale.x, 3);
			Assert.False(go.activeSelf);
		}

		[Fact]
		public void AJTransitionAppearsAndDisappearsThroughTransizione()
		{
			GameObject go = new GameObject("Popup");
			JTransition transition = go.AddComponent<JTransition>();
			transition.ENTRY = transition.EXIT = true;
			transition.entryAnimation.MOVEMENT = true;
			transition.entryAnimation.movement.parameters = new AnimationParameters { duration = 0.5f, position = { impostato = true, valore = new Vector3(0, 100, 0) } };
			transition.exitAnimation.MOVEMENT = true;
			transition.exitAnimation.movement.parameters = new AnimationParameters { duration = 0.5f, position = { impostato = true, valore = new Vector3(0, -100, 0) } };
			PlayerLoop.Frame();

			transition.Appear();
			Assert.True(transition.isAppearing);
			PlayerLoop.Run(1f);
			Assert.False(transition.isAppearing);
			// The entry offset of +100 moves y from 0 to 100, and the exit offset of -100 brings
			// it back to 0, so the movement values act as offsets. After Disappear(false) the
			// object is still active.
			Assert.Equal(100f, go.transform.localPosition.y, 3);

			transition.Disappear(false);
			PlayerLoop.Run(1f);
			Assert.False(transition.isDisappearing);
			Assert.Equal(0f, go.transform.localPosition.y, 3);
			Assert.True(go.activeSelf);
		}

		[Fact]
		public void ALorrariaTweenArrives()
		{
			GameObject go = new GameObject("Pedina");
			bool arrivato = false;
			// A one-second move to (10,20): at 0.5 s x is expected between 3 and 7, a wide band
			// around 5 that leaves room for easing, and at 1.5 s it has arrived exactly.
			Tween tween = LorrariaTween.Muovi(go, new Vector3(10, 20, 0), 1f).SetOnComplete(() => arrivato = true);

			PlayerLoop.Run(0.5f);
			Assert.InRange(go.transform.position.x, 3f, 7f);
			Assert.True(LorrariaTween.IsTweening(go));

			PlayerLoop.Run(1f);
			Assert.Equal(new Vector3(10, 20, 0), go.transform.position);
			Assert.True(arrivato);
			// IsTweening is asked once by object and once by tween handle; both forms are used
			// here.
			Assert.False(LorrariaTween.IsTweening(tween));
		}

		[Fact]
		public void ALorrariaDelayedCallWaitsItsDelay()
		{
			int chiamate = 0;
			// A one-second delay: nothing has happened at 0.3 s, and by 1.3 s the call has run
			// once.
			LorrariaTween.DelayedCall(new GameObject("Timer"), () => chiamate++, 1f);

			PlayerLoop.Run(0.3f);
			Assert.Equal(0, chiamate);
			PlayerLoop.Run(1f);
			Assert.Equal(1, chiamate);
		}

		[Fact]
		public void APausedLorrariaTweenWaitsUntilResumed()
		{
			GameObject go = new GameObject("Pedina");
			Tween tween = LorrariaTween.Scala(go, 3f, 1f);
			PlayerLoop.Run(0.25f);
			// The pause is made by object and the resume by tween handle. The scale stays frozen
			// through a further second and reaches 3 once the remaining 0.75 s of tween has run.
			LorrariaTween.Pausa(go);
			float scalaInPausa = go.transform.localScale.x;

			PlayerLoop.Run(1f);
			Assert.Equal(scalaInPausa, go.transform.localScale.x);

			LorrariaTween.Riprendi(tween);
			PlayerLoop.Run(1.5f);
			Assert.Equal(3f, go.transform.localScale.x, 3);
		}

		[Fact]
		public void APooledObjectIsReused()
		{
			GameObject prefab = new GameObject("Pezzo");
			GameObject pool = new GameObject("Pool");
			PoolSystem poolSystem = pool.AddComponent<PoolSystem>();
			poolSystem.prefab = prefab;
			poolSystem.numeroOggetti = 2;
			poolSystem.disattivaOggettiPool = true;
			// Two objects are made. While both are out, Istanzia gives null; once one is
			// deactivated, that same object is returned, moved to the new position and active
			// again.
			poolSystem.Inizializza();

			GameObject primo = poolSystem.Istanzia(new Vector3(1, 0, 0));
			GameObject secondo = poolSystem.Istanzia(new Vector3(2, 0, 0));
			Assert.NotSame(primo, secondo);
			Assert.Null(poolSystem.Istanzia(Vector3.zero));

			primo.SetActive(false);
			GameObject terzo = poolSystem.Istanzia(new Vector3(3, 0, 0));

			Assert.Same(primo, terzo);
			Assert.Equal(new Vector3(3, 0, 0), terzo.transform.position);
			Assert.True(terzo.activeSelf);
		}

		[Fact]
		public void APoolThatCanExpandGrows()
		{
			// Inizializza is never called here, yet the first Istanzia works; the second finds the
			// single object in use and, with canExpand set, grows the array to 2.
			PoolSystem poolSystem = new GameObject("Pool").AddComponent<PoolSystem>();
			poolSystem.prefab = new GameObject("Pezzo");
			poolSystem.numeroOggetti = 1;
			poolSystem.disattivaOggettiPool = true;
			poolSystem.canExpand = true;

			poolSystem.Istanzia(Vector3.zero);
			poolSystem.Istanzia(Vector3.one);

			Assert.Equal(2, poolSystem.oggettiPool.Length);
		}

		[Fact]
		public void AToastShowsAndHides()
		{
			// A toast with a two-second duration. A second Show while it is visible returns false,
			// and once it has hidden it can be shown again, which counts as a second show.
			Toast toast = new Toast(new ToastModel(), "undo", "Tap *here*", 2f);
			bool nascosto = false;

			Assert.True(toast.Show(onHide: () => nascosto = true));
			Assert.False(toast.Show());
			PlayerLoop.Frame();
			Toast.VistaToast vista = UnityEngine.Object.FindObjectOfType<Toast.VistaToast>();
			// The word marked with asterisks loses them, and a coloured asterisk is appended after
			// it.
			Assert.Equal("Tap here <color=#ffefc4>*</color>", vista.testo.text);
			Assert.Equal(1, toast.GetNumShows());

			PlayerLoop.Run(2.5f);
			Assert.True(nascosto);
			Assert.Null(UnityEngine.Object.FindObjectOfType<Toast.VistaToast>());
			Assert.True(toast.Show());
			Assert.Equal(2, toast.GetNumShows());
		}

		[Fact]
		public void ALoopingTrackPlayingCanBePausedAndAfterAStopDuringAFadeResumed()
		{
			// 441000 samples at 44100 Hz make a ten-second clip, so 1.5 s into playback still
			// falls inside the first pass of the loop.
			Resources.AddAsset("Musica/Loop", () => AudioClip.Create("Loop", 441000, 1, 44100, false));
			MusicManager music = new GameObject("Musica").AddComponent<MusicManager>();
			music.audioSource = music.GetComponent<AudioSource>();
			music.audioSource.loop = true;
			PlayerLoop.Frame();

			music.Play("Musica/Loop");
			PlayerLoop.Run(1f);
			music.ImpostaVolumeMassimo(0.5f);
			PlayerLoop.Run(0.5f);
			// A new volume doesn't start the track again.
			Assert.True(music.audioSource.time > 1.2f);
			music.Pausa();
			PlayerLoop.Run(0.5f);

			Assert.True(music.isPaused);

			bool resumed = false;
			music.Riprendi(callbackCompletata: () => resumed = true);
			PlayerLoop.Run(0.5f);
			// The paused track goes on where it stopped, at its volume.
			Assert.True(resumed);
			Assert.Equal(0.5f, music.audioSource.volume);
			// Half a second of fading out, then half a second of fading back in; the volume
			// returns to the 0.5 maximum set earlier.
			music.Pausa(0.5f);
			PlayerLoop.Run(1f);
			music.Riprendi(0.5f);
			PlayerLoop.Run(1f);
			// After a fading pause the fading resume brings the volume back.
			Assert.Equal(0.5f, music.audioSource.volume);
			// A two-second fading pause is cut short by Stop after 0.5 s, and Riprendi still gets
			// the track playing.
			music.Pausa(2f);
			PlayerLoop.Run(0.5f);
			music.Stop();
			PlayerLoop.Run(0.5f);
			music.Riprendi();
			PlayerLoop.Run(0.5f);
			Assert.True(music.audioSource.isPlaying);
		}

		[Fact]
		public void ARandomizerDrawsEveryValueOnceARoundThenStartsAnother()
		{
			// A fixed seed keeps the draws repeatable. Limits 3 and 7 are inclusive, which gives
			// five values, so each round of five draws, once sorted, must be exactly 3 to 7 with
			// none repeated.
			UnityEngine.Random.InitState(7);
			RandomizerNonRipete randomizer = new RandomizerNonRipete();
			randomizer.AggiornaLimiti(3, 7);

			for (int round = 0; round < 4; round++)
			{
				int[] drawn = Enumerable.Range(0, 5).Select(_ => randomizer.Estrai()).OrderBy(v => v).ToArray();
				Assert.Equal(new[] { 3, 4, 5, 6, 7 }, drawn);
				Assert.True(randomizer.HaEstrattoTuttiAlmenoUnaVolta());
			}
		}

#pragma warning disable CS0618
		[Fact]
		public void ASaveIsWrittenEncryptedAndReadBack()
		{
			// Files go to PrendiPercorsoSalvataggio() under the key plus ".sav", which is how the
			// test finds record.sav to read its raw text.
			SaveManager.cartellaSalvataggio = "Salvataggi";
			SaveManager.estensione = ".sav";

			SaveManager.Salva("record", new Record { nome = "Lorraria", punti = 42 });
			Record letto = SaveManager.Carica<Record>("record");

			Assert.Equal("Lorraria", letto.nome);
			Assert.Equal(42, letto.punti);
			string file = File.ReadAllText(Path.Combine(SaveManager.PrendiPercorsoSalvataggio(), "record.sav"));
			Assert.DoesNotContain("Lorraria", file);
			Assert.True(SaveManager.Esiste("record"));
			// Loading a key that was never saved returns null rather than throwing.
			Assert.Null(SaveManager.Carica<Record>("assente"));

			// Under an encrypted file name the key still finds, reads and deletes it.
			Assert.NotEqual("opzioni", SaveManager.Salva("opzioni", new Record { nome = "audio" }, nomeFileCriptato: true));
			Assert.Equal("audio", SaveManager.Carica<Record>("opzioni", nomeFileCriptato: true).nome);
			// The second argument to Cancella and Esiste matches the nomeFileCriptato flag used
			// when saving, and the key still reaches the file under its encrypted name.
			Assert.True(SaveManager.Cancella("opzioni", true));
			Assert.False(SaveManager.Esiste("opzioni", true));
			Assert.True(SaveManager.Cancella("record"));
			Assert.False(SaveManager.Esiste("record"));
		}

#pragma warning restore CS0618
	}
}
