// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Button, Toggle, Slider): components that hold their state only.
using UnityEngine;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	/// <summary>
	/// Its enabled flag is whether it takes clicks.
	/// </summary>
	public class Button : MonoBehaviour
	{
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}

	public class Slider : MonoBehaviour
	{
		public float value;
		public float minValue;
		public float maxValue = 1f;
	}
}
