/*
 * Measures play sessions and reports them to analytics. Initialize runs HandleSessionStart, which
 * uses whatever Load restored to decide between a first session and a returning one, emits the
 * matching events and then starts a new session. OnApplicationPause adds up paused real time, so
 * the active length leaves out time spent in the background, and it persists on every pause. Load
 * also zeroes the daily spent and earned coin and gem counters whenever the stored day needs a
 * daily reset.
 */
using System;
using System.Reflection;
using CalveNor.Shared.Analytics;
using CalveNor.Shared.Backends;
using CalveNor.Shared.Models;
using UnityEngine;

namespace CalveNor.Shared.Trackings
{
	internal class SessionTracking : ModelBase, ITracking
	{
		internal static SessionTracking instance { get; private set; }

		internal DateTime sessionStartedAt { get; private set; }

		internal int activeDaysInARow { get; private set; }
		
		internal int totalDaysActive { get; private set; }

		internal int sessionsCount { get; private set; }

		internal int daysSinceLastSession { get; private set; }

		internal float pausedSecondsSinceStartup { get; private set; }

		/// <summary>
		/// Real time since startup minus paused time; for example 600 s elapsed with 120 s paused
		/// gives 480 s active.
		/// </summary>
		internal float activeSecondsSinceStartup => Time.realtimeSinceStartup - pausedSecondsSinceStartup;
		
		/// <summary>
		/// Rounded to whole seconds, so 479.6 s of active time reports as 480.
		/// </summary>
		internal int sessionLength => Mathf.RoundToInt(activeSecondsSinceStartup);
		
		internal bool noAdsInSession => noAdsInSessionNumber > 0;

		public bool trackIfSandboxBroken => true;
		
		[SerializeField] private DateTime sessionEndedAt;
		[SerializeField] private float pausedAtRealtimeSinceStartup;
		[SerializeField] private int noAdsInSessionNumber;
		[SerializeField] private DateTime dailySpentCoinsAndGemsLastDay;
		[SerializeField] private int dailySpentCoins, dailySpentGems;
		[SerializeField] private int dailyEarnedCoins, dailyEarnedGems;
		[SerializeField] private float walkSpeed;

		private static readonly string SESSION_STARTED_AT_PREF = "sessionStartedAt";
		private static readonly string SESSION_ENDED_AT_PREF = "sessionEndedAt";
		private static readonly string ACTIVE_DAYS_IN_A_ROW_PREF = "activeDaysInARow";
		private static readonly string TOTAL_DAYS_ACTIVE_PREF = "totalDaysActive";
		private static readonly string SESSIONS_COUNT_PREF = "sessionsCount";

		/// <summary>
		/// HandleSessionStart runs before instance is assigned, so instance is still unset while
		/// the session events are being sent.
		/// </summary>
		public void Initialize()
		{
			HandleSessionStart();
			instance = this;
		}

		/// <summary>
		/// On pause it records the pause moment and the end time and saves at once. On resume it
		/// adds the gap: paused at 100 s and resumed at 130 s adds 30 s.
		/// </summary>
		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				pausedAtRealtimeSinceStartup = Time.realtimeSinceStartup;
				sessionEndedAt = DateTime.UtcNow;
				Save();
			}
			else
			{
				pausedSecondsSinceStartup += Time.realtimeSinceStartup - pausedAtRealtimeSinceStartup;
				pausedAtRealtimeSinceStartup = 0;
			}
		}

		private void HandleSessionStart()
		{
			// A start time that still holds its unused value means no session was ever stored, so
			// counters start from their first values.
			if (sessionStartedAt.IsUnusedValue()) // first session
			{
				activeDaysInARow++;
				
				sessionsCount++;
				totalDaysActive++;
				daysSinceLastSession = 0;

				AnalyticsTracking.instance.Track("FIRST_SESSION", 
												                      new ("callerMethod", MethodBase.GetCurrentMethod().Name + "@SessionTracking.cs"),
												                      new ("totalDaysActive", totalDaysActive),
												                      new ("sessionsCount", sessionsCount),
				                                                      new ("lostCoins", WalletBackend.instance.lostCoins.amount),
												                      new ("lostGems", WalletBackend.instance.lostGems.amount));
			}
			else // not first session
			{
				// The cast truncates whole days, so 1.9 days gives 1. Only a positive gap is added
				// to totalDaysActive.
				daysSinceLastSession = (int)(DateTime.UtcNow - sessionStartedAt).TotalDays;
				if (daysSinceLastSession > 0) totalDaysActive += daysSinceLastSession;

				// Reports the previous session from the restored state before the fields are reset
				// for the new session below.
				AnalyticsTracking.instance.Track("SESSION_END", 
					new("startedAt", sessionStartedAt),
				                                     new ("endedAt", sessionEndedAt),
				                                     new ("length", sessionLength),
				                                     new ("paused", pausedSecondsSinceStartup),
				                                     new ("noAdsInSession", noAdsInSession),
				                                     new ("activeDaysInARow", activeDaysInARow),
				                                     new ("totalDaysActive", totalDaysActive),
				                                     new ("sessionsCount", sessionsCount),
				                                     new ("daysSinceLastSession", daysSinceLastSession),
				                                     new ("callerMethod", MethodBase.GetCurrentMethod().Name + "@SessionTracking.cs"),
				                                     new ("lostCoins", WalletBackend.instance.lostCoins.amount),
				                                     new ("lostGems", WalletBackend.instance.lostGems.amount),
				                                     new ("dailySpentCoins", dailySpentCoins),
				                                     new ("dailySpentGems", dailySpentGems),
				                                     new ("dailyEarnedCoins", dailyEarnedCoins),
				                                     new ("dailyEarnedGems", dailyEarnedGems),
				                                     new ("energy", RobloxPlayerBackend.instance.obby.energy.ToInt()));
				AnalyticsTracking.instance.Track("SESSION_START",
				                                 new ("callerMethod", MethodBase.GetCurrentMethod().Name + "@SessionTracking.cs"));

				// Incremented after both events, so SESSION_END carries the count that excludes
				// the session now starting.
				sessionsCount++;
			}

			// Starts the new session: a fresh start time, no paused time and the no-ads flag
			// cleared.
			sessionStartedAt = DateTime.UtcNow;
			pausedSecondsSinceStartup = 0;
			noAdsInSessionNumber = 0;
		}

		/// <summary>
		/// Each call raises the count, and any count above zero makes noAdsInSession true until the
		/// next session start.
		/// </summary>
		internal void ActivateNoAdsInSession()
		{
			noAdsInSessionNumber++;
		}
		
		/// <summary>
		/// The current time is captured before the DAO fills in the fields. If a reset is needed,
		/// today becomes the new stamp and all four daily counters go to zero; nothing is saved
		/// here.
		/// </summary>
		internal override void Load()
		{
			var now = DateTime.UtcNow;
			
			DAORegistry.sessionTrackingDAO.Load(this);
			
			if (dailySpentCoinsAndGemsLastDay.IsDailyNoResetNeeded()) return;

			dailySpentCoinsAndGemsLastDay = now;
			dailySpentCoins = 0;
			dailySpentGems = 0;
			
			dailyEarnedCoins = 0;
			dailyEarnedGems = 0;
		}

		internal override void Save()
		{
			DAORegistry.sessionTrackingDAO.Save(this);
		}
	}
}
