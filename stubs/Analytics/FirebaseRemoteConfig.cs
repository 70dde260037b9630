// Stand-in for Firebase Remote Config (Firebase.RemoteConfig): there is no network, so a fetch
// always fails and the values stay the defaults the game sets.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

		public static void SetDefaults(IDictionary<string, object> values)
		{
			foreach (KeyValuePair<string, object> pair in values)
				defaults[pair.Key] = pair.Value;
		}

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			return Task.FromException(new InvalidOperationException("Remote Config is not reachable"));
		}

		public static bool ActivateFetched()
		{
			return false;
		}

		public static ConfigValue GetValue(string key)
		{
			object value;
			defaults.TryGetValue(key, out value);
			return new ConfigValue(value);
		}
	}

	public struct ConfigValue
	{
		readonly object value;

		internal ConfigValue(object value)
		{
			this.value = value;
		}

		public long LongValue
		{
			get { return value == null ? 0 : Convert.ToInt64(value); }
		}
	}
}
