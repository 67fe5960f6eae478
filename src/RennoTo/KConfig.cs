/*
 * Loads a named resource on first request and caches it by name, so later calls for the same name
 * reuse one instance and never reload it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RennoTo.Util
{
	/// <summary>
	/// A config resource: a TextAsset holding one flat JSON object.
	/// </summary>
	public class KConfig
	{
		private static Dictionary<string, KConfig> instances = new Dictionary<string, KConfig>();

		private Dictionary<string, string> values;

		public static KConfig GetInstance(string name)
		{
			KConfig cfg;
			if (!instances.TryGetValue(name, out cfg))
			{
				cfg = new KConfig();
				TextAsset asset = Resources.Load<TextAsset>(name);
				// A missing resource gives an empty table, so GetString then always returns defv.
				cfg.values = asset == null ? new Dictionary<string, string>() : KJSON.Deserialize<Dictionary<string, string>>(asset.text);
				instances[name] = cfg;
			}
			return cfg;
		}

		public string GetString(string key, string defv)
		{
			string v;
			return values.TryGetValue(key, out v) ? v : defv;
		}
	}
}
