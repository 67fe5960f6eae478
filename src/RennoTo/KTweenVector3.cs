/*
 * Interpolates each axis separately; the base class sends end itself instead of Lerp(1).
 */
using UnityEngine;

namespace RennoTo.Tween
{
	public class KTweenVector3 : KTween<Vector3>
	{
		protected override Vector3 Lerp(float t)
		{
			return new Vector3(start.x + (end.x - start.x) * t, start.y + (end.y - start.y) * t,
				start.z + (end.z - start.z) * t);
		}
	}
}
