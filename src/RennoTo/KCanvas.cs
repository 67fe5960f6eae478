using UnityEngine;

namespace RennoTo.Core
{
	/// <summary>
	/// The UI root canvas: its size in canvas units and the scale to screen pixels.
	/// </summary>
	public class KCanvas : MonoBehaviour
	{
		public static KCanvas Instance;
		public static Vector2 cavasSize;

		void Awake()
		{
			Instance = this;
			cavasSize = ((RectTransform)transform).sizeDelta;
		}

		/// <summary>
		/// A screen-space canvas is scaled so that canvas units times its scale are pixels.
		/// </summary>
		public Vector2 CanvasToScreen(Vector2 v)
		{
			Vector3 s = transform.localScale;
			return new Vector2(v.x * s.x, v.y * s.y);
		}
	}
}
