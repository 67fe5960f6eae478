// Stand-in for DOTween (DG.Tweening): linear local move and rotate tweens of a Transform, run by UnityHost.Frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LogBehaviour
	{
		ErrorsOnly
	}

	public enum RotateMode
	{
		FastBeyond360
	}

	/// <summary>
	/// Moves one property of a transform from its value at creation to the end value.
	/// </summary>
	public class Tweener
	{
		internal Transform target;
		internal bool rotate, onlyY;
		internal Vector3 from, to;
		internal double start;
		internal float duration;

		// False once finished or the target is destroyed.
		internal bool Step(double now)
		{
			if (target == null)
				return false;
			float k = duration <= 0 ? 1 : (float)((now - start) / duration);
			if (k > 0.999f)
				k = 1;
			Vector3 v = from + (to - from) * k;
			if (rotate)
			{
				target.localEulerAngles = v;
			}
			else
			{
				if (onlyY)
					v = new Vector3(target.localPosition.x, v.y, target.localPosition.z);
				target.localPosition = v;
			}
			return k < 1;
		}
	}

	public static class DOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
		{
		}

		// A new tween on the same transform and property replaces the old one.
		internal static Tweener Add(Transform target, bool rotate, bool onlyY, Vector3 from, Vector3 to, float duration)
		{
			tweens.RemoveAll(t => t.target == (object)target && t.rotate == rotate);
			Tweener tw = new Tweener { target = target, rotate = rotate, onlyY = onlyY, from = from, to = to, start = UnityHost.now, duration = duration };
			tweens.Add(tw);
			return tw;
		}

		internal static void Step(double now)
		{
			foreach (Tweener tw in tweens.ToArray())
			{
				if (!tw.Step(now))
					tweens.Remove(tw);
			}
		}

		internal static void Clear()
		{
			tweens.Clear();
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(target, false, false, target.localPosition, endValue, duration);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return DOTween.Add(target, false, true, target.localPosition, new Vector3(0, endValue, 0), duration);
		}

		// Turns the Euler angles linearly, as FastBeyond360 does.
		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
		{
			return DOTween.Add(target, true, false, target.localEulerAngles, endValue, duration);
		}
	}
}
