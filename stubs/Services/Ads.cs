// Stand-in for the project's AppLovin adapter base and helpers (Shared/Ads): ads load through MAX, which never fills.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalveNor.Shared.Ads.Applovin
{
	internal abstract class ApplovinAdBase : IAdsLoaderWorker
	{
		internal enum State
		{
			None,
			Loading,
			Loaded,
			Shown
		}

		private protected State state;
		private protected ApplovinAds.AdLogData logData;
		private protected ApplovinAds.AdLogData LogData { get => logData; set => logData = value; }
		private protected ApplovinAds.AdCallbacks Callbacks;
		private string placementToLoad;

		public bool blocksLoading => state == State.Loading;

		// The placements asked for so far.
		private readonly HashSet<string> requestedPlacements = new HashSet<string>();

		public IEnumerable<string> placements => requestedPlacements;
		public bool canLoad => state != State.Loading;
		public CalveNorUnity.ADS.ConnectionState connectionState => Application.internetReachability == NetworkReachability.NotReachable
			? CalveNorUnity.ADS.ConnectionState.Disconnected : CalveNorUnity.ADS.ConnectionState.Connected;

		public void Schedule(Action action, float delay)
		{
			CalveNor.Shared.Utils.ThreadUtil.CallLater(delay, action);
		}

		public void Load(string placement)
		{
			Load(placement, null);
		}

		// The subclasses subscribe their MAX callbacks here.
		public virtual void Initialize()
		{
		}

		internal void Load(string placement, Action<bool, string> callback)
		{
			placementToLoad = placement;
			requestedPlacements.Add(placement);
			Callbacks = new ApplovinAds.AdCallbacks(callback);
			LoadAd();
		}

		public abstract bool WillLoadAd();

		// Starts the log entry of the load; the subclass then asks MAX for the ad unit.
		public virtual string LoadAd()
		{
			if (!WillLoadAd())
			{
				return "Ad can't be loaded now.";
			}
			LogData = ApplovinAds.CreateLogData();
			LogData.adPlacementId = placementToLoad;
			state = State.Loading;
			return null;
		}

		private protected abstract void DestroyAd(string placement);

		private protected abstract string GetPlacement(string adUnitId);
	}

	internal static class ApplovinAds
	{
		internal const string NetworkName = "applovin";
		internal const string SdkVersion = "stand-in";

		internal static readonly Implementation applovinImplementation = new Implementation();

		internal static AdLogData CreateLogData()
		{
			return new AdLogData();
		}

		internal class Implementation
		{
			internal Func<DateTime> utcNow = () => DateTime.UtcNow;
			// No SDK key is set, so MAX is never started.
			internal string sdkKey = "";
			internal List<Action> initializer = new List<Action>();
		}

		// One analytics entry per load or show; entries are dropped when complete.
		internal class AdLogData
		{
			internal string adType;
			internal string adPlacementId;
			internal string errorCode;
			internal string errorMessage;
			internal string network;
			internal decimal declaredRevenue;
			internal bool noFill;
			internal bool completed;
			internal DateTime loadStartAt;
			internal DateTime loadFinishAt;

			internal void ErrorMessageAdded(string message)
			{
				errorMessage = message;
			}

			internal void NetworkResponseReceived(string network, decimal declaredRevenue)
			{
				this.network = network;
				this.declaredRevenue = declaredRevenue;
			}

			internal void FillNativeData(string network, string adType, int natural, string placement, string sdk)
			{
				this.network = network;
				this.adType = adType;
				adPlacementId = placement;
			}

			internal void Complete()
			{
				completed = true;
			}
		}

		internal class AdCallbacks
		{
			private readonly Action<bool, string> callback;

			internal AdCallbacks(Action<bool, string> callback)
			{
				this.callback = callback;
			}

			internal void Fire(bool success, string message)
			{
				callback?.Invoke(success, message);
			}
		}
	}

	// Lends a value for the span of a using block.
	internal static class RetrieveTimeReseter
	{
		internal static Lease<T> Take<T>(T value)
		{
			return new Lease<T>(value);
		}

		internal readonly struct Lease<T> : IDisposable
		{
			internal readonly T value;

			internal Lease(T value)
			{
				this.value = value;
			}

			public void Dispose()
			{
			}
		}
	}

	// Runs callbacks once a frame.
	internal class InternalNativeClient : MonoBehaviour
	{
		private static InternalNativeClient client;
		private readonly List<Action> everyFrame = new List<Action>();

		internal static InternalNativeClient Instance()
		{
			if (!client)
			{
				client = new GameObject("InternalNativeClient").AddComponent<InternalNativeClient>();
			}
			return client;
		}

		internal void EveryFrame(Action action)
		{
			everyFrame.Add(action);
		}

		private void Update()
		{
			foreach (Action action in everyFrame.ToArray())
			{
				action();
			}
		}
	}

	internal static class DictionaryExtensions
	{
		internal static bool TryGetKey<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TValue value, out TKey key)
		{
			foreach (KeyValuePair<TKey, TValue> pair in dictionary)
			{
				if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
				{
					key = pair.Key;
					return true;
				}
			}
			key = default;
			return false;
		}
	}
}

namespace CalveNorUnity.ADS
{
	internal enum ConnectionState
	{
		Disconnected,
		Connecting,
		Connected
	}
}
