// Stand-in for Firebase Remote Config: it holds the defaults the code sets; a fetch brings no new values, so activated values are the defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public class FirebaseRemoteConfig
	{
		public static FirebaseRemoteConfig DefaultInstance { get; } = new FirebaseRemoteConfig();

		private readonly Dictionary<string, ConfigValue> values = new Dictionary<string, ConfigValue>();

		public IDictionary<string, ConfigValue> AllValues => new Dictionary<string, ConfigValue>(values);

		public Task SetDefaultsAsync(IDictionary<string, object> defaults)
		{
			foreach (KeyValuePair<string, object> pair in defaults)
			{
				values[pair.Key] = new ConfigValue(Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			return Task.CompletedTask;
		}

		public Task EnsureInitializedAsync()
		{
			return Task.CompletedTask;
		}

		public Task FetchAsync(TimeSpan cacheExpiration)
		{
			return Task.CompletedTask;
		}

		// Nothing was fetched, so nothing new is activated.
		public Task<bool> ActivateAsync()
		{
			return Task.FromResult(false);
		}
	}

	public struct ConfigValue
	{
		public string StringValue { get; }

		public long LongValue => long.Parse(StringValue, CultureInfo.InvariantCulture);
		public double DoubleValue => double.Parse(StringValue, CultureInfo.InvariantCulture);
		public bool BooleanValue => bool.Parse(StringValue);

		internal ConfigValue(string value)
		{
			StringValue = value;
		}
	}
}
