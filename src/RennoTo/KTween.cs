using System;
using UnityEngine;

namespace RennoTo.Tween
{
	/// <summary>
	/// Eases from start to end over duration seconds, calling back each frame, and once with end
	/// at the finish. A new StartTween restarts it.
	/// </summary>
	public abstract class KTween<T> : MonoBehaviour
	{
		public float duration = 0.5f;
		public T start;
		public T end;

		private Action<T> callback;
		private float elapsed;

		public void StartTween(Action<T> cb)
		{
			callback = cb;
			elapsed = 0f;
		}

		protected abstract T Lerp(float t);

		void Update()
		{
			if (callback == null)
			{
				return;
			}
			elapsed += Time.deltaTime;
			if (elapsed >= duration)
			{
				Action<T> cb = callback;
				callback = null;
				cb(end);
				return;
			}
			float t = elapsed / duration;
			callback(Lerp(t * t * (3f - 2f * t)));
		}
	}
}
