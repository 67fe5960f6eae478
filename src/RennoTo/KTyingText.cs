using UnityEngine;
using UnityEngine.UI;

namespace RennoTo.Core
{
	/// <summary>
	/// A Text showing a number that counts to targetInt over about half a second.
	/// </summary>
	public class KTyingText : Text
	{
		private const float COUNT_TIME = 0.5f;

		private int target;
		private float shown;
		private float speed;

		public int targetInt
		{
			get { return target; }
			set
			{
				target = value;
				speed = Mathf.Abs(target - shown) / COUNT_TIME;
			}
		}

		/// <summary>
		/// Shows value at once.
		/// </summary>
		public void ResetTargetInt(int value)
		{
			target = value;
			shown = value;
			text = value.ToString();
		}

		void Update()
		{
			if (shown == target)
			{
				return;
			}
			float step = speed * Time.deltaTime;
			shown = Mathf.Abs(target - shown) <= step ? target : shown + (target > shown ? step : -step);
			text = ((int)shown).ToString();
		}
	}
}
