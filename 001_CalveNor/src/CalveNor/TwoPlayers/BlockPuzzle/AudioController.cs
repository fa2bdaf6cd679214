using System;
using System.Collections;
using CalveNor.Shared.Models;
using UnityEngine;

namespace CalveNor.TwoPlayers.BlockPuzzle
{
    /// <summary>
    /// The game's sounds on the app's sound player. Numbered sounds belong to a sound bank this
    /// game doesn't ship, so they play nothing.
    /// </summary>
    public class AudioController
    {
        public static readonly AudioController instance = new AudioController();
        public bool changed;
        public bool changeSprite;
        public GameObject backgroundSong2;

        public static void PlaySound(AudioClip clip)
        {
            if (AudioManager.Instance != null && clip != null)
                AudioManager.Instance.Play(clip);
        }

        public static void PlaySound(int sound, int channel, float volume = 1f)
        {
        }

        public static void StopSound1()
        {
        }

        public void PlaySFX(AudioClip clip) => PlaySound(clip);
    }

    /// <summary>
    /// The app's controller, as the game reaches its sound.
    /// </summary>
    public class GameController
    {
        public static readonly GameController instance = new GameController();
        public AudioController soundController => AudioController.instance;
    }

    /// <summary>
    /// Trophies and achievements, kept in PlayerPrefs: a count per trophy, a flag once unlocked.
    /// </summary>
    public class GooglePlayController
    {
        public static readonly GooglePlayController instance = new GooglePlayController();

        public bool IsTrophyCompleted(string id) => PlayerPrefs.GetInt("trophy_" + id + "_done", 0) == 1;

        public void IncrementTrophy(string id) => PlayerPrefs.SetInt("trophy_" + id, PlayerPrefs.GetInt("trophy_" + id, 0) + 1);

        public void TryUnlockAchievement(string id) => PlayerPrefs.SetInt("trophy_" + id + "_done", 1);
    }

    public static class AchievementController
    {
        public static GooglePlayController instance => GooglePlayController.instance;
    }

    public static class AnalyticsManager
    {
        public static void WrongTurningSwitch() => Debug.Log("[Analytics] wrong turning switch");
    }

    public class TranslationController
    {
        public static readonly TranslationController instance = new TranslationController();
        public StringaTradotta highlightText;
    }

    /// <summary>
    /// Shows the state the game is in (its difficulty's name).
    /// </summary>
    public class PersistentStateController : MonoBehaviour
    {
        public static PersistentStateController instance;
        public string state;

        private void Awake() => instance = this;

        public void OnNewState(string state) => this.state = state;
    }

    /// <summary>
    /// The difficulty names shown, and the ones they go back to.
    /// </summary>
    public class LangaugeTranslation : MonoBehaviour
    {
        public string difficultyEasy, difficultyMedium, difficultyHard;
        public string easyAux, mediumAux, hardAux;
    }

    /// <summary>
    /// The best scores of today, this week and all time (the app's TemporalHighscores) for Block Puzzle.
    /// </summary>
    internal static class TemporalContainer
    {
        const string Key = "highscores_blockPuzzle";

        public static IEnumerator GetTemporalHighscoresRoutine(Action<TemporalHighscores> done)
        {
            done(TemporalHighscores.Load(Key));
            yield break;
        }

        public static void UpdateTemporalHighscores(int score) => TemporalHighscores.Load(Key).Update(score);
    }

    /// <summary>
    /// Time from this device (there is no server).
    /// </summary>
    public static class MetaBlockConnection
    {
        public static TimeZoneInfo TimeZone => TimeZoneInfo.Local;

        public static DateTime GetServerTime() => DateTime.Now;
    }

    public class DailyDate
    {
        public DateTime Start;

        public DailyDate(DateTime time, TimeZoneInfo zone)
        {
            Start = TimeZoneInfo.ConvertTime(time, zone).Date;
        }

        public override string ToString() => Start.ToString("d MMM");
    }

    public class WeeklyDate : DailyDate
    {
        public WeeklyDate(DateTime time, TimeZoneInfo zone) : base(time, zone)
        {
            Start = Start.AddDays(-(((int)Start.DayOfWeek + 6) % 7));
        }
    }

    public class MonthlyDate : DailyDate
    {
        public MonthlyDate(DateTime time, TimeZoneInfo zone) : base(time, zone)
        {
            Start = Start.AddDays(1 - Start.Day);
        }

        public override string ToString() => Start.ToString("MMMM");
    }
}
