// Stand-in for Unity's UnityEngine.UI (Graphic, Image, Text, Button, Toggle, Slider): components that hold their state only (a Slider keeps its value in range).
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

	/// <summary>
	/// Keeps value within minValue..maxValue, as Unity's does, also when the bounds change.
	/// </summary>
	public class Slider : MonoBehaviour
	{
		[SerializeField]
		float m_Value, m_MinValue, m_MaxValue = 1f;

		public float value
		{
			get { return m_Value; }
			set { m_Value = value < m_MinValue ? m_MinValue : value > m_MaxValue ? m_MaxValue : value; }
		}

		public float minValue
		{
			get { return m_MinValue; }
			set { m_MinValue = value; this.value = m_Value; }
		}

		public float maxValue
		{
			get { return m_MaxValue; }
			set { m_MaxValue = value; this.value = m_Value; }
		}
	}
}
