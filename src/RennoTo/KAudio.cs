using System.Collections.Generic;
using UnityEngine;

namespace RennoTo
{
	/// <summary>
	/// Plays music and sound effects by name from Resources/Audio, one AudioSource per name.
	/// </summary>
	public static class KAudio
	{
		private const string SFX_KEY = "KAudio.sfxEnable";

		private static GameObject root;
		private static Dictionary<string, AudioSource> sources = new Dictionary<string, AudioSource>();

		public static bool sfxEnable
		{
			get { return PlayerPrefs.GetInt(SFX_KEY, 1) == 1; }
			set { PlayerPrefs.SetInt(SFX_KEY, value ? 1 : 0); }
		}

		/// <summary>
		/// delay is in samples, as AudioSource.Play takes it.
		/// </summary>
		public static void PlaySFX(string name, ulong delay = 0)
		{
			if (!sfxEnable)
			{
				return;
			}
			GetSource(name).Play(delay);
		}

		public static void StopSFX(string name)
		{
			GetSource(name).Stop();
		}

		public static void PlayMusic(string name)
		{
			AudioSource src = GetSource(name);
			src.loop = true;
			src.Play();
		}

		public static void StopMusic(string name)
		{
			GetSource(name).Stop();
		}

		private static AudioSource GetSource(string name)
		{
			// The holder is gone after a scene teardown, and its sources with it.
			if (root == null)
			{
				root = new GameObject("KAudio");
				sources.Clear();
			}
			AudioSource src;
			if (!sources.TryGetValue(name, out src))
			{
				src = root.AddComponent<AudioSource>();
				src.clip = Resources.Load<AudioClip>("Audio/" + name);
				sources[name] = src;
			}
			return src;
		}
	}
}
