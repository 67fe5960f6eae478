using System;
using System.Collections;
using UnityEngine;

namespace RennoTo.Core
{
	/// <summary>
	/// Timeouts and next-frame calls on game time, run as coroutines of a runner object.
	/// </summary>
	public static class KCoroutines
	{
		private class Runner : MonoBehaviour
		{
		}

		private static Runner runner;

		private static Runner GetRunner()
		{
			// A destroyed runner (scene teardown) compares equal to null and is made again.
			if (runner == null)
			{
				runner = new GameObject("KCoroutines").AddComponent<Runner>();
			}
			return runner;
		}

		/// <summary>
		/// Calls action after ms milliseconds; the handle cancels it through ClearTimeout.
		/// </summary>
		public static object SetTimeout(Action action, float ms)
		{
			return GetRunner().StartCoroutine(Later(action, ms / 1000f));
		}

		public static void ClearTimeout(object handle)
		{
			if (handle != null && runner != null)
			{
				runner.StopCoroutine((Coroutine)handle);
			}
		}

		public static void NextFrame(Action action)
		{
			GetRunner().StartCoroutine(Later(action, -1f));
		}

		private static IEnumerator Later(Action action, float seconds)
		{
			if (seconds < 0)
			{
				yield return null;
			}
			else
			{
				yield return new WaitForSeconds(seconds);
			}
			action();
		}
	}
}
