/*
 * Interpolates all four channels, alpha included, by the eased t the base class passes.
 */
using UnityEngine;

namespace RennoTo.Tween
{
	public class KTweenColor : KTween<Color>
	{
		protected override Color Lerp(float t)
		{
			return new Color(start.r + (end.r - start.r) * t, start.g + (end.g - start.g) * t,
				start.b + (end.b - start.b) * t, start.a + (end.a - start.a) * t);
		}
	}
}
