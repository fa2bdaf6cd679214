/*
 * Keeps track of ad loads per placement and runs a polling loop that asks an IAdsLoaderWorker to
 * load each placement when conditions allow. PollLoad calls LoadingAllowed, which checks the
 * worker's connection state and drops load records older than 60 seconds. PollLoad then starts
 * loads for idle placements, or schedules itself again through the worker. The Notify callbacks
 * reset a placement's record, and some of them restart polling. loadingStartedAtByPlacement is the
 * state that all of these members read and write.
 */
using System;
using System.Collections.Generic;
using CalveNorUnity.ADS;
using UnityEngine;

namespace CalveNor.Shared.Ads
{
    internal class AdsLoader
    {
        private static readonly float MIN_LOAD_INTERVAL;
        private static readonly float MAX_LOAD_INTERVAL;
        private DateTime loadNextAt = DateTime.UtcNow;
        private float loadInterval;
        private string trackingNetwork;
        private string adType;
        private IAdsLoaderWorker worker;
        private bool canLoadInBackground;
        /// <summary>
        /// True only when no load is in flight and LoadingAllowed refuses. Reading it also prunes
        /// stale records and may log, because LoadingAllowed does both.
        /// </summary>
        internal bool blocksLoading { get => !loading && !LoadingAllowed(); }
        /// <summary>
        /// A placement counts as loading for 60 realtime seconds after a nonzero start time. For
        /// example, a start at 10 and now 65 still counts as loading.
        /// </summary>
        private bool loading
        {
            get
            {
                float now = Time.realtimeSinceStartup;
                foreach (var start in loadingStartedAtByPlacement)
                    if (start.Value != 0 && now - start.Value < 60f)
                        return true;
                return false;
            }
        }
        private DateTime? showAt = DateTime.UtcNow;

        private int startedCounts;
        private int endedCounts;
        /// <summary>
        /// A value of 0 means idle or reset. Any other value is the Time.realtimeSinceStartup at
        /// which a load was started.
        /// </summary>
        private Dictionary<string,float> loadingStartedAtByPlacement = new Dictionary<string, float>();

        /// <summary>
        /// Does nothing without a worker, so polling stops entirely until something calls this
        /// again after a worker exists.
        /// </summary>
        private void SchedulePollLoad(float delay)
        {
            if (worker == null)
            {
                return;
            }
            worker.Schedule(() => PollLoad(), delay);
        }

        /// <summary>
        /// Returns false while the worker is disconnected or connecting. Otherwise it removes
        /// records that are 60 seconds old or more, for example a start at 10 with now 75. It then
        /// reports whether any load is still fresh.
        /// </summary>
        private bool LoadingAllowed()
        {
            switch (worker.connectionState)
            {
                case ConnectionState.Disconnected:
                    return false;
                case ConnectionState.Connecting:
                    Debug.Log($"{adType}: delay next check again");
                    return false;
            }

            float now = Time.realtimeSinceStartup;
            // Keys are collected first because removing entries while enumerating the Dictionary
            // would throw.
            List<string> keysToRemove = null;
            foreach(string placement in loadingStartedAtByPlacement.Keys)
                if (loadingStartedAtByPlacement[placement] != 0 && now - loadingStartedAtByPlacement[placement] >= 60f)
                {
                    if (keysToRemove == null)
                        keysToRemove = new List<string>();
                    keysToRemove.Add(placement);
                }
                    
            if (keysToRemove != null)
                foreach (string placement in keysToRemove)
                    loadingStartedAtByPlacement.Remove(placement);

            return !loading;
        }

        private void PollLoad()
        {
            bool shallLoad = LoadingAllowed();
            if (shallLoad)
            {
                bool pollAgain = false;
                foreach (string placement in worker.placements)
                {
                    // canLoadInBackground bypasses every other check. Without it, loading needs no
                    // scene load in progress, worker.canLoad, more than 1 second since the level
                    // loaded, and app focus.
                    bool canLoad = canLoadInBackground || (!AdsManager.IsSceneLoading && worker.canLoad && Time.timeSinceLevelLoad > 1 && Application.isFocused);
                    if (canLoad && (!loadingStartedAtByPlacement.TryGetValue(placement, out float loadingStartedAt) || loadingStartedAt == 0))
                    {
                        DateTime now = DateTime.UtcNow;
                        Debug.Log($"{adType}({placement}): load at {now}");
                        // A missing key leaves loadingStartedAt at its default of 0, so in this
                        // branch the condition holds and each started load increments
                        // startedCounts.
                        if (loadingStartedAt == 0)
                            startedCounts++;
                        if (AdsManager.loadOnFrame)
                        {
                            AdsManager.instance.waiter.Enqueue(() =>
                            {
                                worker.Load(placement);
                            });
                            // The deferred path stores 0 instead of a timestamp, so this placement
                            // is not counted by the loading property.
                            loadingStartedAtByPlacement[placement] = 0;
                        }
                        else
                        {
                            worker.Load(placement);
                            loadingStartedAtByPlacement[placement] = Time.realtimeSinceStartup;
                        }
                    }
                    else
                    {
                        // Marks that a placement can't load yet, so a single poll is scheduled
                        // after the loop.
                        pollAgain = true;
                    }
                }

                // Only a skipped placement causes a reschedule here. When every placement started,
                // the next poll comes from a failure callback.
                if (pollAgain)
                    SchedulePollLoad(loadInterval);
                return;
            }

            SchedulePollLoad(loadInterval);           
        }

        internal void NotifyAdLoaded(string placement, DateTime utcNow)
        {
        }

        internal void NotifyAdFailedToLoad(string placement, DateTime utcNow, string error)
        {
            // Clearing the record lets the rescheduled poll retry this placement.
            loadingStartedAtByPlacement[placement] = 0;
            SchedulePollLoad(loadInterval);
        }

        internal void NotifyAdShow(string placement, DateTime utcNow)
        {
        }

        internal void NotifyAdOpening(string placement, DateTime utcNow)
        {
            Debug.Log($"{adType}({placement}): closing ad");
            // Resets the record without scheduling a poll.
            loadingStartedAtByPlacement[placement] = 0;
        }

        internal void NotifyAdImpression(string placement, DateTime utcNow)
        {
        }

        internal void NotifyAdShowFailed(string placement, string error)
        {
            loadingStartedAtByPlacement[placement] = 0;
            // A show failure retries after a fixed 0.3 seconds instead of loadInterval.
            SchedulePollLoad(0.3f);
        }
    }
}
