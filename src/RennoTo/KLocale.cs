using System.Collections.Generic;
using UnityEngine;

namespace RennoTo.Util
{
	/// <summary>
	/// The string table of one locale, from Resources/Locale/&lt;locale&gt;.
	/// </summary>
	public static class KLocale
	{
		private static Dictionary<string, string> table = new Dictionary<string, string>();

		public static void ResetLan(string locale)
		{
			TextAsset asset = Resources.Load<TextAsset>("Locale/" + locale);
			table = KJSON.Deserialize<Dictionary<string, string>>(asset.text);
		}

		/// <summary>
		/// The text for key formatted with args; the key itself when the table lacks it.
		/// </summary>
		public static string LocaleString(this string key, params object[] args)
		{
			string s;
			if (!table.TryGetValue(key, out s))
			{
				return key;
			}
			return args.Length == 0 ? s : string.Format(s, args);
		}
	}
}
