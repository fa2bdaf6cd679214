using System;
using UnityEngine;

namespace CalveNor.OfflineGames.Api
{
    /// <summary>
    /// The house ad's cross promotion: each promoted video plays in turn, and a click keeps the
    /// same one for an hour.
    /// </summary>
    internal static class ApiOfflineGames
    {
        private const string HOUR_STARTED_PREF = "crossPromotionHourStarted";
        private const string NEXT_VIDEO_PREF = "crossPromotionNextVideo";
        private const int VIDEOS = 2;

        internal enum OGAdLinkName
        {
            TwoPlayer,
            FourPlayers,
        }

        internal enum OGAdLinkLocation
        {
            HouseAdPopUpView,
            Games,
        }

        /// <summary>
        /// Forgets an hour that has passed.
        /// </summary>
        internal static void CrossPromotionResetIfNeeded(DateTime now)
        {
            if (!GetCrossPromotionIsInLastHour(now))
                PlayerPrefs.DeleteKey(HOUR_STARTED_PREF);
        }

        internal static bool GetCrossPromotionIsInLastHour(DateTime now)
        {
            return PlayerPrefs.HasKey(HOUR_STARTED_PREF)
                && now - new DateTime(long.Parse(PlayerPrefs.GetString(HOUR_STARTED_PREF))) < TimeSpan.FromHours(1);
        }

        /// <summary>
        /// The video to promote next; its hour starts now.
        /// </summary>
        internal static int GetCrossPromotionVideoNextPlay()
        {
            int next = PlayerPrefs.GetInt(NEXT_VIDEO_PREF, 0);
            PlayerPrefs.SetInt(NEXT_VIDEO_PREF, (next + 1) % VIDEOS);
            PlayerPrefs.SetString(HOUR_STARTED_PREF, TimeServiceRenvevik.Now.Ticks.ToString());
            return next;
        }

        internal static void TrackOGAdLinkClick(OGAdLinkName name, OGAdLinkLocation location, OGAdLinkLocation promoted)
        {
            Debug.Log($"Ad link {name} clicked in {location} ({promoted})");
        }
    }
}
