// Stand-in for the services the trackers read (Shared/Trackings): analytics calls are dropped; the tracking store keeps rows
// in memory and models in PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CalveNor.Shared.Trackings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace CalveNor.Shared.Services
{
	internal static class ConsentService
	{
		// App tracking transparency exists on iOS only.
		internal static bool attAuthorized;
	}

	internal class AppStateModel
	{
		internal static AppStateModel instance { get; } = new AppStateModel();

		// No time server is asked: the device clock is the network time.
		internal int serverTimeOffset => 0;

		internal DateTime GetNetworkTime()
		{
			return DateTime.UtcNow;
		}

		internal bool FulfillsMainConditions()
		{
			return true;
		}
	}

	internal static class Localizer
	{
		internal static string countryCode => RegionInfo.CurrentRegion.TwoLetterISORegionName;
	}
}

namespace CalveNor.Shared.Common
{
	internal static class Environment
	{
		private const string DEVICE_ID_PREF = "deviceId";

		// Made once and kept in PlayerPrefs.
		internal static string deviceId
		{
			get
			{
				if (!PlayerPrefs.HasKey(DEVICE_ID_PREF))
				{
					PlayerPrefs.SetString(DEVICE_ID_PREF, Guid.NewGuid().ToString());
				}
				return PlayerPrefs.GetString(DEVICE_ID_PREF);
			}
		}
	}

	internal static class AppInformation
	{
		internal static string modelIdentifier => System.Environment.OSVersion.VersionString;
		// Set on iOS builds only.
		internal static string iosShipmentAt => null;
		internal static string contentVersion => Application.version;
	}

	internal static class DefaultLogField
	{
		internal const string C_TIME_UTC = "c_time_utc";
		internal const string C_DEVICE_ID = "c_device_id";
		internal const string NETWORK_TIME = "network_time";
		internal const string BUILD_VERSION = "build_version";
		internal const string PLATFORM = "c_platform"; // GetFields also sends "platform"
		internal const string CONTENT_VERSION = "content_version";
		internal const string ACTION = "name"; // the event's name, which the tracker logs
		internal const string COUNTRY = "country";
	}
}

namespace CalveNor.Shared.Utilities
{
	internal static class TrackingExtensions
	{
		internal static long ToMillisecondsSinceEpoch(this DateTime dateTime)
		{
			return (long)(dateTime - DateTime.UnixEpoch).TotalMilliseconds;
		}

		// Runs the routine on a runner object that outlives scene changes.
		internal static Coroutine Start(this IEnumerator routine)
		{
			return CoroutineRunner.instance.StartCoroutine(routine);
		}

		private class CoroutineRunner : MonoBehaviour
		{
			private static CoroutineRunner runner;

			internal static CoroutineRunner instance
			{
				get
				{
					if (!runner)
					{
						GameObject go = new GameObject("CoroutineRunner");
						DontDestroyOnLoad(go);
						runner = go.AddComponent<CoroutineRunner>();
					}
					return runner;
				}
			}
		}
	}
}

namespace CalveNor.Shared.Analytics
{
	internal class AnalyticsTracking
	{
		internal static AnalyticsTracking instance { get; } = new AnalyticsTracking();

		internal void Track(string eventName, params Fields fields)
		{
		}

		// An event's fields; one field alone may also be given as (key, value).
		internal class Fields : IEnumerable<KeyValuePair<string, object>>
		{
			private readonly List<KeyValuePair<string, object>> fields = new List<KeyValuePair<string, object>>();

			public Fields()
			{
			}

			public Fields(string key, object value)
			{
				Add(new KeyValuePair<string, object>(key, value));
			}

			public void Add(KeyValuePair<string, object> field)
			{
				fields.Add(field);
			}

			public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
			{
				return fields.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}
	}
}

namespace CalveNor.Shared.Backends
{
	// The offline games have no wallet and no energy: nothing is lost or spent.
	internal class WalletBackend
	{
		internal static WalletBackend instance { get; } = new WalletBackend();

		internal Amount lostCoins = new Amount();
		internal Amount lostGems = new Amount();

		internal class Amount
		{
			internal int amount;
		}
	}

	internal class RobloxPlayerBackend
	{
		internal static RobloxPlayerBackend instance { get; } = new RobloxPlayerBackend();

		internal Obby obby = new Obby();

		internal class Obby
		{
			internal Energy energy = new Energy();
		}

		internal class Energy
		{
			internal int value;

			internal int ToInt()
			{
				return value;
			}
		}
	}
}

namespace CalveNor.Shared.Trackings
{
	internal static class DAORegistry
	{
		internal static readonly DebugDAO debugDAO = new DebugDAO();
		internal static readonly HistoryDAO historyDAO = new HistoryDAO();
		internal static readonly ModelDAO sessionTrackingDAO = new ModelDAO();

		internal class DebugDAO
		{
			internal void Log(string message)
			{
				Debug.Log(message);
			}
		}

		// The events that were sent, kept for this run.
		internal class HistoryDAO
		{
			internal readonly List<KeyValuePair<long, string>> rows = new List<KeyValuePair<long, string>>();

			internal void Insert(long sentAt, string json)
			{
				rows.Add(new KeyValuePair<long, string>(sentAt, json));
			}
		}

		// Keeps a model's fields as JSON in PlayerPrefs under the model's type name.
		internal class ModelDAO
		{
			private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

			internal void Load(object model)
			{
				string key = model.GetType().Name;
				if (PlayerPrefs.HasKey(key))
				{
					JsonConvert.PopulateObject(PlayerPrefs.GetString(key), model, settings);
				}
			}

			internal void Save(object model)
			{
				PlayerPrefs.SetString(model.GetType().Name, JsonConvert.SerializeObject(model, settings));
			}

			private class FieldsResolver : DefaultContractResolver
			{
				protected override List<MemberInfo> GetSerializableMembers(Type objectType)
				{
					return objectType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Cast<MemberInfo>().ToList();
				}

				protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
				{
					JsonProperty property = base.CreateProperty(member, memberSerialization);
					property.Readable = true;
					property.Writable = true;
					return property;
				}
			}
		}
	}

	internal static class SessionDateExtensions
	{
		// A DateTime never set is the default value.
		internal static bool IsUnusedValue(this DateTime dateTime)
		{
			return dateTime == default;
		}

		// The daily counters need no reset while it is still the same UTC day.
		internal static bool IsDailyNoResetNeeded(this DateTime lastDay)
		{
			return lastDay.Date == DateTime.UtcNow.Date;
		}
	}
}
