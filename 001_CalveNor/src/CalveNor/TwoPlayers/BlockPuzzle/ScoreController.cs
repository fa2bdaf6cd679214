/*
 * Tracks the running score and picks which score band (daily, weekly, monthly, all-time or new
 * record) is shown, with its colour, title and sound. Awake and OnDestroy maintain the static
 * instance. Initialize must run before HasNewRecord or SaveScore, because it fills beginHighscores
 * from the stored highscores and starts fetching the temporal highscores. AddScore adds points and
 * animates the change, ChangeHighscore picks the final band, and SaveScore writes highscores back
 * to the user config. The settings array is indexed by casting ScoreType, so its entries must
 * follow the enum order.
 */
using I2.Loc;
using CalveNor.Shared.Models;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using static UnityEngine.ParticleSystem;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
	public class ScoreController : MonoBehaviour
	{
		public static ScoreController instance;

		public enum ScoreType
		{
			DAILY,
			WEEKLY,
			MONTHLY,
			ALLTIME,
			NEWRECORD,
		}

		/// <summary>
		/// One band's look and sound; Initialize replaces the titles of the daily, weekly and
		/// monthly bands with dates.
		/// </summary>
		[System.Serializable]
		public class ScoreSettings
		{
			public ScoreType scoreType;
			public StringaTradotta title;
			public Color backgroundColor;
			public int highscore;
			public AudioClip enterStateAudio;
			public StringaTradotta highscoreBeatenText;
		}

		[SerializeField]
		private ScoreSettings[] settings;
		/// <summary>
		/// Highscores from the user config at the time Initialize ran; the NEWRECORD entry stays 0.
		/// </summary>
		private int[] beginHighscores;

		public ScoreSettings currentSettings;

		/// <summary>
		/// Null until the fetch started in Initialize calls back; HasNewRecord returns (false,
		/// null) until then.
		/// </summary>
		internal TemporalHighscores temporalHighscores { get; private set; }

		public int score;

		/// <summary>
		/// Second fetch, started in Start, which ChangeHighscore uses to map the score to a band.
		/// </summary>
		private TemporalHighscores doa;

		public StringaTradotta highlightText;
		public StringaTradotta easyText;
		public StringaTradotta mediumText;
		public StringaTradotta hardText;

		/// <summary>
		/// Two text and panel pairs alternate; scoreIndex picks the current one, and AnimateScore
		/// flips it before each change.
		/// </summary>
		public TMP_Text scoreTextCurrent => scoreIndex == 0 ? scoreText0 : scoreText1;
		public TMP_Text scoreTextHidden => scoreIndex == 0 ? scoreText1 : scoreText0;
		public TMP_Text titleTextCurrent => scoreIndex == 0 ? titleText0 : titleText1;
		public TMP_Text titleTextHidden => scoreIndex == 0 ? titleText1 : titleText0;


		public RectTransform scoreCurrent => scoreIndex == 0 ? score0 : score1;
		public RectTransform scoreHidden => scoreIndex == 0 ? score1 : score0;

		public float scoreChangeDuration;
		public AnimationCurve scoreChangeCurve;

		//Begin animation
		[Header("Begin Animation")]
		public RectTransform highscoreElement;
		public float beginFadeInDuration;
		public AnimationCurve beginFadeInCurve;
		public CanvasGroup group;
		public Color easyColor;
		public Color mediumColor;
		public Color hardColor;

		public float beginInfoDuration;

		[Header("References")]
		public RectTransform score0;
		public TMP_Text titleText0;
		public TMP_Text scoreText0;
		public RectTransform score1;
		public TMP_Text titleText1;
		public TMP_Text scoreText1;
		public ParticleSystem scoreParticle;
		public UnityEngine.UI.Image backgroundImage;

		private int scoreIndex;
		private bool blocked;

		public void Initialize()
		{
			// The band from the previous session, looked up by ScoreType index.
			currentSettings = settings[(int)BlockPuzzleController.instance.userConfig.previousScoreType];
			backgroundImage.color = currentSettings.backgroundColor;

			temporalHighscores = null;
			// temporalHighscores is cleared first, so HasNewRecord reports no record until the new
			// value arrives.
			StartCoroutine(TemporalContainer.GetTemporalHighscoresRoutine(value => temporalHighscores = value));

			beginHighscores = new int[settings.Length];

			for (var i = 0; i < settings.Length; i++)
			{
				switch (i)
				{
					case (int)ScoreType.DAILY:
						beginHighscores[i] = BlockPuzzleController.instance.userConfig.dailyHighscore;
						break;

					case (int)ScoreType.WEEKLY:
						beginHighscores[i] = BlockPuzzleController.instance.userConfig.weeklyHighscore;
						break;

					case (int)ScoreType.MONTHLY:
						beginHighscores[i] = BlockPuzzleController.instance.userConfig.monthlyHighscore;
						break;

					case (int)ScoreType.ALLTIME:
						beginHighscores[i] = BlockPuzzleController.instance.userConfig.allTimeHighscore;
						break;
				}

				// Dates come from MetaBlockConnection's server time and time zone and are rebuilt
				// on every pass of the loop.
				var dailyDate = new DailyDate(MetaBlockConnection.GetServerTime(), MetaBlockConnection.TimeZone);
				var weeklyDate = new WeeklyDate(MetaBlockConnection.GetServerTime(), MetaBlockConnection.TimeZone);
				var monthlyDate = new MonthlyDate(MetaBlockConnection.GetServerTime(), MetaBlockConnection.TimeZone);

				switch (i)
				{
					case (int)ScoreType.DAILY:
						var dateResult = new StringaTradotta();
						// Each title is replaced by a date string; WEEKLY uses the week's start
						// with newlines removed.
						dateResult = dailyDate.ToString();
						settings[i].title = dateResult;
						break;

					case (int)ScoreType.WEEKLY:
						var weeklyResult = new StringaTradotta();
						weeklyResult = weeklyDate.Start.ToString().Replace("\n", "");
						settings[i].title = weeklyResult;
						break;

					case (int)ScoreType.MONTHLY:
						var monthlyResult = new StringaTradotta();
						monthlyResult = monthlyDate.ToString();
						settings[i].title = monthlyResult;
						break;
				}
			}
		}

		/// <summary>
		/// Mutes the second background song, waits 0.4 s, then fades the highscore element in over
		/// beginFadeInDuration. It keeps the element shown until 0.5 s before the band's enter
		/// sound would end, then hides it; a 2 s clip holds it for 1.5 s. blocked stays set for the
		/// whole time.
		/// </summary>
		private IEnumerator BeginAnimationRoutine()
		{
			AudioController.instance.backgroundSong2.GetComponent<AudioSource>().volume = 0f;

			highscoreElement.gameObject.SetActive(true);
			group.alpha = 0;
			blocked = true;
			yield return new WaitForSeconds(0.4f);
			var elapsedTime = 0f;
			while (group.alpha < 1 && elapsedTime < beginFadeInDuration)
			{
				group.alpha = beginFadeInCurve.Evaluate(elapsedTime / beginFadeInDuration);
				yield return new WaitForEndOfFrame();
				elapsedTime += Time.deltaTime;
			}
			yield return new WaitForSeconds(currentSettings.enterStateAudio.length - 0.5f);
			highscoreElement.gameObject.SetActive(false);
			blocked = false;
		}

		private void Awake()
		{
			instance = this;
		}

		private void OnDestroy()
		{
			instance = null;
		}

		private void Start()
		{
			StartCoroutine(BeginAnimationRoutine());

			StartCoroutine(TemporalContainer.GetTemporalHighscoresRoutine(value => doa = value));
		}

		/// <summary>
		/// placedBlocks above 19 and above 29 each try an achievement. Points are 10 on the
		/// all-time band when blocks were placed, and otherwise 300 per destroyed block times
		/// streak; 2 blocks at streak 3 give 1800. With no second-board change, the all-time band
		/// gives 300 per block at streak 0 instead of nothing.
		/// </summary>
		public void AddScore(int streak, int destroyedBlocks = 0, int placedBlocks = 0)
		{
			var scoreIncrease = 0;
			var scoreIncreaseGenerated = 0;

			if (placedBlocks > 19)
			{
				AchievementController.instance.TryUnlockAchievement("scarecrow");
			}

			if (placedBlocks > 29)
			{
				AchievementController.instance.TryUnlockAchievement("thePiercingLook");
			}

			// A positive second-board change also sets the generated figure to 24000 and counts a
			// trophy; the value is reset to 0 after every call.
			if (BlockPuzzleController.instance.latestSecondBoardScoreChange > 0)
			{
				scoreIncrease = currentSettings.scoreType == ScoreType.ALLTIME && placedBlocks > 0 ? 10 : 300 * destroyedBlocks * streak;
				scoreIncreaseGenerated = 24000;
				AchievementController.instance.TryUnlockAchievement("abrickfor"); // First Brick
				GooglePlayController.instance.IncrementTrophy("blockparty");
			}
			else
			{
				if (currentSettings.scoreType == ScoreType.ALLTIME && placedBlocks > 0)
				{
					scoreIncrease = 10;
				}
				else if (currentSettings.scoreType == ScoreType.ALLTIME && 
					BlockPuzzleController.instance.latestSecondBoardScoreChange == 0 && destroyedBlocks > 0 && streak == 0)
				{
					scoreIncrease = 300 * destroyedBlocks;
				}
				else
				{
					scoreIncrease = 300 * destroyedBlocks * streak;
				}
				
				scoreIncreaseGenerated = 0;
			}

			score += scoreIncrease;

			BlockPuzzleController.instance.latestSecondBoardScoreChange = 0;

			// The animation receives the score before and after the change.
			StartCoroutine(AnimateScore(score - scoreIncrease, score, scoreIncrease, scoreIncreaseGenerated));
		}

		/// <summary>
		/// Counts the shown number from oldScore to newScore along scoreChangeCurve, while the
		/// particle colour moves between the first two bands in steps of 1/settings.Length.
		/// </summary>
		private IEnumerator AnimateScore(int oldScore, int newScore, int oldText, int newText)
		{
			scoreIndex = scoreIndex == 0 ? 1 : 0;

			var beginColor = new Color(0, 0, 0, 0);
			var elapsedTime = 0f;

			while (elapsedTime < scoreChangeDuration)
			{
				var textPercentage = scoreChangeCurve.Evaluate(elapsedTime / scoreChangeDuration);
				scoreTextCurrent.text = Mathf.RoundToInt(Mathf.Lerp(oldScore, newScore, textPercentage)).ToString();

				// (int)textPercentage is 0 while the curve is below 1, so settings0 is the first
				// band and settings1 the second; at exactly 1 they become the second and third.
				var settingsIndex = Mathf.Min(settings.Length - 1, ((int)textPercentage) + 1);
				// settingAmount counts whole steps of 1/Length: with 5 bands and a curve value of
				// 0.5 it is 2, and settingPercentage is 0.4.
				var settingAmount = (int)(settings.Length * textPercentage) - (int)textPercentage * settings.Length;
				var settingPercentage = (float)settingAmount / settings.Length;

				var settings0 = settings[(int)textPercentage];
				var settings1 = settings[settingsIndex];
				var color0 = LocalizationManager.IsRightToLeft() ?
					elapsedTime / scoreChangeDuration >= 1f ? settings1.backgroundColor : settings0.backgroundColor
					: elapsedTime / scoreChangeDuration >= 1f ? settings0.backgroundColor : settings1.backgroundColor;

				var color1 = scoreParticle.main.startColor;
				color1.mode = ParticleSystemGradientMode.RandomColor;
				var modifiedColor = LocalizationManager.IsRightToLeft() ?
					Color.Lerp(settings1.backgroundColor, settings0.backgroundColor, settingPercentage)
					 : Color.Lerp(settings0.backgroundColor, settings1.backgroundColor, settingPercentage);

				color1.colorMin = modifiedColor;
				color1.colorMax = modifiedColor;

				var main = scoreParticle.main;
				main.startColor = color1;

				color0.a = 1;
				// When settings0 is a different band other than NEWRECORD, it becomes current and
				// its sound plays, once per change.
				if (currentSettings.scoreType != settings0.scoreType && settings0.scoreType != ScoreType.NEWRECORD)
				{
					currentSettings = settings0;
					AudioController.PlaySound(currentSettings.enterStateAudio);
				}

				beginColor = Color.Lerp(beginColor, color0, textPercentage);

				yield return new WaitForEndOfFrame();
				elapsedTime += Time.deltaTime;
			}

			scoreTextCurrent.text = newScore.ToString();
			backgroundImage.color = currentSettings.backgroundColor;
			// The hidden panel is parked 200 units below, ready for the next change.
			scoreHidden.localPosition = new Vector2(0, -200);
		}

		/// <summary>
		/// Returns (true, NEWRECORD settings) only when the fetched all-time highscore beats the
		/// one read at Initialize; otherwise (false, null).
		/// </summary>
		public (bool, ScoreSettings) HasNewRecord()
		{
			return temporalHighscores == null ? default : temporalHighscores.allTime > beginHighscores[(int)ScoreType.ALLTIME] ? (true, settings[(int)ScoreType.NEWRECORD]) : default;
		}

		/// <summary>
		/// Reports the difficulty name in lower case to PersistentStateController when one exists.
		/// It then shows either the new-record band after a delay or, at once, the band that doa
		/// gives for the score.
		/// </summary>
		public void ChangeHighscore()
		{
			if (BlockPuzzleController.instance.isEasyMode)
			{
				if (PersistentStateController.instance)
				{
					PersistentStateController.instance.OnNewState(easyText.ToString().ToLower());
				}
			}
			else if (BlockPuzzleController.instance.isHardMode)
			{
				if (PersistentStateController.instance)
				{
					PersistentStateController.instance.OnNewState(hardText.ToString().ToLower());
				}
			}
			else
			{
				if (PersistentStateController.instance)
				{
					PersistentStateController.instance.OnNewState(mediumText.ToString().ToLower());
				}
			}

			var currentScoreSettings = HasNewRecord().Item2;
			if (currentScoreSettings != null)
			{
				StartCoroutine(ChangeHighscoreRoutine(currentScoreSettings));
			}
			else
			{
				var settingsIndex = doa.GetIndex(score);
				currentScoreSettings = settings[settingsIndex];

				backgroundImage.color = currentScoreSettings.backgroundColor;
				AudioController.PlaySound(currentScoreSettings.enterStateAudio);
				scoreParticle.Play();
				currentSettings = currentScoreSettings;
			}
		}

		private IEnumerator ChangeHighscoreRoutine(ScoreSettings previousSettings)
		{
			yield return new WaitForSeconds(1);

			// After a one-second delay the record settings become current, with their sound and
			// colour.
			currentSettings = previousSettings;
			AudioController.PlaySound(currentSettings.enterStateAudio);
			backgroundImage.color = currentSettings.backgroundColor;
			scoreParticle.Play();
		}

		/// <summary>
		/// Stored highscores never go down: each becomes the largest of the score, the stored value
		/// and the Initialize snapshot, so score 500, stored 700 and snapshot 600 give 700.
		/// Temporal highscores are updated except on EASY.
		/// </summary>
		public void SaveScore()
		{
			BlockPuzzleController.instance.userConfig.dailyHighscore = Mathf.Max(score, BlockPuzzleController.instance.userConfig.dailyHighscore, beginHighscores[(int)ScoreType.DAILY]);
			BlockPuzzleController.instance.userConfig.weeklyHighscore = Mathf.Max(score, BlockPuzzleController.instance.userConfig.weeklyHighscore, beginHighscores[(int)ScoreType.WEEKLY]);
			BlockPuzzleController.instance.userConfig.monthlyHighscore = Mathf.Max(score, BlockPuzzleController.instance.userConfig.monthlyHighscore, beginHighscores[(int)ScoreType.MONTHLY]);
			BlockPuzzleController.instance.userConfig.allTimeHighscore = Mathf.Max(score, BlockPuzzleController.instance.userConfig.allTimeHighscore, beginHighscores[(int)ScoreType.ALLTIME]);

			if (BlockPuzzleController.instance.userConfig.difficulty != BlockPuzzleController.GameDifficulty.EASY)
			{
				TemporalContainer.UpdateTemporalHighscores(score);
			}

			// Needs an object named LanguageTranslation in the scene; its difficulty strings are
			// reset from the aux copies.
			var lanTranslation = GameObject.Find("LanguageTranslation").GetComponent<LangaugeTranslation>();

			lanTranslation.difficultyEasy = lanTranslation.easyAux;
			lanTranslation.difficultyMedium = lanTranslation.mediumAux;
			lanTranslation.difficultyHard = lanTranslation.hardAux;
		}

	}

}
