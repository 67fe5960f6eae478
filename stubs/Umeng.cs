// Stand-in for the Umeng analytics SDK (Umeng.Analytics): logs events and calls, reads online config params from the JSON file that UMENG_CONFIG names.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Umeng
{
	public static class Analytics
	{
		public static void Event(string name)
		{
			Debug.Log("Umeng Event " + name);
		}

		public static void StartWithAppKeyAndChannelId(string key, string channel)
		{
			Debug.Log("Umeng Start appKey:" + key + " channel:" + channel);
		}

		public static void UpdateOnlineConfig()
		{
			Debug.Log("Umeng UpdateOnlineConfig");
		}

		/// <summary>
		/// JSON strings as their text, other values as their raw JSON; null when absent.
		/// </summary>
		public static string GetConfigParamForKey(string key)
		{
			string path = Environment.GetEnvironmentVariable("UMENG_CONFIG");
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return null;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				JsonElement v;
				if (!doc.RootElement.TryGetProperty(key, out v) || v.ValueKind == JsonValueKind.Null)
				{
					return null;
				}
				return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			}
		}
	}
}
