using System.Collections.Generic;
using RennoTo.Util;
using UnityEngine;

namespace RennoTo
{
	/// <summary>
	/// Build settings from the SSBuild resource: the distribution platform and the game version.
	/// </summary>
	public static class SSBuild
	{
		public static string platString;
		public static string gameVersion;

		public static void LoadInApp()
		{
			TextAsset asset = Resources.Load<TextAsset>("SSBuild");
			Dictionary<string, string> d = KJSON.Deserialize<Dictionary<string, string>>(asset.text);
			platString = d["platString"];
			gameVersion = d["gameVersion"];
		}
	}
}
