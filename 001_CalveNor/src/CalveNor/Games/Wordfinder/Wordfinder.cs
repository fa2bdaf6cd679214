using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using DG.Tweening;
using CalveNor.SyviRex;
using CalveNor.OfflineGames;
using CalveNor.OfflineGames.Trackings;
using CalveNor.Shared;
using NaughtyAttributes;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace CalveNor.Games.Wordfinder
{
	public class Wordfinder : LevelControllerExt
	{
		[JsonObject(MemberSerialization.OptOut)]
		public class StateForDiff
		{
			public int level;
			public int numHintsRemaining;
			public long timeSoFarOnThisPuzzleMs;
			public int hintsUsed;
			public List<WordPlacement> placedWords;
			public List<PlacedHint> placedHints;
			public Crossword currentLevel;
		}

		[JsonObject(MemberSerialization.OptOut)]
		public class PlacedHint
		{
			public int x;
			public int y;
			public char letter;
		}

		[Serializable]
		public class ColorScheme
		{
			public LetterState normalState;
			public LetterState highlightedState;
		}

		[Serializable]
		public class Settings
		{
			public int startNumHints;
			public int extraHintEvery;
			public int numHintsToPlaceAtStartOfEachLevel;
		}

		private class Feedback
		{
			public int level;
			public Language lang;
			public Shared.NPlayers.Difficulty diff;
			public List<string> words;
		}

		private static readonly Dictionary<Language, string> langMap = new Dictionary<Language, string>
		{
			{ Language.English, "wordfinder_easy" },
			{ Language.Pirate, "wordfinder_pirate" },
			{ Language.Arabic, "wordfinder_arabic" },
			{ Language.Spanish, "wordfinder_spanish" },
			{ Language.Hindi, "wordfinder_hindi" },
		};

		[SerializeField]
		[Header("Keyboard Letter States")]
		private ColorScheme darkScheme;
		[SerializeField]
		private ColorScheme lightScheme;
		private ColorScheme scheme;

		[Header("UI")]
		public KeySequencer keySequencer;
		public GameObject circleParent;
		public GameObject circle;
		public GameObject guessTextParent;
		public PowerButton hintButton;
		public JButton reportIssueButton;
		public Canvas canvas;
		private CanvasScaler canvasScaler;
		public float guessTextExtraWidth;

		[Tooltip("Specifies how far from the center of the circle to place the letters")]
		public float circleRadius;
		[Tooltip("Larger value means the keys' (letters in the circle) areas are considered larger for touch purposes")]
		public float touchDistanceLeniency;

		[Header("Animations")]
		public float guessBulgeTime;
		public float guessBulgePauseTime;
		public float shakeDist;
		public float shakeTime;
		public float letterShuffleTime;
		public int numShakes;
		public float hintOnStartStaggering;
		public float hintOnStartInitialDelay;

		[Header("Sound")]
		public AudioClip letterSound;
		public AudioClip winSound;
		public AudioClip rightWordSound;
		public AudioClip repeatWordSound;
		public AudioClip hintSound;
		public AudioGenerators oscillators;

		[FormerlySerializedAs("popupWin")]
		public JTransition nextLevelPopup;
		public ParticleSystem correctLetterEffect;
		public float correctLetterDelayPerLetter;
		private int letterSize;
		[ReadOnly]
		public bool lettersMoving;
		private SmartToast dragToast;

		private ParticleSystemPool correctLetterEffectPool;

		private string lastFilenamePostfixForDebug;

		[Header("Difficulty")]
		[SerializeField]
		private Settings easySettings;
		[SerializeField]
		private Settings mediumSettings;
		[SerializeField]
		private Settings hardSettings;

		private bool reportedBadAbValue;
		private DualOscillator wrongOscillator;
		private DG.Tweening.Sequence lastGuessTextShakeSeq;
		private readonly SoundAscender placeLetterHintSoundAscender;
		private readonly SoundAscender hintSoundAscender;

		Keyboard keyboard;

		List<List<string>> levels;
		private CrosswordGrid grid;

		GameState<StateForDiff> state;
		StateForDiff State => state.GetStateForDiff(_game.currDifficulty);

		int Level
		{
			get => State.level;
			set => State.level = value;
		}

		int NumHintsRemaining
		{
			get => State.numHintsRemaining;
			set => State.numHintsRemaining = value;
		}

		int HintsUsed
		{
			get => State.hintsUsed;
			set => State.hintsUsed = value;
		}

		[ReadOnly]
		TimerExcludingAppPauses puzzleTimer = new TimerExcludingAppPauses();

		long TimeSoFarOnThisPuzzle
		{
			get => puzzleTimer.MillisecondsElapsed;
		}

		Crossword CurrentLevel
		{
			get => State.currentLevel;
			set => State.currentLevel = value;
		}

		List<WordPlacement> PlacedWords
		{
			get => State.placedWords;
			set => State.placedWords = value;
		}

		List<PlacedHint> PlacedHints
		{
			get => State.placedHints;
			set => State.placedHints = value;
		}

		private Camera mainCamera;
		private Camera MainCamera
		{
			get
			{
				if (!mainCamera)
					mainCamera = Camera.main;
				return mainCamera;
			}
		}

		void SaveState()
		{
			state.Save();
		}

		void PlayLetterSound(float pitch)
		{
			letterSound.Play(pitch);
		}

		private Settings GetSettings()
		{
			return GetSettings(_game.currDifficulty);
		}

		private Settings GetSettings(Shared.NPlayers.Difficulty diff)
		{
			switch (diff)
			{
				case Shared.NPlayers.Difficulty.Easy: return easySettings;
				case Shared.NPlayers.Difficulty.Hard: return hardSettings;
				default: return mediumSettings;
			}
		}

		/// Return postfix for the level data filename to allow for different categories of words in the levels
		/// eg: I might have one data file with easier words, and another with more difficult words
		private string GetLevelDataFilenamePostfix()
		{
			int eng1SetNum = -1;
			int eng2SetNum = -1;
			int eng3SetNum = -1;
			int indiaSetNum = -1;
			int languageSetNum = -1;

#if FIREBASE
			if (!AbTests.isSetToDefault && AbTests.debugOverride < 0)
			{
				string remoteConfigKey = null;
				var diff = _game.currDifficulty;

				if (diff == Shared.NPlayers.Difficulty.Easy
					&& !lang.IsIndia())
					remoteConfigKey = GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_EASY;
				else if (diff == Shared.NPlayers.Difficulty.Medium
					&& !lang.IsIndia())
					remoteConfigKey = GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_MEDIUM;
				else if (diff == Shared.NPlayers.Difficulty.Hard
					&& !lang.IsIndia())
					remoteConfigKey = GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_HARD;
				else if (lang.IsIndia())
					remoteConfigKey = GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_INDIA;
				else if (diff == Shared.NPlayers.Difficulty.Disabled)
					remoteConfigKey = GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_LANG;
				else
					Debug.LogError($"'{diff}' & '{lang}' configuration not accounted for");

				int newValue;
				if (!AbTests.GetFromFirebase(remoteConfigKey, out newValue)
					&& !reportedBadAbValue)
				{
					reportedBadAbValue = true;
					var properties = GetFirebaseProperties();
					properties.Add("Type", "BadValue");
					properties.Add("ConfigKey", remoteConfigKey);
					properties.Add("Value", newValue);
					Analytics.Instance.LogEvent(JFAnalytics.EVENT_TYPE_WORDFINDER, properties);
				}

				if (diff == Shared.NPlayers.Difficulty.Easy
					&& !lang.IsIndia())
					eng1SetNum = newValue;
				else if (diff == Shared.NPlayers.Difficulty.Medium
					&& !lang.IsIndia())
					eng2SetNum = newValue;
				else if (diff == Shared.NPlayers.Difficulty.Hard
					&& !lang.IsIndia())
					eng3SetNum = newValue;
				else if (lang.IsIndia())
					indiaSetNum = newValue;
				else if (diff == Shared.NPlayers.Difficulty.Disabled)
					languageSetNum = newValue;
			}
#endif

			if (eng1SetNum < 0) eng1SetNum = EnglishEasyLevelSet;
			if (eng2SetNum < 0) eng2SetNum = EnglishMediumLevelSet;
			if (eng3SetNum < 0) eng3SetNum = EnglishHardLevelSet;
			if (indiaSetNum < 0) indiaSetNum = NonEnglishLevelSet;
			if (languageSetNum < 0) languageSetNum = NonEnglishLevelSet;

			if (_game.currDifficulty == Shared.NPlayers.Difficulty.Easy && !lang.IsIndia())
				return eng1SetNum >= 0 ? $"_{eng1SetNum:00}" : "";
			else if (_game.currDifficulty == Shared.NPlayers.Difficulty.Medium && !lang.IsIndia())
				return eng2SetNum >= 0 ? $"_{eng2SetNum:00}" : "";
			else if (_game.currDifficulty == Shared.NPlayers.Difficulty.Hard && !lang.IsIndia())
				return eng3SetNum >= 0 ? $"_{eng3SetNum:00}" : "";
			else if (lang.IsIndia())
				return indiaSetNum >= 0 ? $"_{indiaSetNum:00}" : "";
			else if (_game.currDifficulty == Shared.NPlayers.Difficulty.Disabled)
				return languageSetNum >= 0 ? $"_{languageSetNum:00}" : "";
			throw new Exception("BAAAAD BAD NOT GOOD");
		}

		private void LoadData()
		{
			// Load word data
			string wordsFileContents = FileHelpers.ReadStreamingAssetToString($"{FSpath.WordfinderData}wordsList.txt");
			string[] words = wordsFileContents.Split('\n');
			Filter.words = words.ToList();

			// Load level data
			string fileName = langMap[state.Language];
			fileName += GetLevelDataFilenamePostfix();
			lastFilenamePostfixForDebug = fileName;
			TextAsset levelData = (TextAsset) Resources.Load($"{FSpath.WordfinderDataResource}{fileName}");
			levels = JsonConvert.DeserializeObject<List<List<string>>>(levelData.text);

			if (levels == null)
				levels = new List<List<string>>();
			Level = Mathf.Clamp(Level, 0, levels.Count - 1);

			// Apply level data to game state
			CurrentLevel = Crossword.CreateFromPuzzle(levels[Level]);
		}

		public override void Start()
		{
#if UNITY_EDITOR
			Debug.Assert(oscillators.oscillator1 != null, "AudioGenerators is not set up for Wordfinder");
#endif
			base.Start();
			SoundManager.Play("Sounds/Wordfinder/BGM");
		}

		protected override void Awake()
		{
			DoAbSettingsInit();

			AppsFlyerAndFirebaseAnalyticsHelper.LogEvent(AppEvt.WordFinderLaunch);

			GetGame();

			mainCamera = Camera.main;
			canvasScaler = canvas.GetComponent<CanvasScaler>();

			keyboard = new Keyboard();
			keyboard.letterSetter = (key, newLetter) =>
			{
				key.letter = newLetter;
				key.text.text = key.letter.ToString().ToUpper();
			};

			if (state == null)
			{
				// Every difficulty starts at the first level with its own number of hints
				state = new GameState<StateForDiff>(this, (diff, language) => new StateForDiff
				{
					level = 0,
					numHintsRemaining = GetSettings(diff).startNumHints,
					placedWords = new List<WordPlacement>(),
					placedHints = new List<PlacedHint>(),
				});
			}

			LoadData();
			letterSize = (int) circle.transform.localScale.x;

			correctLetterEffectPool = new ParticleSystemPool(5, correctLetterEffect.gameObject);

			oscillators.oscillator1.state = DualOscillator.State.On;

			dragToast =
				MiscFunctions.GetPrefab<SmartToast>(SmartToast.FN)
					.MakeInGameObjCopy(canvas.gameObject)
					.EditLocalPosInside(new Vector2(-canvasScaler.referenceResolution.x / 2f, 20f))
					.HideToast();
			dragToast.dismissOnTouch = false;

			nextLevelPopup.blocksInput = false;
			nextLevelPopup.startHiden = false;
			nextLevelPopup.Hide(beforeComplete:
				() => SetNextLevelPopupBlocksInput(false),
				options: JTransition.ControlOptions.Instant);

			circleParent.SetActive(false);
			LoadLevel(needToGetNext: false);

			scheme = darkScheme;
			keyboard.ForEachKey((k) =>
			{
				k.normalState = scheme.normalState;
				k.selectedState = scheme.highlightedState;
				k.disabledState = scheme.normalState;
				k.state = KeyState.Normal;
			});

			UpdateHintButton();

			firebaseLogger.Log(new List<string>{AnalyticsAndMonitoringKeys.ScreenNameKey, AnalyticsAndMonitoringKeys.LocationKey},
				new List<object>{AnalyticsAndMonitoringScreenName.WordFinder, AnalyticsAndMonitoringLocation.WordFinderStart});
			trackAbsoluteSources.CheckLevelStartFlags();
		}

		private void UpdateHintButton(bool justGotAHint = false)
		{
			var settings = GetSettings();
			if (justGotAHint && settings.extraHintEvery > 0 && HintsUsed % settings.extraHintEvery == 0)
				NumHintsRemaining += 1;
			hintButton.SetHintAmount(NumHintsRemaining);
			hintButton.StartAttraction();
		}

		protected override void Restart()
		{
#if UNITY_EDITOR
			try
			{
				var actWRestart = JFUnitySceneManager.currentScene.GetRootGameObjects().SelectMany(obj => obj.GetComponentsInChildren<ActivateWithLevel>()).Single((o) => o.level == -2);
				actWRestart.gameObject.SetActive(true);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
#endif
			// The same level again, with nothing found.
			CurrentLevel.TileGrid.VisitCells((c) => c.SetLetter(' '));
			PlacedWords = new List<WordPlacement>();
			PlacedHints = new List<PlacedHint>();
			LoadLevel(needToGetNext: false);
			SaveState();
		}

		private Vector3 CalculateCirclePointPosition(float angle, float radius, Vector3 centerPosition)
		{
			angle = Mathf.Deg2Rad * angle;
			float x = (Mathf.Cos(angle) * radius) + centerPosition.x;
			float y = (Mathf.Sin(angle) * radius) + centerPosition.y;
			return new Vector3(x, y, 0f);
		}

		private Key[] GetKeys(bool includeInactive)
		{
			var buttons = keySequencer.gameObject.GetComponentsInChildren<JButton>(includeInactive);
			var keys = new Key[buttons.Length];
			for (int i = 0; i < buttons.Length; i++)
				keys[i] = buttons[i].gameObject.AddIfDoesntHave<Key>();
			return keys;
		}

		/// Load the next level data
		private void LoadLevel(bool needToGetNext = true)
		{
			// Get next level index
			if (needToGetNext)
			{
				Level = (Level + 1) % levels.Count;
			}

			// Build level data structures
			CurrentLevel = Crossword.CreateFromPuzzle(levels[Level]);
			bool restoring = PlacedWords.Count > 0;
			grid = GetComponentInChildren<CrosswordGrid>(true);
			grid.PlaceCrosswordIntoGrid(CurrentLevel, restoring, PlacedWords: PlacedWords);

			keyboard.SetStateOfAllKeysAndReset(KeyState.Normal);
			keyboard.RemoveAllListeners();
			keyboard.AddListener(new KeyListener(onTouchEnd: (k, isTouchEnd) => OnTouchEnded()));
			keyboard.SetLetters(GetKeys(true), CurrentLevel.KeyLetters);
			level = Level + 1;

			// Setup the key positions in and around the circle
			// The keys are always the same letters; they get shuffled/unshuffled by just changing each key's position to a random other key's position
			var keys = GetKeys(true);
			Array.Sort(keys, (k1, k2) =>
			{
				var v1 = k1.relativeStartPosition;
				var v2 = k2.relativeStartPosition;
				if (v1.x == v2.x)
				{
					if (v1.y == v2.y)
						return 0;
					return v1.y < v2.y ? -1 : 1;
				}

				return v1.x < v2.x ? -1 : 1;
			});
			float curAngle = 0f;
			float angleBetweenKeys = 360f / keys.Length;
			float curRadius = circleRadius;
			for (int i = 0; i < keys.Length; i++)
			{
				var k = keys[i];
				k.homePosition = k.relativeStartPosition =
					(Vector2) CalculateCirclePointPosition(curAngle, curRadius,
						circleParent.transform.position);
				curAngle = (curAngle + angleBetweenKeys) % 360f;
			}

			Log(DumpKeys(keys));

			// Colorize the letters
			keyboard.ForEachKey((k) => k.state = KeyState.Normal);
			keyboard.ForEachChar((cp) =>
			{
				var (key, c) = cp;
				key.state = (c == ' ' || c == '.') ? KeyState.Disabled : KeyState.Normal;
			});

			if (restoring)
			{
				// Put back what the player had already found
				foreach (var wp in PlacedWords.Where(w => w.guessed))
					PlaceWord(wp, checkForCompletion: false);
				foreach (var hint in PlacedHints)
					PlaceLetter(hint.letter, new Vector2Int(hint.x, hint.y));
				TrackLevelResume();
				CheckForCompletion();
			}
			else
			{
				var settings = GetSettings();
				for (int i = 0; i < settings.numHintsToPlaceAtStartOfEachLevel; i++)
					PlaceARandomHint(hintOnStartInitialDelay + hintOnStartStaggering * i, playHintPop: true, popN: i);
				puzzleTimer.Reset();
				TrackLevelStart();
			}

			UpdateGuessText();
		}

		private string DumpKeys(Key[] keys) => string.Join("\n", from k in keys
															let p = k.relativeStartPosition
															select $"{k.gameObject.name}, {k.letter}, ({p.x}, {p.y})");

		private void PlayRepeatWordSound()
		{
			repeatWordSound.Play();
		}

		private void PlayRightWordSound()
		{
			rightWordSound.Play();
		}

		private void PlayWrongWordSound()
		{
			if (wrongOscillator == null)
			{
				wrongOscillator = oscillators.oscillator1;
				wrongOscillator.inst.mode = InstPlayer.Mode.Q;
				wrongOscillator.credibleSourceVol = .165f;
				wrongOscillator.state = DualOscillator.State.On;
			}

			InstPlayer.Instance.PlayCmdSequence(new CommandSequence(new List<Command>
			{
				new Command.Ret(1f/60),
				new Command.PlayNote(2, "a3", .67998f, 1/2f),
				new Command.Ret(1 - 1/3f - 1/60),
				new Command.PlayNote(2, "gb3", .67998f, 2/3f),
				InstPlayer.restTo1,
				InstPlayer.restTo2,
				new Command.Sync(2,1),
			}), 1);
		}

		string GuessWord => keyboard.SortedSelectedKeys().StrCat(k => k.text.text);

		private void AnimateRepeatedWord(WordPlacement wp)
		{
			PlayRepeatWordSound();

			// Shake the letters of the word that was already found
			var pos = new Vector2Int(wp.horiz ? wp.index : wp.indexOriginal,
							wp.horiz ? wp.indexOriginal : wp.index);
			for (int i = 0; i < wp.word.Length; i++)
			{
				var tilePos = pos + (wp.horiz ? Vector2Int.right : Vector2Int.up) * i;
				ShakeVertical(CurrentLevel.TileGrid.GetAt(tilePos.x, tilePos.y));
			}

			DOVirtual.DelayedCall(shakeTime * numShakes, UpdateGuessText);
		}

		private void ShakeAndRemoveGuessText()
		{
			PlayWrongWordSound();
			var seq = ShakeHorizontal((ObjWithTransform)guessTextParent);
			lastGuessTextShakeSeq = seq;
			seq.onComplete += UpdateGuessText;
		}

		DG.Tweening.Sequence Bulge(ObjWithTransform obj, Vector2 origScale, float delay = 0f)
		{
			var newScale = (Vector2) obj.localScale * 1.15f;
			return DOTween.Sequence()
							.AppendInterval(delay)
							.Append(DOTween.To(() => obj.localScale, val => obj.localScale = val,
												newScale, guessBulgeTime))
							.Append(DOTween.To(() => obj.localScale, val => obj.localScale = val,
												origScale, guessBulgeTime));
		}

		DG.Tweening.Sequence ShakeHelper(float startPos /* rel to ref res */, Action<float, float> fn)
		{
			float dist = shakeDist;
			var seq = DOTween.Sequence();
			for (int i = 0; i < numShakes; i++)
			{
				seq.AppendCallback(() => fn(startPos + dist, shakeTime));
				seq.AppendInterval(shakeTime);
				seq.AppendCallback(() => fn(startPos - dist, shakeTime));
				seq.AppendInterval(shakeTime);
			}
			seq.AppendCallback(() => fn(startPos, shakeTime));
			seq.AppendInterval(shakeTime);
			return seq;
		}

		DG.Tweening.Sequence ShakeHorizontal(ObjWithTransform obj)
		{
			var rectTransform = obj.rectTransform;

			float startX = rectTransform.anchoredPosition.x;
			return ShakeHelper(startX, (pos, dur) => rectTransform.DOAnchorPosX(pos, dur))
				.OnComplete(() => rectTransform.anchoredPosition = new Vector2(startX, rectTransform.anchoredPosition.y));
		}

		DG.Tweening.Sequence ShakeVertical(Tile tile)
		{
			float startY = tile.y;
			return ShakeHelper(startY, (pos, dur) => DOTween.To(() => tile.y, val => tile.y = val, pos, dur))
				.OnComplete(() => tile.y = startY);
		}

		Vector2 GetScale(ObjWithTransform obj, ref Vector2? origScale, bool verboseDebug = false)
		{
			if (!origScale.HasValue)
				origScale = obj.localScale;

			var newScale = (Vector2) obj.localScale * 1.15f;
			return newScale;
		}

		private void BulgeAndRemoveGuessText()
		{
			var obj = (ObjWithTransform)guessTextParent;
			Vector2? origScale = null;
			GetScale(obj, ref origScale);
			var seq = Bulge(obj, origScale.Value, guessBulgePauseTime);
			lastGuessTextShakeSeq = seq;
			seq.onComplete += UpdateGuessText;
		}

		private void UpdateGuessText()
		{
			guessTextParent.GetComponent<TextMeshProUGUI>().text = GuessWord;
		}

		private void PlayNoteAndUpdateText()
		{
			bool keyOn = keyboard.AllKeysSelectOrAllKeysNotSelect();
			if (!keyOn)
				oscillators.oscillator1.inst.Play(UI.keyMappings[0, 0].Number, 0);
			else
				oscillators.oscillator2.inst.Play(UI.keyMappings[0, 0].Number, 0);

			UpdateGuessText();
		}

		private void Update()
		{
			var isTouchEnd = (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0);

			if (Application.isEditor && isTouchEnd)
			{
				Debug.LogWarning("Wordfinder: lastFilenamePostfixForDebug: " + lastFilenamePostfixForDebug);
			}
		}

		private void OnTouchEnded()
		{
			string guess = GuessWord;
			keyboard.ClearSelections();
			if (string.IsNullOrEmpty(guess))
				return;

			WordPlacement guessedWord = PlacedWords.FirstOrDefault(w => w.word == guess);

			if (guessedWord == null)
			{
				ShakeAndRemoveGuessText();
				return;
			}

			if (guessedWord.guessed)
			{
				AnimateRepeatedWord(guessedWord);
				return;
			}

			guessedWord.guessed = true;
			PlayRightWordSound();
			BulgeAndRemoveGuessText();
			PlaceWord(guessedWord);
			SaveState();
		}

		private void DoLevelComplete()
		{
			AppsFlyerAndFirebaseAnalyticsHelper.LogEvent(AppEvt.LevelComplete,
				new Tuple<string, string>(FirebasePropertyStr.TYPE, FirebasePropertyStr.WORD_FINDER),
				new Tuple<string, long>(FirebasePropertyStr.LEVEL, Level));

			SoundManager.Play(winSound);

			UpdateGuessText();

			TrackLevelSuccess();

			SetNextLevelPopupBlocksInput(true);
			nextLevelPopup.Show(() => SoundManager.Play("Sounds/Wordfinder/LevelUp"),
								options: JTransition.ControlOptions.Instant);
		}

		private void SetNextLevelPopupBlocksInput(bool blocks)
		{
			nextLevelPopup.blocksInput = blocks;
			guessTextParent.SetActive(!blocks); // prevents 1 frame glitch where guess text starts on next level's popup
		}

		private void PlaceLetter(char c, Vector2Int pos, float delay = 0f, bool playHintPop = false, int popN = 0, bool autoIncPopN = false)
		{
			Tile tile = CurrentLevel.TileGrid.GetAt(pos.x, pos.y);

			if (tile.letter == c || c == ' ')
				return;

			DOVirtual.DelayedCall(delay, () =>
			{
				tile.SetLetter(c);
				if (playHintPop)
				{
					hintSound.Play(1f + popN * 0.1f);
					if (autoIncPopN)
						popN++;
					return;
				}

				var effect = correctLetterEffectPool.Instantiate();
				effect.transform.position =
					UI.cellAnchors[CurrentLevel.width - pos.x - 1, CurrentLevel.height - pos.y - 1].transform.position;
			});
		}

		private void CheckForCompletion()
		{
			if (PlacedWords.All(w => w.guessed))
				DoLevelComplete();
		}

		void PlaceWord(WordPlacement wp, bool checkForCompletion = true, float delay = 0f)
		{
			var pos = new Vector2Int(wp.horiz ? wp.index : wp.indexOriginal,
							wp.horiz ? wp.indexOriginal : wp.index);
			for (int i = 0;
				i < wp.word.Length;
				i++)
			{
				PlaceLetter(wp.word[i], pos + (wp.horiz ? Vector2Int.right : Vector2Int.up) * i,
					delay + correctLetterDelayPerLetter * i);
			}

			if (checkForCompletion)
				CheckForCompletion();
		}

		private Key GetKey(char c)
		{
			foreach (var k in GetKeys(false))
			{
				if (k.letter == c)
					return k;
			}
			return null;
		}

		public void OnNextLevelPopupComplete()
		{
			SetNextLevelPopupBlocksInput(false);
			NextLevel();
		}

		private void NextLevel()
		{
			CurrentLevel.TileGrid.VisitCells((c) => c.SetLetter(' '));
			guessTextParent.GetComponent<TextMeshProUGUI>().text = "";
			PlacedWords = new List<WordPlacement>();
			PlacedHints = new List<PlacedHint>();
			LoadLevel();
			SaveState();
		}

		public void OnShuffleClick()
		{
			if (lettersMoving)
				return;

			keyboard.ClearSelections();
			UpdateGuessText();

			// Give every key the position of another key
			var keys = GetKeys(false);
			var positions = keys.Select(k => k.homePosition).ToList();
			for (int i = positions.Count - 1; i > 0; i--)
			{
				int j = Random.Range(0, i + 1);
				(positions[i], positions[j]) = (positions[j], positions[i]);
			}

			lettersMoving = true;
			for (int i = 0; i < keys.Length; i++)
			{
				keys[i].homePosition = keys[i].relativeStartPosition = positions[i];
				keys[i].transform.DOMove(positions[i], letterShuffleTime);
			}
			DOVirtual.DelayedCall(letterShuffleTime, () => lettersMoving = false);
		}

		List<FlexGrid<Tile>.TileWithPos> AllNotGuessedTiles => CurrentLevel.TileGrid.GetValuesWithPosition()
								.Where(t => t.value.letter == ' '
											&& !PlacedHints.Any(h => h.x == t.position.x && h.y == t.position.y))
								.ToList();

		private void PlaceARandomHint(float delay = 0f, bool playHintPop = false, int popN = 0, bool autoIncPopN = false)
		{
			var notGuessedTiles = AllNotGuessedTiles;
			var hints = (from wp in PlacedWords
						 where !wp.guessed
						 let start = new Vector2Int(wp.horiz ? wp.index : wp.indexOriginal,
												wp.horiz ? wp.indexOriginal : wp.index)
						 from i in Enumerable.Range(0, wp.word.Length)
						 let pos = start + (wp.horiz ? Vector2Int.right : Vector2Int.up) * i
						 where notGuessedTiles.Any(t => t.position.x == pos.x && t.position.y == pos.y)
						 select (letter: wp.word[i], pos)).ToList();
			if (hints.Count == 0)
				return;

			var hint = hints[Random.Range(0, hints.Count)];
			PlacedHints.Add(new PlacedHint { x = hint.pos.x, y = hint.pos.y, letter = hint.letter });
			PlaceLetter(hint.letter, hint.pos, delay, playHintPop, popN, autoIncPopN);
		}

		private void IncHintsAndGiveHint()
		{
			HintsUsed++;
			GiveHint();
		}

		private void GiveHint()
		{
			if (NumHintsRemaining <= 0)
				return;

			NumHintsRemaining--;
			PlaceARandomHint(playHintPop: true);
			UpdateHintButton(justGotAHint: true);
			SaveState();
		}

		public void OnHintClick()
		{
			AppsFlyerAndFirebaseAnalyticsHelper.LogEvent(AppEvt.HintButtonPressed,
				new Tuple<string, string>(FirebasePropertyStr.TYPE, FirebasePropertyStr.WORD_FINDER));
			if (NumHintsRemaining > 0)
				IncHintsAndGiveHint();
		}

		protected override void GameIsAboutToExit()
		{
			ExpectingComeback = true;
			TrackLevelQuit();
		}

		protected override void GameIsAboutToPause()
		{
		}

		private Dictionary<string, object> GetGeneralTrackingInfo(bool isStart)
		{
			return new Dictionary<string, object>()
			{
				[TrackingKeys.game] = JFAnalytics.GAME_TYPE_WORDFINDER,
				[TrackingKeys.level] = Level,
				[TrackingKeys.resumedLevel] = isStart && ExpectingComeback,
				[TrackingKeys.difficulty] = _game.currDifficulty,
				[TrackingKeys.difficultyFullString] = _game.difficulty,
				[TrackingKeys.language] = _game.lang,
			};
		}

		private void Track(LevelEventType eventType, Dictionary<string, object> extraInf = null, bool isStart = false)
		{
			var info = GetGeneralTrackingInfo(isStart);
			info["eventType"] = eventType.ToString();
			if (extraInf != null)
			{
				foreach (var kvp in extraInf)
					info[kvp.Key] = kvp.Value;
			}
			Analytics.Instance.LogEvent(JFAnalytics.EVENT_TYPE_WORDFINDER, info);
		}

		private void TrackLevelStart()
		{
			Track(LevelEventType.LevelBegin, isStart: true);
		}

		private void TrackLevelResume()
		{
			Track(LevelEventType.LevelResume, isStart: true);
		}

		private void TrackLevelQuit()
		{
			Track(LevelEventType.LevelQuit, new Dictionary<string, object>
			{
				["attempts"] = CurrentLevel.Attempts + 1,
				[TrackingKeys.duration] = (int) TimeSoFarOnThisPuzzle / 1000,
			});
		}

		private void TrackLevelSuccess()
		{
			Track(LevelEventType.LevelFinish, new Dictionary<string, object>
			{
				["attempts"] = CurrentLevel.Attempts + 1,
				[TrackingKeys.duration] = (int) TimeSoFarOnThisPuzzle / 1000,
			});
		}

		public void OnReportIssueClick()
		{
			Application.OpenURL("mailto:reports@studio.example");
			BackButton();
			var properties = this.CreateAnalyticsPropertiesWithTimeTakenInMS((int)TimeSoFarOnThisPuzzle);
			Analytics.Instance.LogEvent(JFAnalytics.EVENT_TYPE_REPORT_LEVEL_ISSUE, properties);
		}

		private int EnglishEasyLevelSet { get; set; }
		private int EnglishMediumLevelSet { get; set; }
		private int EnglishHardLevelSet { get; set; }
		private int NonEnglishLevelSet { get; set; }

		public int InBetweenAdsDelay { get; set; } = 10_000;

		private void DoAbSettingsInit()
		{
#if FIREBASE
			try
			{
#endif
				if ((EnglishEasyLevelSet == 0
							|| EnglishMediumLevelSet == 0
							|| EnglishHardLevelSet == 0
							|| NonEnglishLevelSet == 0)
						&& Application.isEditor)
				{

					if (AbTests.debugOverride > 0)
					{
						EnglishEasyLevelSet = AbTests.debugOverride;
						EnglishMediumLevelSet = AbTests.debugOverride;
						EnglishHardLevelSet = AbTests.debugOverride;
						NonEnglishLevelSet = AbTests.debugOverride;
					}
					else
					{
						bool matchesSet01(int val) => val is >= 1 and <= 3;

						AbTests.GetFromFirebase(GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_EASY,
							out var abValueEasy);
						AbTests.GetFromFirebase(GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_MEDIUM,
							out var abValueMedium);
						AbTests.GetFromFirebase(GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_ENG_HARD,
							out var abValueHard);
						AbTests.GetFromFirebase(GlobalFastSettingsVars.PK_WORDFINDER_LEVEL_SET_1_LANG,
							out var abValueNoneng);
						Debug.Assert(matchesSet01(abValueEasy) && matchesSet01(abValueMedium) &&
									 matchesSet01(abValueHard) && matchesSet01(abValueNoneng));
						
						EnglishEasyLevelSet = abValueEasy;
						EnglishMediumLevelSet = abValueMedium;
						EnglishHardLevelSet = abValueHard;
						NonEnglishLevelSet = abValueNoneng;

						InBetweenAdsDelay = AbTests.GetFromFirebase(GlobalFastSettingsVars.WORDFINDER_TIMER_DELAYINMS, out var _) ? InBetweenAdsDelay : 26_000;
					}
				}

				if (EnglishEasyLevelSet == 0)
				{
					EnglishEasyLevelSet = 1;
					EnglishMediumLevelSet = 1;
					EnglishHardLevelSet = 1;
					NonEnglishLevelSet = 1;
				}
#if FIREBASE
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				ExceptionRescue();
			}
#endif
		}

		void AddAbSettingsToDebugOptions(DebugOptions.Category settings)
		{
		}
	}
}
