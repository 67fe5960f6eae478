using System;
using System.IO;
using Newtonsoft.Json;

namespace RennoTo.Util
{
	public static class KDebug
	{
		/// <summary>
		/// Logs the arguments joined with spaces.
		/// </summary>
		public static void Print(params object[] args)
		{
			UnityEngine.Debug.Log(string.Join(" ", args));
		}

		/// <summary>
		/// Without args the text is logged as is, so braces in it (stack traces) are safe.
		/// </summary>
		public static void Log(string format, params object[] args)
		{
			UnityEngine.Debug.Log(args.Length == 0 ? format : string.Format(format, args));
		}
	}

	public static class KJSON
	{
		public static string Serialize(object o, bool pretty = false)
		{
			return JsonConvert.SerializeObject(o, pretty ? Formatting.Indented : Formatting.None);
		}

		public static T Deserialize<T>(string s)
		{
			return JsonConvert.DeserializeObject<T>(s);
		}

		/// <summary>
		/// Gives default(T) when the file is missing or does not parse.
		/// </summary>
		public static T ReadFile<T>(string path)
		{
			try
			{
				return Deserialize<T>(File.ReadAllText(path));
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		public static void WriteFile(string path, object o)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, Serialize(o));
		}
	}

	public static class KRand
	{
		private static Random rand = new Random();

		/// <summary>
		/// 0 to n-1.
		/// </summary>
		public static int RandInt(int n)
		{
			return rand.Next(n);
		}
	}

	public static class KUtil
	{
		/// <summary>
		/// Unix time in seconds.
		/// </summary>
		public static long getUTCTime()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}
	}
}
